using System;
using System.Web.UI;
using MELNEMEX.OrderWater.Commons;
using MELNEMEX.SearchControl;

namespace SearchHelpers
{
    internal class SearchHelper
    {
        public static void RegisterStartupScript(Page page, string src)
        {
            page.RegisterStartupScript("JSControl.StartupScript", "<script language='javascript' defer >" + src + "</script>");
        }

        /// <summary>
        /// Turns the entered text into the value bound to the query parameter; returns null for a
        /// type not listed here.
        /// </summary>
        public static object BuildFieldValue(FieldType fieldType, string fieldValue, SqlOperator sqlOperator)
        {
            object value = null;
            switch (fieldType)
            {
                case FieldType.String:
                    if (sqlOperator == SqlOperator.Like)
                    {
                        // Wraps the trimmed text in wildcards, so "abc" becomes "%abc%" and
                        // matches anywhere in the column; a null value throws here.
                        value = string.Format("%{0}%", fieldValue.Trim());
                    }
                    else
                    {
                        value = fieldValue;
                    }
                    break;

                case FieldType.Numeric:
                    // Throws a FormatException on text that is not a number.
                    value = Convert.ToDecimal(fieldValue);
                    break;

                case FieldType.DateTime:
                    value = Convert.ToDateTime(fieldValue);
                    break;

                case FieldType.DateTimeString:
                    // Kept as text, so no date parsing happens for this type.
                    value = fieldValue;
                    break;

                case FieldType.Boolean:
                    // Any text other than "1" gives true, including empty text, and "1" gives
                    // false.
                    value = fieldValue != "1";
                    break;
            }
            return value;
        }

        /// <summary>
        /// Builds one bracketed condition that refers to a parameter by name instead of embedding
        /// the value; fieldValue here is the parameter name, not the entered value.
        /// </summary>
        public static string BuildCondition(SqlOperator sqlOperator, string fieldName, string fieldValue)
        {
            string sql = string.Empty;
            string paramPrefix = "@";
            AppConfig config = new AppConfig();
            string dbType = config.AppConfigGet("DbType");
            // A missing setting is treated as SQL Server.
            if (string.IsNullOrEmpty(dbType))
            {
                dbType = "MSSQLSERVER";
            }
            // Matching ignores case; an unrecognised type keeps the "@" prefix set above.
            switch (dbType.ToLower())
            {
                case "mssqlserver":
                case "dbtype_alias":
                    paramPrefix = "@";
                    break;

                case "oracle":
                    paramPrefix = ":";
                    break;

                case "mysql":
                    paramPrefix = "?";
                    break;

                case "odbc":
                    paramPrefix = "?";
                    break;
            }
            // For example, with Oracle and a parameter named "p1" the reference becomes ":p1", so
            // Equal gives "(Name = :p1)".
            fieldValue = paramPrefix + fieldValue;
            switch (sqlOperator)
            {
                case SqlOperator.Equal:
                    sql = string.Format("({0} = {1})", fieldName, fieldValue);
                    break;

                case SqlOperator.NotEqual:
                    sql = string.Format("({0} <> {1})", fieldName, fieldValue);
                    break;

                case SqlOperator.MoreThan:
                    sql = string.Format("({0} > {1})", fieldName, fieldValue);
                    break;

                case SqlOperator.MoreThanOrEqual:
                    sql = string.Format("({0} >= {1})", fieldName, fieldValue);
                    break;

                case SqlOperator.LessThan:
                    sql = string.Format("({0} < {1})", fieldName, fieldValue);
                    break;

                case SqlOperator.LessThanOrEqual:
                    sql = string.Format("({0} <= {1})", fieldName, fieldValue);
                    break;

                // The % is written straight after the parameter reference, as in "(Name LIKE
                // @p1%)".
                case SqlOperator.StartAt:
                    sql = string.Format("({0} LIKE {1}%)", fieldName, fieldValue);
                    break;

                case SqlOperator.Like:
                    sql = string.Format("({0} LIKE {1})", fieldName, fieldValue);
                    break;

                case SqlOperator.NotLike:
                    sql = string.Format("({0} NOT LIKE {1})", fieldName, fieldValue);
                    break;

                // The two null tests ignore the parameter entirely.
                case SqlOperator.IsNull:
                    sql = string.Format("({0} IS NULL)", fieldName);
                    break;

                case SqlOperator.IsNotNull:
                    sql = string.Format("({0} IS NOT NULL)", fieldName);
                    break;
            }
            // Empty when the operator is not handled above.
            return sql;
        }

        /// <summary>
        /// allSql and onceSql must not be null, because Trim is called on both.
        /// </summary>
        public static string BuildFilterClause(string allSql, string onceSql, string extraSql, string bracket, bool logicOperatorIsAnd)
        {
            allSql = allSql.Trim();
            onceSql = onceSql.Trim();
            if (allSql != string.Empty)
            {
                // Remove keeps only the last two characters, so a non-empty allSql shorter than
                // two characters throws here.
                if (allSql.Remove(0, allSql.Length - 2) == ".*")
                {
                    allSql = allSql.Substring(0, allSql.Length - 2);
                }
                // Same check for the last three characters; a two-character allSql throws here.
                if (allSql.Remove(0, allSql.Length - 3) == ".*)")
                {
                    allSql = allSql.Substring(0, allSql.Length - 3);
                }
                allSql = "(" + onceSql + " " + allSql;
            }
            else
            {
                allSql = onceSql + " : {";
            }
            if (!string.IsNullOrEmpty(extraSql))
            {
                // Adds the extra condition and a closing bracket to either shape built above.
                allSql = allSql + string.Format("AND {0})", extraSql);
            }
            return allSql;
        }
    }
}
