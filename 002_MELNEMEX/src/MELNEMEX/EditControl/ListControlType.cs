using System;

namespace MELNEMEX.EditControl
{
    /// <summary>
    /// 单选框网格的类型
    /// </summary>
    [Serializable]
    public  enum ListControlType
    {
        /// <summary>
        /// 使用单选框
        /// </summary>
        DropDownList = 0,
        /// <summary>
        ///使用多选框
        /// </summary>
        CheckBoxList = 1
    }
}
