/*
 * Builds the code-behind source of an edit form for each selected table by filling the shared
 * template context and rendering it. ExecuteString walks every table in the database. For each
 * selected one it calls PrepareHeader, then PrepareContent, then sets the output name and calls
 * OutputString, so the context holds that table's values when OutputString runs. The same context
 * is reused from table to table, and every key is put again for each table.
 */
using System.Collections.Generic;

using MELNEMEX.CodeGenerator.TemplateAdapter;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;






namespace WinformUIProject.Adapter
{
    public class EditFormAdapter : AbstractAdapter
    {
        /// <summary>
        /// The constructor assigns every field from its arguments, so the initial values below are
        /// always replaced, null included. editFields and editCheck must not be null, because
        /// PrepareContent calls Contains on them.
        /// </summary>
        public EditFormAdapter(DatabaseInfo databaseInfo, List<string> selectedTableNames, string uiThremeType, string framework, List<string> editFields, List<string> editCheck, string duplicateCheckField, string templateFile)
            : base(databaseInfo, selectedTableNames, templateFile)
        {
            FileExtension = ".cs";
            this.editFields = editFields;
            this.editCheck = editCheck;
            this.uiThremeType = uiThremeType;
            this.framework = framework;
            this.duplicateCheckField = duplicateCheckField;
        }

        string duplicateCheckField;
        List<string> editFields = new List<string>();
        List<string> editCheck = new List<string>();
        string uiThremeType = "normal";
        string framework = "winform";

        private void PrepareHeader(TableInfo tableInfo)
        {
            context.Put("TableInfo", tableInfo);
            context.Put("TableName", tableInfo.Name.Name);
            context.Put("ClassName", tableInfo.Name.Alias.ToCapit());

            context.Put("UIThemeType", uiThremeType);
            context.Put("Framework", framework);
        }


        /// <summary>
        /// Columns are picked by exact, case-sensitive match of col.Name.Name and come out in
        /// ColumnList order, not in list order. One column can land in both lists.
        /// </summary>
        private void PrepareContent(TableInfo tableInfo)
        {
            List<ColumnInfo> editColumns = new List<ColumnInfo>();
            List<ColumnInfo> checkColumns = new List<ColumnInfo>();
            foreach (ColumnInfo col in tableInfo.ColumnList.Values)
            {
                if (editFields.Contains(col.Name.Name.ToString()))
                {
                    editColumns.Add(col);
                }
                if (editCheck.Contains(col.Name.Name.ToString()))
                {
                    checkColumns.Add(col);
                }
            }

            context.Put("ColumnEdit", editColumns);
            context.Put("ColumnCheck", checkColumns);

            ColumnInfo duplicateColumn = null;
            // The field is looked up as a ColumnList key rather than compared with col.Name.Name.
            // When it is empty or absent from this table, null is put, so the key is still set for
            // every table.
            if (!string.IsNullOrEmpty(duplicateCheckField))
            {
                if (tableInfo.ColumnList.ContainsKey(duplicateCheckField))
                {
                    duplicateColumn = tableInfo.ColumnList[duplicateCheckField];
                }
            }
            context.Put("DuplicateCheck", duplicateColumn);
        }

        public override List<FileNameAndCode> ExecuteString()
        {
            List<FileNameAndCode> resultSet = new List<FileNameAndCode>();
            foreach (TableInfo table in database.TableList.Values)
            {
                FileNameAndCode nameAndCode = new FileNameAndCode();


                // Tables not in selectedTableNames are skipped, and a selected name with no
                // matching table yields no entry.
                if (selectedTableNames.Contains(table.Name.Name.ToString()))
                {
                    string msg = string.Format("Create the winform files of the table:{0}", table.Name.Name);
                    log.Debug(msg);

                    PrepareHeader(table);
                    PrepareContent(table);

                    // If ToCapit gives Order for the alias, the entry is named FrmEditOrder.cs.
                    FileNameOfOutput = "FrmEdit" + table.Name.Alias.ToCapit() ;

                    nameAndCode.FileName = FileNameOfOutput + FileExtension;

                    nameAndCode.Code = OutputString();

                    nameAndCode.TableName = table.Name.Name.ToString();

                    resultSet.Add(nameAndCode);
                }
            }

            return resultSet;
        }
    }
}
