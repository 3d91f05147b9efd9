/*
 * Wraps a drop-down list as an editable field that selects an item by its display text or by its
 * value. Assigning either one fires the list's selection-changed event, so handlers also run after
 * a selection made in code.
 */
using FieldControls;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MELNEMEX.EditControl;

namespace DropDownFieldControls
{
    class DropDownFieldControl : DropDownList, IEditableField
    {
        private string fieldName;
        private MELNEMEX.EditControl.FieldType fieldType;

        public void RaiseSelectionChanged()
        {
            // Calls the protected raise method with null event args, so SelectedIndexChanged
            // handlers must not rely on the args.
            this.OnSelectedIndexChanged(null);
        }
        public string Text
        {
            get
            {
                // SelectedItem is null when the list has no items, so this getter throws in that
                // case.
                string result = this.SelectedItem.Text;
                return result;
            }
            set
            {
                var item = this.Items.FindByText(value);
                if (item != null)
                {
                    // Clearing the selection first leaves only one item selected, since a
                    // drop-down list rejects several selected items when it renders.
                    this.SelectedIndex = -1;
                    item.Selected = true;
                }
                // The event is raised even when no item matched and the selection did not change.
                this.OnSelectedIndexChanged(null);
            }
        }
        public string Value
        {
            get
            {
                var value = this.SelectedValue;
                return value;
            }
            set
            {
                var item = this.Items.FindByValue(value);
                if (item != null)
                {
                    this.SelectedIndex = -1;
                    item.Selected = true;
                }
                // Same order as the Text setter: clear, select the match by value, then raise the
                // event whether or not a match was found.
                this.OnSelectedIndexChanged(null);
            }
        }
        public string FieldName
        {
            get
            {
                string result = fieldName;
                return result;
            }
            set
            {
                fieldName = value;
            }
        }
        public FieldType FieldType
        {
            get
            {
                MELNEMEX.EditControl.FieldType result = fieldType;
                return result;
            }
            set
            {
                fieldType = value;
            }
        }

        private System.Web.UI.WebControls.Label errorLabel = new System.Web.UI.WebControls.Label();
        public Label ErrorLabel
        {
            get
            {
                System.Web.UI.WebControls.Label result = errorLabel;
                return result;
            }
            set
            {
                errorLabel = value;
            }
        }
    }
}
