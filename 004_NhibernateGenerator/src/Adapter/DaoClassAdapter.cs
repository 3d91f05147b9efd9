/*
 * Writes one DAO class per selected table into the DAL project directory named in the settings.
 * Execute skips middle tables and unselected names. For each remaining table it fills the shared
 * template context, sets the output name and then writes the file, so the context holds that
 * table's values when OutputFile runs.
 */
using System;
using System.Collections.Generic;

using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

using NVelocity.Context;

namespace NhibernateGenerator.Adapter
{
    public class DaoClassAdapter : BaseAdapter
    {
        private const string SUFFIX_OF_CLASS = "Dao";

        public DaoClassAdapter(DatabaseInfo database, List<string> selectedTableNames, string templateFile)
            : base(database, selectedTableNames, templateFile)
        {
            this.DirectoryOfOutput = setting.ProjectNameList.DAL;
        }

        public override void Execute()
        {
            string message;
            foreach (TableInfo tableInfo in database.TableList.Values)
            {
                if (!tableInfo.IsMiddleTable
                    && selectedTableNames.Contains(tableInfo.Name.Name.ToString()))
                {
                    message = string.Format("Create the Dao layer class files of the table:{0}", tableInfo.Name.Name);
                    log.Debug(message);
                    // The output name is the alias after ToCapit plus Dao, which is the ClassName
                    // value the template receives plus the same suffix.
                    PrepareClass(tableInfo); this.FileNameOfOutput = tableInfo.Name.Alias.ToCapit() + SUFFIX_OF_CLASS;
                    OutputFile();
                }
            }
        }

        private void PrepareClass(TableInfo tableInfo)
        {
            context.Put("ClassName", tableInfo.Name.Alias.ToCapit());
            context.Put("TableName", tableInfo.Name.Name.ToString());
            context.Put("ParamName", tableInfo.Name.Alias.ToCamel());

            IList<ColumnInfo> columnList = new List<ColumnInfo>(tableInfo.ColumnList.Values);
            // The identifier is the first column in ColumnList order, chosen without checking the
            // primary-key flag, so the table must have at least one column.
            ColumnInfo idColumn = columnList[0];
            context.Put("IDColumn", idColumn.Name.Alias.ToCapit());
            context.Put("NetType", idColumn.NetType.Alias.ToLower());
        }
    }
}
