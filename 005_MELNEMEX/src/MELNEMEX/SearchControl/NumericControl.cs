/*
 * Builds a numeric range filter for one field: two 80-pixel search text boxes that share the
 * field's name and type, separated by a "-" literal. The first box carries the greater-or-equal
 * operator, so it holds the lower bound; the second carries less-or-equal and holds the upper
 * bound.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace MELNEMEX.SearchControl
{
    /// <summary>
    /// 数字区间选择控件
    /// </summary>
    public class NumericControl : System.Web.UI.WebControls.WebControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="fieldInfo"></param>
        public NumericControl(FieldInfo fieldInfo)
        {

            // The 200-pixel total width holds both 80-pixel boxes plus the separator.
            this.Width = Unit.Pixel(200);
            var uc1 = CreateControl(fieldInfo, SqlOperator.MoreThanOrEqual);
            // Putting the field name inside the ID keeps IDs apart when several fields get range
            // controls on one page; for example, field "Price" gives "txtMaxPrice_txt".
            uc1.ID = "txtMax" + fieldInfo.FieldName + "_txt";
            this.Controls.Add(uc1);
            this.Controls.Add(new LiteralControl("-"));

            var uc2 = CreateControl(fieldInfo, SqlOperator.LessThanOrEqual);
            uc2.ID = "txtMin" + fieldInfo.FieldName + "_txt";
            this.Controls.Add(uc2);
        }

        private SearchControls.SearchTextBox CreateControl(FieldInfo fieldInfo, SqlOperator minOpt)
        {
            SearchControls.SearchTextBox txtMinValue = new SearchControls.SearchTextBox();
            txtMinValue.Width = Unit.Pixel(80);
            txtMinValue.FieldName = fieldInfo.FieldName;
            txtMinValue.FieldType = fieldInfo.FieldType;
            txtMinValue.Operator = minOpt;
            return txtMinValue;
        }

    }
}
