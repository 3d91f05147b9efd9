/*
 * Presents a set of check boxes, laid out horizontally, as one editable field whose text or value
 * is a comma-joined string of the checked items. The Text and Value getters walk Items in order
 * and join the checked entries. The setters split an incoming string on commas and check each item
 * whose text or value matches. FieldName, FieldType and ErrorLabel just hold what callers assign.
 */
using FieldControls;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MELNEMEX.EditControl;

namespace CheckBoxListFieldControls
{
    class CheckBoxListFieldControl : CheckBoxList, IEditableField
    {
        public CheckBoxListFieldControl()
        {
            this.RepeatDirection = RepeatDirection.Horizontal;
        }

        private string fieldName;
        private MELNEMEX.EditControl.FieldType fieldType;

        public string Text
        {
            get
            {
                string result = "";
                // With items A, B and C where A and C are checked, the loop builds "A,C," and the
                // trim drops the end commas to give "A,C"; with nothing checked the result is an
                // empty string.
                for (int i = 0; i < this.Items.Count; i++)
                {
                    if (this.Items[i].Selected)
                    {
                        result += string.Format("{0},", this.Items[i].Text);
                    }
                }
                return result.Trim(',');
            }
            set
            {
                // Null is treated as empty, which splits into a single empty piece and so checks
                // only an item whose text is empty, if one exists.
                if (value == null)
                {
                    value = "";
                }
                string[] values = value.Split(',');
                for (int i = 0; i < values.Length; i++)
                {
                    // Pieces are trimmed so "A, C" matches items A and C. Pieces naming no item
                    // are skipped, and items already checked stay checked because nothing is
                    // cleared first.
                    var val = values[i].Trim();
                    var item = this.Items.FindByText(val);
                    if (item != null)
                    {
                        item.Selected = true;
                    }
                }
            }
        }
        public string Value
        {
            get
            {
                string result = "";
                for (int i = 0; i < this.Items.Count; i++)
                {
                    if (this.Items[i].Selected)
                    {
                        result += string.Format("{0},", this.Items[i].Value);
                    }
                }
                return result.Trim(',');
            }
            set
            {
                if (value == null)
                {
                    value = "";
                }
                // Same splitting and trimming as Text, but each piece is matched against item
                // values instead of display text.
                string[] values = value.Split(',');
                for (int i = 0; i < values.Length; i++)
                {
                    var val = values[i].Trim();
                    var item = this.Items.FindByValue(val);
                    if (item != null)
                    {
                        item.Selected = true;
                    }
                }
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

        /// <summary>
        /// Each control starts with its own empty Label until a caller assigns another one.
        /// </summary>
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
