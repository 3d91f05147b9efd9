/*
 * Generates the Edit page markup (".aspx") for each selected, non-middle table, named Edit<Alias>
 * in UI/Pages/<Alias>. PrepareClass gives the template the naming values, the key and the
 * ControlList from ControlHelper. Auto-increment and "ID" columns are therefore absent unless they
 * are foreign keys.
 */
using System;
using System.Collections.Generic;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

namespace WebUIGenerator.Adapter
{
    /// <summary>
    /// Modify Page build adapter
    /// </summary>
    public class ModifyPageAdapter : AbstractAdapter
    {
        public ModifyPageAdapter(DatabaseInfo database, List<string> selectedTableNames, string templateFile) : base(database, selectedTableNames, templateFile)
        {
            base.FileExtension = ".aspx";   
        }


        public override void Execute()
        {
            foreach (TableInfo tableInfo in database.TableList.Values)
            {
                string message = string.Format("Create Modify Page class file.");
                log.Debug(message);

                this.DirectoryOfOutput = Constants.PagesPath + tableInfo.Name.Alias.ToCapit();
                this.FileNameOfOutput = "Edit" + tableInfo.Name.Alias.ToCapit();

                // The folder and file name are set even for tables that are then skipped, but
                // nothing is written for them.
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

            // A new list is built for each table, so one table's controls are not reused for the
            // next.
            List<ControlInfo> controlList = ControlHelper.GetAddControlList(tableInfo);
            this.context.Put("ControlList", controlList);
        }
    }
}
