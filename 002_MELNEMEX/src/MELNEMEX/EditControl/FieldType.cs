/*
 * Names field data kinds from 1, so zero matches no member.
 */
using System;

namespace MELNEMEX.EditControl
{
    /// <summary>
    /// 字段类型
    /// </summary>
    [Serializable]
    public enum FieldType
    {

        String = 1,
        Numeric = 2,
        DateTime = 3,
        Boolean = 4,

    }
}
