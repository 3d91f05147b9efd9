using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using MELNEMEX.OrderWater.Commons;
using MELNEMEX.WebPager;
using System.Web;

namespace PagerAccess
{
    /// <summary>
    /// Pager的数据访问类
    /// </summary>
    class PagerDataAccess
    {
        private Pager _pager;

        public PagerDataAccess(Pager pager)
        {
            _pager = pager;
        }

        /// <summary>
        /// 查询语句（保存在视图状态中）
        /// </summary>
        private string SelectSql
        {
            // The query is kept in view state, so CountRecords must run before GetPage on the same
            // page's state.
            get { return (string)_pager.GetViewState("SelectSql"); }
            set { _pager.SetViewState("SelectSql", value); }
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="pageIndex">当前页索引（查询第一页时，值为1）</param>
        /// <returns>当前页的数据集</returns>
        public DataTable GetPage(int pageIndex)
        {
            // Page indexes start at 1, and anything lower is treated as the first page.
            if (pageIndex < 1)
                pageIndex = 1;
            int recordsPerCount = _pager.PageRecords;
           
            PagerHelper helper = new PagerHelper(SelectSql, "", _pager.SortFieldNames,
                  recordsPerCount, pageIndex, (_pager.SortFieldAscend == false), "");

            if (pageIndex > 1)
            {
                recordsPerCount = Math.Min(_pager.GetRecordCount(), recordsPerCount * pageIndex)
                   - recordsPerCount * (pageIndex - 1);
                if (recordsPerCount < 0) recordsPerCount = 0;
            }

            string select= helper.GetPagingSql(false);
            
            Database database = DatabaseFactory.CreateDatabase();
            DbCommand dbCommand = database.GetSqlStringCommand(select);
            if(_pager.PagerParameters != null)
            {
                foreach (PagerParameter p in _pager.PagerParameters)
                {
                    database.AddInParameter(dbCommand, p.Name, ToDbType(p.Value.GetType()), p.Value);
                }
            }

            DataTable dt = database.ExecuteDataSet(dbCommand).Tables[0];
            return dt;
        }

        /// <summary>
        /// 字符类型字典
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>数据库类型</returns>
        public static DbType ToDbType(Type type)
        {
            DbType parameterType;
            try
            {
                // The CLR type name is parsed as a DbType name, for example Int32 to DbType.Int32
                // and Boolean to DbType.Boolean. Names that do not match, such as Int64, fall back
                // to String.
                parameterType = (DbType)Enum.Parse(typeof(DbType), type.Name);
            }
            catch
            {
                parameterType = DbType.String;
            }
            return parameterType;

        }

        /// <summary>
        /// 计算查询结果的总记录数
        /// </summary>
        /// <param name="queryString">SQL语句</param>
        public int CountRecords(string queryString)
        {
            // The query is upper-cased only to find the keywords; the parts keep their own case,
            // since table names are case-sensitive on some servers.
            string sql = queryString.ToUpper();
            int selectIndex = sql.LastIndexOf(" ORDER BY ");
            if (selectIndex > 0)
            {
                // The text before the last " ORDER BY " is kept as the query, and the text after
                // it is read as the sort list and its direction.
                SelectSql = queryString.Substring(0, selectIndex);

                if (String.IsNullOrEmpty(_pager.SortFieldNames))
                {
                    string remainder = queryString.Substring(selectIndex + " ORDER BY ".Length);
                    string upperRemainder = sql.Substring(selectIndex + " ORDER BY ".Length);
                    // Descending only when " DESC" comes after any " ASC"; with neither, both
                    // positions are -1 and the order is ascending.
                    _pager.SortFieldAscend = upperRemainder.IndexOf(" ASC") >= upperRemainder.IndexOf(" DESC");
                    _pager.SortFieldNames = System.Text.RegularExpressions.Regex.Replace(remainder, " (ASC|DESC)\\b", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Trim();
                }

            }
            else
            {
                SelectSql = queryString;
                if (String.IsNullOrEmpty(_pager.SortFieldNames))
                {
                    // With no " ORDER BY " in the query, sorting falls back to a column named ID.
                    _pager.SortFieldNames = "ID";
                }
            }

            PagerHelper helper = new PagerHelper(SelectSql, "", _pager.SortFieldNames,
                 _pager.PageRecords, 1, (_pager.SortFieldAscend == false),"");

            // Passing true asks the helper for the count query instead of a page query.
            string count = helper.GetPagingSql(true);
           
            Database database = DatabaseFactory.CreateDatabase();
            DbCommand dbCommand = database.GetSqlStringCommand(count);
            if(_pager.PagerParameters != null)
            {
                foreach (PagerParameter p in _pager.PagerParameters)
                {
                    database.AddInParameter(dbCommand, p.Name, ToDbType(p.Value.GetType()), p.Value);
                }
            }

            // The scalar result is converted through its string form, so a null result throws.
            int totalRecords = Convert.ToInt32(database.ExecuteScalar(dbCommand).ToString());
            return totalRecords;
        }
    }
}
