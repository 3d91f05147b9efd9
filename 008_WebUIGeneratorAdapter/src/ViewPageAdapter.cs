/*
 * Generates the View page markup (".aspx") as View<Alias> under UI/Pages/<Alias> for each
 * selected, non-middle table. PrepareClass supplies the class name, table, raw table name and key
 * to the template, and then OutputFile writes the file.
 */
using System;
using System.Collections.Generic;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

namespace WebUIGenerator.Adapter
{
    /// <summary>
    /// View class build adapter
    /// </summary>
    public class ViewPageAdapter : AbstractAdapter
    {
        public ViewPageAdapter(DatabaseInfo database, List<string> selectedTableNames, string templateFile) : base(database, selectedTableNames, templateFile)
        {
            // Same extension as ListPageAdapter and ModifyPageAdapter; the "View" prefix keeps the
            // files apart in the shared folder.
            base.FileExtension = ".aspx";   
        }


        public override void Execute()
        {
            foreach (TableInfo tableInfo in database.TableList.Values)
            {
                string message = string.Format("Create View Page class file.");
                log.Debug(message);

                this.DirectoryOfOutput = Constants.PagesPath + tableInfo.Name.Alias.ToCapit();
                this.FileNameOfOutput = "View" + tableInfo.Name.Alias.ToCapit();

                // A table left out of selectedTableNames, or marked as a middle table, produces no
                // View page.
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
