/*
 * Generates the List page designer file (".aspx.designer.cs") for each selected, non-middle table.
 * It uses the same folder and "List<Alias>" base name as ListCodeAdapter and ListPageAdapter,
 * differing only in extension. PrepareClass sets the same four keys as the code adapter but no
 * ControlList.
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
    public class ListDesignerCodeAdapter : AbstractAdapter
    {
        public ListDesignerCodeAdapter(DatabaseInfo database, List<string> selectedTableNames, string templateFile) : base(database, selectedTableNames, templateFile)
        {
            // The extension is set once here; each Execute pass then varies only the folder and
            // base name.
            base.FileExtension = ".aspx.designer.cs";   
        }


        public override void Execute()
        {
            foreach (TableInfo tableInfo in database.TableList.Values)
            {
                string message = string.Format("Create List Page designer class file.");
                log.Debug(message);

                this.DirectoryOfOutput = Constants.PagesPath + tableInfo.Name.Alias.ToCapit();
                this.FileNameOfOutput = "List" + tableInfo.Name.Alias.ToCapit();

                // Selection is checked against the raw table name, so a match on the alias alone
                // is not enough.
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
