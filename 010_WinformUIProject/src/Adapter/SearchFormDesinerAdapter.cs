/*
 * Builds the designer source of a search form for each selected table. It fills the shared context
 * with the same keys as the search form's code-behind. ExecuteString loops over every table in the
 * database and handles only the selected ones. For each, PrepareHeader and PrepareContent fill the
 * context before OutputString is called. The output name carries a .Designer suffix, and the
 * template path chosen by the caller decides the theme.
 */
using NVelocity.App;
using System.Collections.Generic;

using MELNEMEX.CodeGenerator.TemplateAdapter;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;





namespace WinformUIProject.Adapter
{
    /// <summary>
    /// winform查询页面设计
    /// </summary>
    public class SearchFormDesinerAdapter : AbstractAdapter
    {
        /// <summary>
        /// All fields are overwritten from the arguments, so their initial values are never used.
        /// searchFields and searchDisplay must be non-null for PrepareContent.
        /// </summary>
        public SearchFormDesinerAdapter(DatabaseInfo databaseInfo, List<string> selectedTableNames, string uiThremeType, string framework, List<string> searchFields, List<string> searchDisplay, string listDataType, string templateFile)
            : base(databaseInfo, selectedTableNames, templateFile)
        {
            FileExtension = ".cs";
            this.searchDisplay = searchDisplay;
            this.searchFields = searchFields;
            this.uiThremeType = uiThremeType;
            this.framework = framework;
            this.listDataType = listDataType;
        }

        List<string> searchFields = new List<string>();
        List<string> searchDisplay = new List<string>();
        string uiThremeType = "normal";
        string framework = "winform";
        string listDataType = "entity";

        /// <summary>
        /// The same keys are put for every table, so nothing from the previous table's header stays
        /// under these keys.
        /// </summary>
        private void PrepareHeader(TableInfo tableInfo)
        {
            context.Put("TableInfo", tableInfo);
            context.Put("TableName", tableInfo.Name.Name);
            context.Put("ClassName", tableInfo.Name.Alias.ToCapit());

            context.Put("UIThemeType", uiThremeType);
            context.Put("Framework", framework);
            context.Put("ListDataType", listDataType);
        }


        /// <summary>
        /// Column selection uses exact, case-sensitive matches on col.Name.Name and keeps
        /// ColumnList order. A column in both lists is added to both.
        /// </summary>
        private void PrepareContent(TableInfo tableInfo)
        {
            List<ColumnInfo> searchColumns = new List<ColumnInfo>();
            List<ColumnInfo> displayColumns = new List<ColumnInfo>();
            string displayColumnString = "";
            foreach (ColumnInfo col in tableInfo.ColumnList.Values)
            {
                if (searchFields.Contains(col.Name.Name.ToString()))
                {
                    searchColumns.Add(col);
                }
                if (searchDisplay.Contains(col.Name.Name.ToString()))
                {
                    displayColumns.Add(col);

                    // Any casing of entity chooses the alias; every other listDataType chooses the
                    // column name. For display aliases Id and Code the string grows to Id,Code,
                    // before the trim.
                    if (listDataType.ToLower() == "entity")
                    {
                        displayColumnString += $"{col.Name.Alias},";
                    }
                    else
                    {
                        displayColumnString += $"{col.Name.Name},";
                    }
                }
            }

            context.Put("ColumnSearch", searchColumns);
            context.Put("ColumnDisplay", displayColumns);
            // Trim(',') removes the final comma, giving Id,Code in the example above, or an empty
            // string when nothing is displayed.
            context.Put("DisplayColumnString", displayColumnString.Trim(','));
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

                    // With Order from ToCapit, the name is FrmOrder.Designer.cs, which matches
                    // FrmOrder.cs from SearchFormAdapter apart from .Designer.
                    FileNameOfOutput = "Frm" + table.Name.Alias.ToCapit() + ".Designer";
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
