/*
 * Generates the List page markup (".aspx") for each selected, non-middle table at
 * UI/Pages/<Alias>/List<Alias>. Its context carries the control list and a full column list in
 * ColumnList order.
 */
using System;
using System.Collections.Generic;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

namespace WebUIGenerator.Adapter
{
    /// <summary>
    /// List Page build adapter
    /// </summary>
    public class ListPageAdapter : AbstractAdapter
    {
        public ListPageAdapter(DatabaseInfo database, List<string> selectedTableNames, string templateFile) : base(database, selectedTableNames, templateFile)
        {
            base.FileExtension = ".aspx";   
        }


        public override void Execute()
        {
            foreach (TableInfo tableInfo in database.TableList.Values)
            {
                string message = string.Format("Create List Page class file.");
                log.Debug(message);

                this.DirectoryOfOutput = Constants.PagesPath + tableInfo.Name.Alias.ToCapit();
                this.FileNameOfOutput = "List" + tableInfo.Name.Alias.ToCapit();

                // Middle tables are skipped even when they are selected.
                if (tableInfo.IsMiddleTable || ! selectedTableNames.Contains(tableInfo.Name.Name.ToString()))
                    continue;

                this.PrepareClass(tableInfo);

                this.OutputFile();
            }
        }

        /// <summary>
        /// Prepare all class needs info.
        /// </summary>
        /// <param name="tableInfo"></param>
        private void PrepareClass(TableInfo tableInfo)
        {
            // Unlike its sibling adapters, this one puts ClassName as the plain string from
            // ToCapit, not wrapped in a CString.
            this.context.Put("ClassName", tableInfo.Name.Alias.ToCapit());
            this.context.Put("TableInfo", tableInfo);
            this.context.Put("TableName", tableInfo.Name.Name.ToString());
            this.context.Put("PrimaryKey", tableInfo.PrimayKey.Name.ToCapit());

            List<ControlInfo> controlList = ControlHelper.GetAddControlList(tableInfo);
            this.context.Put("ControlList", controlList);

            // Copies every column, including the non-key "ID" and auto-increment ones that
            // GetAddControlList drops. For a table with columns ID, Name and Price, ColumnList has
            // three entries while ControlList has two.
            List<ColumnInfo> columnInfoList = new List<ColumnInfo>();
            foreach (ColumnInfo columnInfo in tableInfo.ColumnList.Values)
            {
                columnInfoList.Add(columnInfo);
            }
            this.context.Put("ColumnList", columnInfoList);
        }


    }
}
