namespace MELNEMEX.OrderWater.Commons
{
    /// <summary>
    /// The count query, or the query for one page, over a query, in the dialect of the DbType
    /// setting: "mysql" pages with LIMIT/OFFSET, MSSQLSERVER (the default) with ROW_NUMBER.
    /// </summary>
    public class PagerHelper
    {
        private readonly string query;
        private readonly string fields;
        private readonly string sortFields;
        private readonly int pageSize;
        private readonly int pageIndex;
        private readonly bool descending;
        private readonly string condition;

        /// <param name="fields">The columns to return; "" for all.</param>
        /// <param name="pageIndex">From 1.</param>
        /// <param name="condition">A filter on the query's rows; "" for none.</param>
        public PagerHelper(string query, string fields, string sortFields, int pageSize, int pageIndex, bool descending, string condition)
        {
            this.query = query;
            this.fields = string.IsNullOrEmpty(fields) ? "*" : fields;
            this.sortFields = sortFields;
            this.pageSize = pageSize;
            this.pageIndex = pageIndex < 1 ? 1 : pageIndex;
            this.descending = descending;
            this.condition = string.IsNullOrEmpty(condition) ? string.Empty : " WHERE " + condition;
        }

        public string GetPagingSql(bool isCount)
        {
            string source = "(" + query + ") PagerSource" + condition;
            if (isCount)
            {
                return "SELECT COUNT(*) FROM " + source;
            }
            string order = sortFields + (descending ? " DESC" : " ASC");
            string dbType = new AppConfig().AppConfigGet("DbType");
            if (string.Equals(dbType, "mysql", System.StringComparison.OrdinalIgnoreCase))
            {
                return string.Format("SELECT {0} FROM {1} ORDER BY {2} LIMIT {3} OFFSET {4}", fields, source, order, pageSize, (pageIndex - 1) * pageSize);
            }
            return string.Format("SELECT {0} FROM (SELECT PagerSource.*, ROW_NUMBER() OVER (ORDER BY {1}) AS PagerRowNumber FROM {2}) PagerPage WHERE PagerRowNumber BETWEEN {3} AND {4} ORDER BY PagerRowNumber",
                fields, order, source, (pageIndex - 1) * pageSize + 1, pageIndex * pageSize);
        }
    }
}
