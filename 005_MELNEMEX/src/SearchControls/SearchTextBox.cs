/*
 * A text box that also carries the column name, value type and comparison operator that a search
 * filter needs, and exposes its text as Value. Its operator defaults to Like, so with
 * BuildFieldValue the typed text matches anywhere in the column.
 */
using System.Web.UI.WebControls;
using System.Web;
using System.Web.UI;
using SearchFilterModels;
using MELNEMEX.SearchControl;

namespace SearchControls
{
    internal class SearchTextBox : TextBox, ISearchFilter
    {
        private string fieldName;
        private FieldType fieldType;
        private SqlOperator _sqlOperator = SqlOperator.Like;

        /// <summary>
        /// Value is the raw Text, untrimmed. BuildFieldValue trims it for Like and StartAt.
        /// </summary>
        public string Value
        {
            get
            {
                string s = Text;
                return s;
            }

            set
            {
                Text = value;
            }
        }

        public FieldType FieldType
        {
            get { return fieldType; }
            set { fieldType = value; }
        }

        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        public SqlOperator Operator
        {
            get { return _sqlOperator; }
            set { _sqlOperator = value; }
        }
    }
}
