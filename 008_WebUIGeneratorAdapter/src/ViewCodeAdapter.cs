/*
 * Generates the View page code-behind (".aspx.cs") for each selected, non-middle table as
 * View<Alias> in UI/Pages/<Alias>. Its context holds only the class name, table, raw table name
 * and key; no control list is built for view pages.
 */
using System;
using System.Collections.Generic;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

namespace WebUIGenerator.Adapter
{
    /// <summary>
    /// 查看页面的代码类生成类
    /// </summary>
    public class ViewCodeAdapter : AbstractAdapter
    {
        public ViewCodeAdapter(DatabaseInfo database, List<string> selectedTableNames, string templateFile) : base(database, selectedTableNames, templateFile)
        {
            base.FileExtension = ".aspx.cs";   
        }


        public override void Execute()
        {
            foreach (TableInfo tableInfo in database.TableList.Values)
            {
                string message = string.Format("Create View Page class file.");
                log.Debug(message);

                this.DirectoryOfOutput = Constants.PagesPath + tableInfo.Name.Alias.ToCapit();
                // The folder matches the Edit and List adapters, so all pages for one table land
                // together and are told apart by prefix.
                this.FileNameOfOutput = "View" + tableInfo.Name.Alias.ToCapit();

                // Selection uses the raw table name, while paths use the alias after ToCapit.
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
            this.context.Put("ClassName", new CString(tableInfo.Name.Alias.ToCapit()));
            this.context.Put("TableInfo", tableInfo);
            this.context.Put("TableName", tableInfo.Name.Name.ToString());
            this.context.Put("PrimaryKey", tableInfo.PrimayKey.Name.ToCapit());
        }
    }
}
