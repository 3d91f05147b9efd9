using System;

namespace MELNEMEX.SearchControl
{
    /// <summary>
    /// 外部传入SQL语句变需要重新加载搜索工具栏
    /// </summary>
    public class OutSQLChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the outside SQL text that triggered a reload of the search toolbar; it is fixed at
        /// construction and exposed read-only.
        /// </summary>
        private string outSQL;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="outSQL">外部传入的SQL语句</param>
        public OutSQLChangedEventArgs(string outSQL)
        {
            this.outSQL = outSQL;
        }

        /// <summary>
        /// 外部传入的SQL语句
        /// </summary>
        public string OutSQL
        {
            get { return outSQL; }
        }
    }
}
