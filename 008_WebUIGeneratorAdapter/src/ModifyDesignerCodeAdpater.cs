/*
 * Generates the Edit page designer file (".aspx.designer.cs") for each selected, non-middle table
 * under UI/Pages/<Alias>. It uses the same "Edit<Alias>" base name as the Edit markup and code
 * adapters. Its context gets the class name, table, raw name and key, but no control list.
 */
using System;
using System.Collections.Generic;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

namespace WebUIGenerator.Adapter
{
    public class ModifyDesignerCodeAdpater : AbstractAdapter
    {
        public ModifyDesignerCodeAdpater(DatabaseInfo database, List<string> selectedTableNames, string templateFile) : base(database, selectedTableNames, templateFile)
        {
            base.FileExtension = ".aspx.designer.cs";   
        }

        public override void Execute()
        {
            foreach (TableInfo tableInfo in database.TableList.Values)
            {
                string message = string.Format("Create Modify Page designer class file.");
                log.Debug(message);

                this.DirectoryOfOutput = Constants.PagesPath + tableInfo.Name.Alias.ToCapit();
                this.FileNameOfOutput = "Edit" + tableInfo.Name.Alias.ToCapit();

                // A table is written only when it is not a middle table and its raw name is in the
                // selected list.
                if (tableInfo.IsMiddleTable || ! selectedTableNames.Contains(tableInfo.Name.Name.ToString()))
                    continue;

                this.PrepareClass(tableInfo);

                this.OutputFile();
            }
        }

        private void PrepareClass(TableInfo tableInfo)
        {
            this.context.Put("ClassName", new CString(tableInfo.Name.Alias.ToCapit()));
            this.context.Put("TableInfo", tableInfo);
            this.context.Put("TableName", tableInfo.Name.Name.ToString());
            this.context.Put("PrimaryKey", tableInfo.PrimayKey.Name.ToCapit());
        }
    }
}
