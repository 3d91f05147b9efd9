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
            decimal number;
            switch (column.NetType.Name)
            {
                case "System.String":
                    return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                case "System.Boolean":
                    return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase) ? "true" : "false";
                case "System.Int16":
                case "System.Int32":
                case "System.Int64":
                case "System.Byte":
                case "System.Double":
                case "System.Single":
                case "System.Decimal":
                    if (!decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        return string.Empty;
                    }
                    string suffix = column.NetType.Name == "System.Decimal" ? "m" : column.NetType.Name == "System.Single" ? "f" : column.NetType.Name == "System.Int64" ? "L" : string.Empty;
                    string literal = number.ToString(CultureInfo.InvariantCulture);
                    return column.NetType.Name == "System.Double" || column.NetType.Name == "System.Single" || column.NetType.Name == "System.Decimal" || literal.IndexOf('.') < 0
                        ? literal + suffix : string.Empty;
                default:
                    return string.Empty;
            }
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
