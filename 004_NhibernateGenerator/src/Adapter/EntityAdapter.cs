using System;
using System.Collections.Generic;
using System.Linq;

using MELNEMEX.OrderWater.Commons;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

namespace NhibernateGenerator.Adapter
{
    /// <summary>
    /// NHibernate版本的实体类模板适配器
    /// </summary>
    public class EntityAdapter : BaseEntityAdapter
    {
        protected const string SUFFIX_OF_PO_LIST = "InfoList";
        protected const string LIST_TYPE = "IList";
        /// <summary>
        /// Loaded in the constructor, so every adapter instance reads the settings file once; if
        /// loading fails, the constructor throws.
        /// </summary>
        protected ProjectData setting = new ProjectData();

        #region 构造函数
        public EntityAdapter(DatabaseInfo database, List<string> selectedTableNames, string templateFile)
            : base(database, selectedTableNames, templateFile)
        {
            // Must run before the two lines below, which dereference ProjectNameList; if the file
            // is missing or unreadable, Load throws.
            setting.Load();
            // Templates receive the whole per-layer name set, not only the entity project name.
            context.Put("ProjectName", setting.ProjectNameList);
            this.DirectoryOfOutput = setting.ProjectNameList.Entity;
        }
        #endregion

        /// <summary>
        /// A foreign-key column whose lowercased name contains "id" anywhere (so "ValidFlag"
        /// matches too) is named after the referenced table, unless another foreign key of the
        /// table references the same table; otherwise it keeps the column's own name. The
        /// mapping's many-to-one follows the same rule.
        /// </summary>
        internal static bool IsNamedAfterReferencedTable(TableInfo tableInfo, ColumnInfo column)
        {
            return column.Name.Name.ToLower().IndexOf("id") >= 0
                && tableInfo.ColumnList.Values.Count(c => c.IsForeignKey && c.FKReference.TableName.Equals(column.FKReference.TableName)) == 1;
        }

        #region override PrepareFieldAndProperty
        /// <summary>
        /// 组织实体属性列表, 供模板使用
        /// </summary>
        protected override void PrepareFieldAndProperty(TableInfo tableInfo)
        {
            List<EntityProperty> list = new List<EntityProperty>();   //声明属性列表
            //临时对象
            EntityProperty property;                               //临时属性
            string typeName;                                        //临时列属性类型
            EntityProperty compositeId;                   //关联列表属性
            /// 组织属性
            foreach (ColumnInfo column in tableInfo.ColumnList.Values)
            {
                //1.1 组织实体非外键属性
                if (column.IsForeignKey == false)
                {
                    property = new EntityProperty();
                    property.NetType = column.NetType.Alias.ToString(); //"Int32";
                    property.FieldName = column.Name.Alias.ToCamel();
                    property.PropertyName = column.Name.Alias.ToCapit();
                    property.Description = column.Description;
                    property.DefaultValue = AdapterUtil.ConvertDefaultValue(column);
                    list.Add(property);
                }
                else  //1.2 外键（处理外键主表的类型)
                {
                    // The property type is the referenced table's class name, e.g. alias "user"
                    // becomes "User" plus SUFFIX_OF_PO_CLASS.
                    typeName = column.FKReference.TableName.Alias.ToCapit() + SUFFIX_OF_PO_CLASS;

                    property = new EntityProperty();
                    property.NetType = typeName;
                    property.Description = column.Description;
                    if (IsNamedAfterReferencedTable(tableInfo, column))
                    {
                        property.FieldName = column.FKReference.TableName.Alias.ToCamel() + SUFFIX_OF_PO_CLASS;
                        property.PropertyName = column.FKReference.TableName.Alias.ToCapit() + SUFFIX_OF_PO_CLASS;
                    }
                    else
                    {
                        property.FieldName = column.Name.Alias.ToCamel();
                        property.PropertyName = column.Name.Alias.ToCapit();
                    }
                    list.Add(property);
                }

                /// 1.3 主键被中间表引用时，添加关联列表属性
                if (column.IsPrimaryKey == true)
                {
                    TableInfo tableInfo_middle = null;
                    IList<KeyInfo> keyInfoList = column.PKBeReferences;
                    foreach (KeyInfo keyInfo in keyInfoList)
                    {
                        string tableName_middle = keyInfo.TableName.Name.ToString();
                        // Looks up the referencing table by its raw name, not its alias.
                        tableInfo_middle = column.ParentTable.ParentDatabase.TableList[tableName_middle];
                        // Only link tables add list properties; other referencing tables are
                        // skipped.
                        if (tableInfo_middle != null && tableInfo_middle.IsMiddleTable == true)
                        {
                            ///只取第一个外引用为0的主键列
                            ColumnInfo tab_column = tableInfo_middle.ColumnList[keyInfo.ColumnName.Name.ToString()];
                            // The list is added only when this table's key is referenced by the
                            // link table's first column (ordinal 0); the second column then names
                            // the other side.
                            if (tab_column.Ordinal == 0)
                            {
                                List<ColumnInfo> list_middle = new List<ColumnInfo>(tableInfo_middle.ColumnList.Values);
                                ///中间表字段名区分,只获取第二列
                                string name_middle = list_middle[1].Name.Name.ToString();
                                // The list name comes from the table referenced by the link
                                // table's second column, e.g. alias "Role" gives "RoleInfoList".
                                // That column must be a foreign key, or FKReference is null.
                                string aliasname = tableInfo_middle.ColumnList[name_middle].FKReference.TableName.Alias.ToString()
                                    + SUFFIX_OF_PO_LIST;

                                string fieldName = aliasname.ToCamel();
                                string propertyName = aliasname.ToCapit();
                                string type = LIST_TYPE;
                                compositeId = new EntityProperty();
                                compositeId.NetType = type;
                                compositeId.FieldName = fieldName;
                                compositeId.PropertyName = propertyName;
                                compositeId.Description = propertyName;
                                list.Add(compositeId);
                            }
                            else
                            {
                                // A link table that points at this key from a column other than
                                // the first is skipped; the references after it are still checked.
                                continue;
                            }
                        }
                    }
                }
            }

            // Templates read this list under the key "EntityPropertyList".
            context.Put("EntityPropertyList", list);
        }
        #endregion
    }
}
