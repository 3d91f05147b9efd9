/*
 * Turns a table's columns into ControlInfo entries, one input control per column. The control type
 * comes from the column's .NET type or, for a foreign key, from whether the referenced table is a
 * middle table. The list keeps the order of ColumnList.Values, and the page adapters put it into
 * their template context under "ControlList". Auto-increment columns and columns named exactly
 * "ID" get no entry unless they are foreign keys.
 */
using System;
using System.Collections.Generic;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

namespace WebUIGenerator.Adapter
{
    public class ControlHelper
    {
        /// <summary>
        /// Returns an empty list for a table with no columns. A foreign-key column is never
        /// skipped, even if it is auto-increment or named "ID", because the skip test sits only in
        /// the non-key branch.
        /// </summary>
        public static List<ControlInfo> GetAddControlList(TableInfo tableInfo)
        {
            List<ControlInfo> contorls = new List<ControlInfo>();
           
            ControlInfo control;
            string strType;
            bool bIsMid;
            string foreignKeyTableName;          
            foreach(ColumnInfo columnInfo in tableInfo.ColumnList.Values)
            {
                control = new ControlInfo();
                control.ControlId = columnInfo.Name.Alias.ToCamel();
                // Falls back to the raw column name when Description is empty, so a column "Price"
                // with no description shows "Price". ViewName copies this same text.
                control.Description = columnInfo.Description.Length > 0 ? columnInfo.Description : columnInfo.Name.Name.ToString();
                control.FieldName = columnInfo.Name.Name.ToCapit();
                control.ViewName = control.Description;

                if (! columnInfo.IsForeignKey)
                {
                    //自增字段和ID字段不需要用户录入，默认是系统生成
                    if (columnInfo.AutoIncrement || columnInfo.Name.Name.ToString() == "ID")
                        continue;

                    // The names are matched in lower case, e.g. "Int32" becomes "int32"; a type with
                    // no case of its own falls to default, which gives a TextBox.
                    strType = columnInfo.NetType.Alias.ToLower();
                    switch (strType)
                    {
                        case "string":
                            {
                                control.ControlType = ControlTypeEnum.TextBox;
                                // A length of 255 or more switches to a multi-line field:
                                // MaxLength 255 gives TextArea, while 254 stays a TextBox.
                                if (columnInfo.MaxLength >= 255)
                                {
                                    control.ControlType = ControlTypeEnum.TextArea;
                                }
                                break;
                            }
                        case "bool":
                            {
                                control.ControlType = ControlTypeEnum.BooleanList;
                                break;
                            }
                        // Every numeric name, integral or floating, shares one numeric input
                        // control.
                        case "byte":
                        case "single":
                        case "int":
                        case "int16":
                        case "int32":
                        case "int64":
                        case "short":
                        case "long":
                        case "decimal":
                        case "double":
                        case "float":
                            {
                                control.ControlType = ControlTypeEnum.NumericTextBox;
                                break;
                            }
                        case "datetime":
                            {
                                control.ControlType = ControlTypeEnum.DateTime;
                                break;
                            }
                        default:
                            {
                                control.ControlType = ControlTypeEnum.TextBox;
                                break;
                            }
                    }
                }
                else
                {                    
                    // The referenced table is looked up by its raw name in the TableList of the
                    // same database model that owns this column's table.
                    foreignKeyTableName = columnInfo.FKReference.TableName.Name.ToString();
                    bIsMid = columnInfo.ParentTable.ParentDatabase.TableList[foreignKeyTableName].IsMiddleTable;
                    // A key into a middle table gets DataGrid, and a key into any other table gets
                    // DropdownList.
                    if (bIsMid)
                    {
                        control.ControlType = ControlTypeEnum.DataGrid;
                    }
                    else
                    {
                        control.ControlType = ControlTypeEnum.DropdownList;
                    }
                }

                contorls.Add(control);
            }

            return contorls;
        }
    }

    /// <summary>
    /// Control kinds GetAddControlList can assign. Each of the seven values is set by at least one
    /// branch there.
    /// </summary>
    public enum ControlTypeEnum
    {
        TextBox,
        NumericTextBox,
        TextArea,
        DateTime,
        DataGrid,
        DropdownList,
        BooleanList
    }
}
