/*
 * Builds the code-behind source of a search form for each selected table from a template.
 * ExecuteString loops over the database's tables and skips those not named in selectedTableNames.
 * For each remaining table it fills the shared context with PrepareHeader and PrepareContent and
 * then calls OutputString. PrepareContent also builds a comma-joined string of the display
 * columns, whose parts depend on listDataType.
 */
using System.Collections.Generic;

using NVelocity.App;
using MELNEMEX.CodeGenerator.TemplateAdapter;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;





namespace WinformUIProject.Adapter
{
    /// <summary>
    /// winform查询页面––c#
    /// </summary>
    public class SearchFormAdapter : AbstractAdapter
    {
        /// <summary>
        /// The constructor copies every argument over the field defaults, so a null argument leaves
        /// the field null. searchFields and searchDisplay are read with Contains for each column.
        /// </summary>
        public SearchFormAdapter(DatabaseInfo databaseInfo, List<string> selectedTableNames, string uiThremeType, string framework, List<string> searchFields, List<string> searchDisplay, string listDataType, string templateFile)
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
        /// ListDataType is put here as well, because the search templates receive it along with the
        /// theme and framework.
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
        /// Columns are matched by exact, case-sensitive col.Name.Name against each list. The lists
        /// are built in ColumnList order, and a column can be both searched and displayed.
        /// </summary>
        private void PrepareContent(TableInfo tableInfo)
        {
            List<ColumnInfo> searchColumns = new List<ColumnInfo>();
            List<ColumnInfo> displayColumns = new List<ColumnInfo> ();
            string displayColumnString = "";
            foreach(ColumnInfo col in tableInfo.ColumnList.Values)
            {
                if (searchFields.Contains(col.Name.Name.ToString()))
                {
                    searchColumns.Add(col);
                }
                if (searchDisplay.Contains(col.Name.Name.ToString()))
                {
                    displayColumns.Add(col);

                    // The compare ignores case, so Entity and ENTITY also pick aliases; any other
                    // value uses the raw column name. listDataType is read only when a display
                    // column matches.
                    if (listDataType.ToLower()== "entity")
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
            // Trimming drops the trailing comma. With display aliases Id and Title the string
            // builds as Id,Title, and ends as Id,Title. With no display columns it stays empty.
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

                    // The name is Frm plus the ToCapit alias. For Order that gives FrmOrder.cs.
                    FileNameOfOutput = "Frm" + table.Name.Alias.ToCapit();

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
