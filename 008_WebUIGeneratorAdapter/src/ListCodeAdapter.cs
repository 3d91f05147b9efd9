/*
 * Generates one List code-behind file (".aspx.cs") for each selected, non-middle table, named
 * "List" plus the table alias under UI/Pages/<Alias>. For each table, PrepareClass fills the
 * shared template context with the names, the key and the control list, and only then is
 * OutputFile called.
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
    public class ListCodeAdapter : AbstractAdapter
    {
        public ListCodeAdapter(DatabaseInfo database, List<string> selectedTableNames, string templateFile) : base(database, selectedTableNames, templateFile)
        {
            base.FileExtension = ".aspx.cs";   
        }


        public override void Execute()
        {
            foreach (TableInfo tableInfo in database.TableList.Values)
            {
                string message = string.Format("Create List Page class file.");
                log.Debug(message);

                this.DirectoryOfOutput = Constants.PagesPath + tableInfo.Name.Alias.ToCapit();
                this.FileNameOfOutput = "List" + tableInfo.Name.Alias.ToCapit();

                // The path is set before this check, but a skipped table never reaches OutputFile.
                // Selection matches the raw table name, not the alias.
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
            // ClassName is wrapped in CString here, unlike ListPageAdapter, which puts a plain
            // string under the same key.
            this.context.Put("ClassName", new CString(tableInfo.Name.Alias.ToCapit()));
            this.context.Put("TableInfo", tableInfo);
            this.context.Put("TableName", tableInfo.Name.Name.ToString());
            this.context.Put("PrimaryKey", tableInfo.PrimayKey.Name.ToCapit());


            List<ControlInfo> controlList = ControlHelper.GetAddControlList(tableInfo);
            this.context.Put("ControlList", controlList);
        }
    }
}
