/*
 * Builds NHibernate mapping files, one per selected table that is not a middle table, into the
 * Entity project directory with the .hbm.xml extension. For each table, five Prepare steps fill
 * the shared template context: header names, the identifier, plain properties, many-to-many bags
 * through middle tables, and many-to-one references. The result is then written with OutputFile in
 * Execute, or collected with OutputString in ExecuteString. One context serves every table, so the
 * steps run again for each table before it is rendered.
 */
using System;
using System.Collections.Generic;

using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

using NVelocity.Context;

namespace NhibernateGenerator.Adapter
{
    public class HbmFileAdapter : BaseAdapter
    {
        /// <summary>
        /// The entity class suffix. The file name and the className key both use alias plus Info,
        /// so each mapping file is named after the class it maps.
        /// </summary>
        private const string SUFFIX_OF_PO_CLASS = "Info";
        private const string SUFFIX_OF_PO_LIST = "InfoList";

        public HbmFileAdapter(DatabaseInfo database, List<string> selectedTableNames, string templateFile)
            : base(database, selectedTableNames, templateFile)
        {
            this.FileExtension = ".hbm.xml";
            this.DirectoryOfOutput = setting.ProjectNameList.Entity;
        }

        public override void Execute()
        {
            string message;
            foreach (TableInfo tableInfo in database.TableList.Values)
            {
                if (!tableInfo.IsMiddleTable
                    && selectedTableNames.Contains(tableInfo.Name.Name.ToString()))
                {
                    message = string.Format("Create the HBM files of the table:{0}", tableInfo.Name.Name);
                    log.Debug(message);
                    PrepareHeader(tableInfo);
                    PrepareId(tableInfo);
                    PrepareProperty(tableInfo);
                    PrepareMany2Many(tableInfo);
                    PrepareMany2One(tableInfo);

                    // Matches the className key; an alias rendered as Order gives
                    // OrderInfo.hbm.xml.
                    this.FileNameOfOutput = tableInfo.Name.Alias.ToCapit() + SUFFIX_OF_PO_CLASS;

                    OutputFile();
                }
            }
        }

        /// <summary>
        /// Uses the same filter and Prepare steps as Execute, but returns each rendered mapping as
        /// a FileNameAndCode holding the file name with its extension and the raw table name.
        /// Skipped tables add no entry, so an empty selection returns an empty list.
        /// </summary>
        public override List<FileNameAndCode> ExecuteString()
        {
            List<FileNameAndCode> list = new List<FileNameAndCode>();
            FileNameAndCode fileNameAndCode;

            string message;
            foreach (TableInfo tableInfo in database.TableList.Values)
            {
                fileNameAndCode = new FileNameAndCode();
                if (!tableInfo.IsMiddleTable
                    && selectedTableNames.Contains(tableInfo.Name.Name.ToString()))
                {
                    message = string.Format("Create the HBM files of the table:{0}", tableInfo.Name.Name);
                    log.Debug(message);
                    PrepareHeader(tableInfo);
                    PrepareId(tableInfo);
                    PrepareProperty(tableInfo);
                    PrepareMany2Many(tableInfo);
                    PrepareMany2One(tableInfo);

                    this.FileNameOfOutput = tableInfo.Name.Alias.ToCapit() + SUFFIX_OF_PO_CLASS;

                    fileNameAndCode.FileName = this.FileNameOfOutput + this.FileExtension;
                    fileNameAndCode.Code = OutputString();
                    fileNameAndCode.TableName = tableInfo.Name.Name.ToString();

                    list.Add(fileNameAndCode);
                }
            }
            return list;
        }

        private void PrepareHeader(TableInfo tableInfo)
        {
            // assemblyName comes from the root namespace in the main settings, which is also used
            // as the assembly part of many-to-many class names.
            context.Put("tableName", tableInfo.Name.Name);
            context.Put("assemblyName", mainSetting.RootNameSpace);
            context.Put("className", tableInfo.Name.Alias.ToCapit() + SUFFIX_OF_PO_CLASS);
        }

        /// <summary>
        /// Chooses between a composite id and a single id. Two or more primary-key columns put
        /// showId false and a CompositeIdList of their aliases after ToCapit. Exactly one puts that
        /// column as NormalId. None falls back to the first column. For example, primary keys
        /// OrderId and LineNo give a two-entry CompositeIdList and no NormalId.
        /// </summary>
        private void PrepareId(TableInfo tableInfo)
        {
            NormalId id;
            List<CompositeId> compositeList = new List<CompositeId>();
            int numPrimaryKey = 0;
            foreach (ColumnInfo column in tableInfo.ColumnList.Values)
            {
                if (column.IsPrimaryKey)
                {
                    numPrimaryKey++;
                }
            }
            bool showCompositeId = (numPrimaryKey > 1);

            context.Put("showId", !showCompositeId);
            if (showCompositeId)
            {
                CompositeId compId;
                foreach (ColumnInfo column in tableInfo.ColumnList.Values)
                {
                    if (column.IsPrimaryKey)
                    {
                        compId = new CompositeId();
                        compId.Name = column.Name.Alias.ToCapit();
                        compositeList.Add(compId);
                    }
                }

                context.Put("CompositeIdList", compositeList);
            }
            else
            {
                id = new NormalId();
                if (numPrimaryKey == 1)
                {
                    foreach (ColumnInfo column in tableInfo.ColumnList.Values)
                    {
                        if (column.IsPrimaryKey)
                        {
                            id.Name = column.Name.Alias.ToCapit();
                            id.Column = column.Name.Name.ToString();
                            id.Type = column.NetType.Name.ToString();
                            id.IdType = this.GetIdGeneratorType(column);
                        }
                    }
                }
                else
                {
                    // Fallback when no column is flagged as a primary key: the first column in
                    // ColumnList order is mapped as the id, so a table with no columns throws
                    // here.
                    IList<ColumnInfo> columnList = new List<ColumnInfo>(tableInfo.ColumnList.Values);
                    id.Name = columnList[0].Name.Alias.ToCapit();
                    id.Column = columnList[0].Name.Name.ToString();
                    id.Type = columnList[0].NetType.Name.ToString();
                    id.IdType = this.GetIdGeneratorType(columnList[0]);
                }
                context.Put("NormalId", id);
            }
        }

        /// <summary>
        /// Lists plain properties. The first column in ColumnList order is always skipped, and so
        /// is every column flagged IsKey. For example, columns Id, Name and CategoryId, with
        /// CategoryId flagged IsKey, give only Name. The list is put even when empty, so an earlier
        /// table's list is not rendered again.
        /// </summary>
        private void PrepareProperty(TableInfo tableInfo)
        {
            int numColumn = tableInfo.ColumnList.Values.Count;
            List<Property> propertyList = new List<Property>();
            if (numColumn > 1)
            {
                int count = 0;
                Property property;
                foreach (ColumnInfo column in tableInfo.ColumnList.Values)
                {
                    if (count++ == 0) continue;
                    if (column.IsKey) continue;//Key column
                    property = new Property();
                    property.Name = column.Name.Alias.ToCapit();
                    property.Column = column.Name.Name.ToString();
                    property.Type = column.NetType.Name.ToString();
                    propertyList.Add(property);
                }
            }
            context.Put("PropertyList", propertyList);
        }

        /// <summary>
        /// For each primary-key column, walks the keys in PKBeReferences and looks up each
        /// referencing table by name in the database's TableList, keeping only middle tables. The
        /// middle table's first column becomes the key column back to this table. Its second column
        /// becomes the element column, and that column's foreign key names the target table.
        /// </summary>
        private void PrepareMany2Many(TableInfo tableInfo)
        {
            List<Many2Many> many2manyList = new List<Many2Many>();
            foreach (ColumnInfo column in tableInfo.ColumnList.Values)
            {
                if (column.IsPrimaryKey)
                {
                    AbstractAdapter.log.Debug(string.Format("Column \"{0}\" is a primary key.", column.Name.Name));
                    TableInfo middleTable = null;
                    IList<MELNEMEX.CodeGenerator.DatabaseModel.Schema.KeyInfo> list = column.PKBeReferences;
                    foreach (MELNEMEX.CodeGenerator.DatabaseModel.Schema.KeyInfo key in list)
                    {
                        string middleTableName = key.TableName.ToString();
                        middleTable = column.ParentTable.ParentDatabase.TableList[middleTableName];
                        if (middleTable != null
                            && middleTable.IsMiddleTable)
                        {
                            AbstractAdapter.log.Debug("The table referenced is a middle table");
                            Many2Many many2many = new Many2Many();
                            List<ColumnInfo> middleColumnList = new List<ColumnInfo>(middleTable.ColumnList.Values);
                            // Depends on middle-table column order, index 0 for this side and
                            // index 1 for the other, so a middle table needs at least two columns.
                            string keyColumn = middleColumnList[0].Name.Name.ToString();
                            string column1 = middleColumnList[1].Name.Name.ToString();
                            string fkTable = middleTable.ColumnList[column1].FKReference.TableName.ToString();
                            string pkTable = column.ParentTable.Name.Name.ToString();
                            // If the second column points back to this same table, this middle
                            // table is skipped and the remaining references are still checked.
                            if (fkTable == pkTable)
                            {
                                continue;
                            }
                            // The bag name is the target table after StringUtil.ToCapit plus
                            // InfoList.
                            many2many.Name = MELNEMEX.OrderWater.Commons.StringUtil.ToCapit(fkTable) + SUFFIX_OF_PO_LIST;
                            // Written as the namespace-qualified type, a comma, then the assembly,
                            // with the root namespace used for both. For RootNameSpace Shop the
                            // form is Shop.XInfo,Shop, where X is the target table after ToCapit.
                            many2many.Class = string.Format("{0}.{1},{0}", mainSetting.RootNameSpace, MELNEMEX.OrderWater.Commons.StringUtil.ToCapit(fkTable) + SUFFIX_OF_PO_CLASS);
                            many2many.KeyColumn = keyColumn;
                            many2many.Column = column1;
                            many2many.Table = middleTable.Name.Name.ToString();
                            many2manyList.Add(many2many);
                        }
                    }
                }
            }

            context.Put("Many2ManyList", many2manyList);
        }

        private void PrepareMany2One(TableInfo tableInfo)
        {
            // Adds one many-to-one entry for each column flagged IsForeignKey, using the column's
            // raw name as the mapped column; the list is put even when empty.
            List<Many2One> many2oneList = new List<Many2One>();
            Many2One many2One;
            foreach (ColumnInfo column in tableInfo.ColumnList.Values)
            {
                if (column.IsForeignKey)
                {
                    AbstractAdapter.log.Debug(string.Format("Column \"{0}\" is a foreign key.", column.Name.Name));
                    AbstractAdapter.log.Debug(string.Format("The referenced table is {0}", column.FKReference.TableName));
                        many2One = new Many2One();
                        many2One.Column = column.Name.Name.ToString();
                        // Named as EntityAdapter names the property.
                        many2One.Name = EntityAdapter.IsNamedAfterReferencedTable(tableInfo, column)
                            ? column.FKReference.TableName.Alias.ToCapit() + SUFFIX_OF_PO_CLASS
                            : column.Name.Alias.ToCapit();
                        many2oneList.Add(many2One);
                }
            }

            context.Put("Many2OneList", many2oneList);
        }

        /// <summary>
        /// Picks the id generator name. AutoIncrement is checked first and gives identity.
        /// Otherwise a .NET type name containing guid in any case, such as System.Guid, gives guid.
        /// Anything else gives assigned, where the application supplies the value.
        /// </summary>
        private string GetIdGeneratorType(ColumnInfo column)
        {
            string strIdType = string.Empty;
            if (column.AutoIncrement)
            {
                strIdType = "identity";
            }
            else if (column.NetType.Name.IndexOf("guid", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                strIdType = "guid";
            }
            else
            {
                strIdType = "assigned";
            }

            return strIdType;
        }
    }
}
