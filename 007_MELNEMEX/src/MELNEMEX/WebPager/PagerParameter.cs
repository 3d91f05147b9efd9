/*
 * Holds one named value for a paged query; both parts are set by the constructor and can be
 * changed later through the properties.
 */
using System;

namespace MELNEMEX.WebPager
{
    /// <summary>
    /// 分页查询使用到的参数
    /// </summary>
    [Serializable]
    public class PagerParameter
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="paramName">参数名</param>
        /// <param name="paramValue">参数值</param>
        public PagerParameter(string paramName, object paramValue)
        {
            this._paramName = paramName;
            this._paramValue = paramValue;
        }

        /// <summary>
        /// The empty default is always overwritten by the constructor, so a null name passed in
        /// stays null.
        /// </summary>
        private string _paramName = "";
        /// <summary>
        /// 参数名
        /// </summary>
        public string Name
        {
            get { return _paramName; }
            set { _paramName = value; }
        }

        /// <summary>
        /// Value can be null.
        /// </summary>
        private object _paramValue;
        /// <summary>
        /// 参数值
        /// </summary>
        public object Value
        {
            get { return _paramValue; }
            set { _paramValue = value; }
        }

    }
}
