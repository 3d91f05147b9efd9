using System;

namespace MELNEMEX.EditControl
{
    /// <summary>
    /// 字段输入控件的类型
    /// </summary>
    [Serializable]
    public enum ControlType
    {
        /// <summary>
        /// 添加
        /// </summary>
        Add = 0,
        /// <summary>
        /// 修改
        /// </summary>
        Edit = 1,
        /// <summary>
        /// 查看
        /// </summary>
        View = 2
        

    }
}
