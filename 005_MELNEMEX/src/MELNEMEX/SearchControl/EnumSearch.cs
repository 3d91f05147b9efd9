using System;
namespace MELNEMEX.SearchControl{
    /// <summary>
    /// Explicit numbers fix each operator's value, so a value stored or sent as an integer keeps
    /// meaning the same comparison; reordering or renumbering members would change what saved
    /// values mean.
    /// </summary>
    [Serializable]
    public enum SqlOperator
    {
        /// <summary>
        /// 等于
        /// </summary>
        Equal=0,
        /// <summary>
        /// 不等
        /// </summary>
        NotEqual=1,
        /// <summary>
        /// 大于
        /// </summary>
        MoreThan=2,
        /// <summary>
        /// 大于等于
        /// </summary>
        MoreThanOrEqual=3,
        /// <summary>
        /// 小于
        /// </summary>
        LessThan=4,
        /// <summary>
        /// 小于等于
        /// </summary>
        LessThanOrEqual=5,
        /// <summary>
        /// 开头等于
        /// </summary>
        StartAt=6,
        /// <summary>
        /// 模糊包含
        /// </summary>
        Like=7,
        /// <summary>
        /// 不包含
        /// </summary>
        NotLike=8,
        /// <summary>
        /// 为空值 
        /// </summary>
        IsNull=9,
        /// <summary>
        /// 不为空值
        /// </summary>
        IsNotNull=10
    }

    /// <summary>
    /// Kinds start at 1, so a zero FieldType matches no named member; DateTimeString stays distinct
    /// from DateTime because its value is a custom date string.
    /// </summary>
    [Serializable]
    public enum FieldType 
    {
        /// <summary>
        /// 字符串类型
        /// </summary>
        String=1,
        /// <summary>
        /// 数值类型
        /// </summary>
        Numeric=2,
        /// <summary>
        /// 日期类型
        /// </summary>
        DateTime=3,
        /// <summary>
        /// 逻辑布尔值
        /// </summary>
        Boolean=4,
        /// <summary>
        /// 配合SmartDate控件使用的自定义式日期值
        /// </summary>
        DateTimeString=5
    }
}
