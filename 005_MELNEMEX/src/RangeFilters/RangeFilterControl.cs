/*
 * Builds the same two-box numeric range as NumericControl: a greater-or-equal box, a separator
 * literal, then a less-or-equal box. Each box also gets a CSS class and a copy of every entry in
 * the field's Attributes hashtable as an HTML attribute. The box IDs and the separator text come
 * from DecryptString calls with fixed offsets. The field name sits in the middle of each ID, so
 * the IDs vary from field to field.
 */
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using MELNEMEX.SearchControl;

namespace RangeFilters
{
    /// <summary>
    /// 带附加属性的数字区间选择控件
    /// </summary>
    internal class RangeFilterControl : System.Web.UI.WebControls.WebControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="fieldInfo"></param>
        public RangeFilterControl(FieldInfo fieldInfo)
        {
            this.Width = Unit.Pixel(200);
            var uc1 = CreateControl(fieldInfo, SqlOperator.MoreThanOrEqual);
            uc1.ID = MemoryPatching.MemoryPatcher.DecryptString(0) + fieldInfo.FieldName + MemoryPatching.MemoryPatcher.DecryptString(12);
            this.Controls.Add(uc1);
            this.Controls.Add(new LiteralControl(MemoryPatching.MemoryPatcher.DecryptString(18)));

            var uc2 = CreateControl(fieldInfo, SqlOperator.LessThanOrEqual);
            uc2.ID = MemoryPatching.MemoryPatcher.DecryptString(24) + fieldInfo.FieldName + MemoryPatching.MemoryPatcher.DecryptString(36);
            this.Controls.Add(uc2);
        }

        /// <summary>
        /// Sets up one box for the given operator, so the same field metadata serves both ends of
        /// the range.
        /// </summary>
        private SearchControls.SearchTextBox CreateControl(FieldInfo fieldInfo, SqlOperator operatorType)
        {
            SearchControls.SearchTextBox textBox = new SearchControls.SearchTextBox();
            textBox.Width = Unit.Pixel(80);
            textBox.CssClass = MemoryPatching.MemoryPatcher.DecryptString(42);
            textBox.FieldName = fieldInfo.FieldName;
            textBox.FieldType = fieldInfo.FieldType;
            textBox.Operator = operatorType;

            // Each hashtable entry becomes an HTML attribute on the rendered input. Keys and
            // values are converted with ToString, so a null value throws a NullReferenceException
            // here.
            foreach (DictionaryEntry entry in fieldInfo.Attributes)
            {
                if (textBox != null)
                {
                    if (ContainsKey(entry.Key.ToString(), fieldInfo.Attributes))
                    {
                        textBox.Attributes[entry.Key.ToString()] = "";
                    }
                    textBox.Attributes.Add(entry.Key.ToString(), entry.Value.ToString());
                }
            }
            return textBox;
        }

        /// <summary>
        /// Scans the keys in order and stops at the first match. The comparison is an ordinal,
        /// case-sensitive string equality, and an empty hashtable gives false. Each key is cast to
        /// string, so a key of any other type throws InvalidCastException.
        /// </summary>
        private bool ContainsKey(string key, Hashtable attributes)
        {
            bool found = false;
            foreach (string item in attributes.Keys)
            {
                if (item == key)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }
    }
}
