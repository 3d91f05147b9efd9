/*
 * Builds the designer source of an edit form for each selected table, using the same context
 * values as the edit form's code-behind. ExecuteString goes over all tables in the database and
 * handles only the selected ones. For each of them, PrepareHeader and PrepareContent fill the
 * shared context before OutputString is called. The output name differs from the code-behind's
 * only by a .Designer suffix. The result has one entry per selected table that exists in the
 * database.
 */
using NVelocity.App;
using System.Collections.Generic;

using MELNEMEX.CodeGenerator.TemplateAdapter;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;





namespace WinformUIProject.Adapter
{
    public class EditFormDesinerAdapter : AbstractAdapter
    {
        /// <summary>
        /// Every argument overwrites its field, so a null list replaces the empty default. A null
        /// editFields or editCheck would then fail in PrepareContent's Contains calls.
        /// </summary>
        public EditFormDesinerAdapter(DatabaseInfo databaseInfo, List<string> selectedTableNames, string uiThremeType, string framework, List<string> editFields, List<string> editCheck, string duplicateCheckField, string templateFile)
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
        /// Selection is an exact, case-sensitive match on col.Name.Name. The resulting lists follow
        /// ColumnList enumeration order, and a column named in both lists appears in both.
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
            // The duplicate-check column is found by ColumnList key, not by col.Name.Name. An
            // empty field or a missing key puts null, so this table still overwrites the previous
            // table's entry.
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


                if (selectedTableNames.Contains(table.Name.Name.ToString()))
                {
                    string msg = string.Format("Create the winform files of the table:{0}", table.Name.Name);
                    log.Debug(msg);

                    PrepareHeader(table);
                    PrepareContent(table);

                    // For an alias that ToCapit turns into Order, this gives
                    // FrmEditOrder.Designer.cs, which matches the code-behind name apart from
                    // .Designer.
                    FileNameOfOutput = "FrmEdit" + table.Name.Alias.ToCapit() + ".Designer";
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
