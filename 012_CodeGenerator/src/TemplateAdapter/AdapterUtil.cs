using System;
using System.Globalization;

using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.OrderWater.Commons;

namespace MELNEMEX.CodeGenerator.TemplateAdapter
{
    public static class AdapterUtil
    {
        /// <summary>
        /// The output root for a namespace, created when missing: "Output" and "Shop" give
        /// "Output/Shop/".
        /// </summary>
        public static string GetFilePath(string outputDir, string rootNameSpace)
        {
            string path = CheckEndBySlash(CheckEndBySlash(outputDir) + rootNameSpace);
            System.IO.Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>Adds a trailing slash to a folder; an empty folder stays empty.</summary>
        public static string CheckEndBySlash(string folder)
        {
            if (string.IsNullOrEmpty(folder) || folder.EndsWith("/") || folder.EndsWith("\\"))
            {
                return folder ?? string.Empty;
            }
            return folder + "/";
        }

        /// <summary>
        /// A column's default as a C# literal of its type ("0" for int, "\"x\"" for string,
        /// "true" for bool); empty when the column has none or it does not convert.
        /// </summary>
        public static string ConvertDefaultValue(ColumnInfo column)
        {
            string value = column.DefaultValue;
            if (string.IsNullOrEmpty(value) || string.Equals(value, "NULL", StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }
            value = value.Trim('\'', '(', ')');
            switch (column.NetType.Name)
            {
                case "System.String":
                    return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                case "System.Boolean":
                    return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase) ? "true" : "false";
                case "System.Int16":
                case "System.Int32":
                case "System.Byte":
                    return NumberLiteral(value, false, string.Empty);
                case "System.Int64":
                    return NumberLiteral(value, false, "L");
                case "System.Double":
                    return NumberLiteral(value, true, string.Empty);
                case "System.Single":
                    return NumberLiteral(value, true, "f");
                case "System.Decimal":
                    return NumberLiteral(value, true, "m");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// A number with its type's suffix; empty when it does not parse, or has a fraction and the
        /// type takes none.
        /// </summary>
        private static string NumberLiteral(string value, bool fraction, string suffix)
        {
            decimal number;
            if (!decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return string.Empty;
            }
            string literal = number.ToString(CultureInfo.InvariantCulture);
            return fraction || literal.IndexOf('.') < 0 ? literal + suffix : string.Empty;
        }
    }

    /// <summary>The extension form of StringUtil's casing, for names in the generators.</summary>
    public static class StringExtensions
    {
        public static string ToCapit(this string text)
        {
            return StringUtil.ToCapit(text);
        }

        public static string ToCamel(this string text)
        {
            return StringUtil.ToCamel(text);
        }
    }

    /// <summary>
    /// The main settings (MainSetting.xml beside the program): where generated files go and the
    /// root namespace of generated code.
    /// </summary>
    [Serializable]
    public class MainSetting
    {
        private const string SETTING_FILE = "MainSetting.xml";

        public string OutputDir { get; set; } = "Output";

        public string RootNameSpace { get; set; } = "Shop";

        public void Load()
        {
            MainSetting setting = XmlHelper.XmlDeserialize(SETTING_FILE, typeof(MainSetting)) as MainSetting;
            // Resolved against the working directory, so output paths compare as full paths.
            OutputDir = System.IO.Path.GetFullPath(setting.OutputDir);
            RootNameSpace = setting.RootNameSpace;
        }
    }
}
