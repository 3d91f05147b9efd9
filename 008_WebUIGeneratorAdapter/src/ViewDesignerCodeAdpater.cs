/*
 * Generates the View page designer file (".aspx.designer.cs") for each selected, non-middle table.
 * It uses the same View<Alias> base name and folder as ViewPageAdapter and ViewCodeAdapter, so the
 * three differ only in extension. The template context gets the naming values and the key only.
 */
using System;
using System.Collections.Generic;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

namespace WebUIGenerator.Adapter
{
    /// <summary>
    /// View Page designer class build adapter
    /// </summary>
    public class ViewDesignerCodeAdpater : AbstractAdapter
    {
        public ViewDesignerCodeAdpater(DatabaseInfo database, List<string> selectedTableNames, string templateFile) : base(database, selectedTableNames, templateFile)
        {
            base.FileExtension = ".aspx.designer.cs";   
        }


        public override void Execute()
        {
            foreach (TableInfo tableInfo in database.TableList.Values)
            {
                string message = string.Format("Create View Page designer class file.");
                log.Debug(message);

                this.DirectoryOfOutput = Constants.PagesPath + tableInfo.Name.Alias.ToCapit();
                this.FileNameOfOutput = "View" + tableInfo.Name.Alias.ToCapit();

                // Skipped tables still update DirectoryOfOutput and FileNameOfOutput, but
                // OutputFile runs only for the tables that are kept.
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
            // ClassName is wrapped in CString, as in every page adapter except ListPageAdapter.
            this.context.Put("ClassName", new CString(tableInfo.Name.Alias.ToCapit()));
            this.context.Put("TableInfo", tableInfo);
            this.context.Put("TableName", tableInfo.Name.Name.ToString());
            this.context.Put("PrimaryKey", tableInfo.PrimayKey.Name.ToCapit());
        }
    }
}
