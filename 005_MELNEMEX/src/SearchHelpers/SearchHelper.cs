/*
 * Turns search-control input into parameterized SQL. BuildFieldValue converts the typed text into
 * the parameter value and adds % wildcards for Like and StartAt. BuildCondition writes the
 * comparison with a parameter placeholder whose prefix depends on the configured database type.
 * BuildFilterClause joins the conditions onto a base query with WHERE or AND and appends ORDER BY.
 * Value and condition must use the same operator so that the wildcard and the LIKE line up.
 */
using System;
using System.Web.UI;
using MELNEMEX.OrderWater.Commons;
using MELNEMEX.SearchControl;

namespace SearchHelpers
{
    internal class SearchHelper
    {
        /// <summary>
        /// The key is fixed, so ASP.NET emits only the first script registered this way in a
        /// request; later calls with a different src are dropped.
        /// </summary>
        public static void RegisterStartupScript(Page page, string src)
        {
            page.RegisterStartupScript("JSControl.StartupScript", "<script language='javascript' defer >" + src + "</script>");
        }

        /// <summary>
        /// Returns null for a FieldType that none of the cases handle. The conversions throw on bad
        /// text, for example Convert.ToDecimal("abc") raises FormatException, while null text gives
        /// 0 or DateTime.MinValue.
        /// </summary>
        public static object BuildFieldValue(FieldType fieldType, string fieldValue, SqlOperator sqlOperator)
        {
            object value = null;
            switch (fieldType)
            {
                case FieldType.String:
                    if (sqlOperator == SqlOperator.Like)
                    {
                        // "  abc " becomes "%abc%"; a null fieldValue throws here because of Trim.
                        value = string.Format("%{0}%", fieldValue.Trim());
                    }
                    else if (sqlOperator == SqlOperator.StartAt)
                    {
                        // "abc" becomes "abc%", matching at the start of the column.
                        value = string.Format("{0}%", fieldValue.Trim());
                    }
                    else
                    {
                        // Other operators pass the text through without trimming, so surrounding
                        // spaces take part in an Equal comparison.
                        value = fieldValue;
                    }
                    break;

                case FieldType.Numeric:
                    value = Convert.ToDecimal(fieldValue);
                    break;

                case FieldType.DateTime:
                    value = Convert.ToDateTime(fieldValue);
                    break;

                case FieldType.DateTimeString:
                    value = fieldValue;
                    break;

                case FieldType.Boolean:
                    // "1" gives true; any other text, including empty text, gives false.
                    value = fieldValue == "1";
                    break;
            }
            return value;
        }

        public static string BuildCondition(SqlOperator sqlOperator, string fieldName, string fieldValue)
        {
            string sql = string.Empty;
            string paramPrefix = "@";
            AppConfig config = new AppConfig();
            string dbType = config.AppConfigGet("DbType");
            // A missing DbType setting falls back to SQL Server, and any value not listed below
            // also keeps "@". ToLower makes the match ignore case.
            if (string.IsNullOrEmpty(dbType))
            {
                dbType = "MSSQLSERVER";
            }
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
            // The prefix is added even for IsNull and IsNotNull, whose text never uses the
            // parameter.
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

                // The % is in the parameter's value (BuildFieldValue), as in "(Name LIKE @p1)".
                case SqlOperator.StartAt:
                    sql = string.Format("({0} LIKE {1})", fieldName, fieldValue);
                    break;

                case SqlOperator.Like:
                    sql = string.Format("({0} LIKE {1})", fieldName, fieldValue);
                    break;

                case SqlOperator.NotLike:
                    sql = string.Format("({0} NOT LIKE {1})", fieldName, fieldValue);
                    break;

                case SqlOperator.IsNull:
                    sql = string.Format("({0} IS NULL)", fieldName);
                    break;

                case SqlOperator.IsNotNull:
                    sql = string.Format("({0} IS NOT NULL)", fieldName);
                    break;
            }
            // An operator with no case returns the empty string.
            return sql;
        }

        /// <summary>
        /// The query the pager runs: onceSql (the InSQL) narrowed by the conditions in allSql and
        /// by extraSql, joined with AND, and ordered by the sort fields in bracket, ascending when
        /// logicOperatorIsAnd is true. allSql and onceSql must not be null.
        /// </summary>
        public static string BuildFilterClause(string allSql, string onceSql, string extraSql, string bracket, bool logicOperatorIsAnd)
        {
            // Example: allSql "(A = @a) and (B = @b) and ", onceSql "SELECT * FROM T", no
            // extraSql, bracket "Name" and true give "SELECT * FROM T WHERE (A = @a) and (B = @b)
            // ORDER BY Name ASC".
            allSql = allSql.Trim();
            onceSql = onceSql.Trim();
            // Each condition arrives followed by " and "; the last connector is dropped.
            if (allSql.EndsWith(" and", StringComparison.OrdinalIgnoreCase))
            {
                allSql = allSql.Substring(0, allSql.Length - 4).Trim();
            }
            if (!string.IsNullOrEmpty(extraSql))
            {
                allSql = allSql == string.Empty ? extraSql : string.Format("{0} AND {1}", allSql, extraSql);
            }
            // With no conditions at all, the query comes back without a WHERE. An existing WHERE
            // is found by a case-insensitive search for the word with spaces on both sides.
            if (allSql != string.Empty)
            {
                // A query that already filters keeps its WHERE and gains the conditions.
                onceSql += (onceSql.IndexOf(" WHERE ", StringComparison.OrdinalIgnoreCase) >= 0 ? " AND " : " WHERE ") + allSql;
            }
            if (!string.IsNullOrEmpty(bracket))
            {
                // logicOperatorIsAnd only picks the sort direction here; the conditions keep the
                // connectors they arrived with.
                onceSql += string.Format(" ORDER BY {0} {1}", bracket, logicOperatorIsAnd ? "ASC" : "DESC");
            }
            return onceSql;
        }
    }
}
