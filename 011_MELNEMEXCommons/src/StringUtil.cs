using System.Reflection;
using System.Text;

namespace MELNEMEX.OrderWater.Commons
{
    /// <summary>
    /// Name casing for generated code, and a readable dump of an object's properties.
    /// </summary>
    public static class StringUtil
    {
        /// <summary>"customer" gives "Customer".</summary>
        public static string ToCapit(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return char.ToUpperInvariant(text[0]) + text.Substring(1);
        }

        /// <summary>"Customer" gives "customer".</summary>
        public static string ToCamel(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return char.ToLowerInvariant(text[0]) + text.Substring(1);
        }

        /// <summary>Lists the public properties as "Type{Name=value, ...}".</summary>
        public static string ToString(object obj)
        {
            StringBuilder text = new StringBuilder(obj.GetType().Name).Append("{");
            foreach (PropertyInfo property in obj.GetType().GetProperties())
            {
                if (property.GetIndexParameters().Length == 0)
                {
                    text.AppendFormat("{0}={1}, ", property.Name, property.GetValue(obj, null));
                }
            }
            return text.ToString().TrimEnd(',', ' ') + "}";
        }
    }
}
