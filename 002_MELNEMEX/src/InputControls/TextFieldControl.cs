/*
 * Wraps a single text box as an editable field. Value is just another name for the box's Text, and
 * FieldName, FieldType and ErrorLabel hold whatever callers assign.
 */
using FieldControls;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MELNEMEX.EditControl;

namespace InputControls
{
    class TextFieldControl : TextBox, IEditableField
    {
        private string fieldName;
        public string Value
        {
            get
            {
                // Reads and writes go straight through Text, so setting Value and setting Text
                // change the same content.
                string result = this.Text;
                return result;
            }
            set
            {
                this.Text = value;
            }
        }
        /// <summary>
        /// Holds whatever type the caller assigns; nothing in this control reads it or changes its
        /// behaviour.
        /// </summary>
        private MELNEMEX.EditControl.FieldType fieldType;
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
        /// <summary>
        /// Each control starts with its own empty Label until a caller replaces it.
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
