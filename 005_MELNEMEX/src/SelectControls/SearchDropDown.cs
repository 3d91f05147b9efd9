/*
 * A drop-down search filter that selects an item by its text or by its value and reports the
 * selection through Text and Value. Its default operator is Equal.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SearchFilterModels;
using MELNEMEX.SearchControl;

namespace SelectControls
{
    internal class SearchDropDown : DropDownList, ISearchFilter
    {
        private string fieldName;
        private FieldType fieldType;
        private SqlOperator _sqlOperator = SqlOperator.Equal;
        private bool _useInItems = true;

        public string Text
        {
            get
            {
                // SelectedItem is null when no item is selected, for example in an empty list, so
                // reading Text then throws.
                return this.SelectedItem.Text;
            }

            set
            {
                var item = this.Items.FindByText(value);
                if (item != null) {
                    // Clearing the selection first leaves a single item selected; DropDownList
                    // refuses to render with several items selected.
                    this.SelectedIndex = -1;
                    item.Selected = true;
                }
                // The change event is raised even when no item matched, and with null event
                // arguments, so handlers must not rely on them.
                this.OnSelectedIndexChanged(null);
            }
        }

        public string Value
        {
            get
            {
                return this.SelectedValue;
            }

            set
            {
                var item = this.Items.FindByValue(value);
                if (item != null) {
                    this.SelectedIndex = -1;
                    item.Selected = true;
                }
                this.OnSelectedIndexChanged(null);
            }
        }

        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        public FieldType FieldType
        {
            get { return fieldType; }
            set { fieldType = value; }
        }

        public SqlOperator Operator
        {
            get { return _sqlOperator; }
            set { _sqlOperator = value; }
        }

        /// <summary>
        /// Sets _useInItems, not the control's Enabled property, so the control stays usable either
        /// way.
        /// </summary>
        public void SetEnabled(bool value)
        {
            this._useInItems = value;
        }

        public bool GetEnabled()
        {
            return this._useInItems;
        }
    }
}
