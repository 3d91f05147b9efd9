/*
 * Generates the code for a table's search and edit WinForms forms by running four template
 * adapters in turn and collecting their output. The search adapters get the search field lists and
 * listDataType, and the edit adapters get the edit lists and the duplicate-check field. Only the
 * designer templates change with uiThremeType; the code-behind templates are the same for every
 * theme. Progress is reported in three steps after the start. Whenever a progress call returns
 * false, the method returns null instead of the partial list.
 */
using System.Collections.Generic;
using System.Reflection;

using log4net;

using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.Strings;
using MELNEMEX.CodeGenerator.TemplateAdapter;
using MELNEMEX.OrderWater.Commons;
using MELNEMEX.Windows.Forms;

using WinformUIProject.Adapter;




namespace WinformUIProject
{
    public class WinformUIManager
    {
        /// <summary>
        /// The logger is named after the declaring type, which GetCurrentMethod resolves to
        /// WinformUIManager.
        /// </summary>
        public static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Prefix of every template path below, as in
        /// WinformUIProject/Templates/FrmItemDetail.cs.vm.
        /// </summary>
        public const string ProjectPath = "WinformUIProject/";

        /// <summary>
        /// 产生代码总Facade
        /// </summary>
        /// <param name="databaseInfo"></param>
        /// <param name="selectedTableNames"></param>
        /// <param name="uiThremeType"></param>
        /// <param name="progress"></param>
        public static List<FileNameAndCode> ExecuteString(DatabaseInfo databaseInfo, List<string> selectedTableNames, string uiThremeType, string framework, List<string> searchFields, List<string> searchDisplay, string listDataType, List<string> editFields, List<string> editCheck, string duplicateCheckField, IProgressCallback progress)
        {
            CultureInfoUtil.InitializeCulture();

            int curStep = 0;
            // Three steps: the search forms, the edit forms and the end.
            int totalStep = 3;

            string beginMessage = CodeGenBeginning.GetString();
            string endMessage = string.Empty;

            // A false result ends the method with null, so callers must test for null before using
            // the list.
            if (!ProgressBarHelper.StartProgress(progress, beginMessage, totalStep, ref curStep))
            {
                return null;
            }

            MainSetting mainSetting = new MainSetting();
            mainSetting.Load();

            List<FileNameAndCode> resultSet = new List<FileNameAndCode>();

            IAdapter adapter = null;

            if (!ProgressBarHelper.IncrProgress(progress, CodeGenWebUIList.GetString(), ref curStep))
            {
                return null;
            }
            // Each adapter adds one entry per selected table found in the database. The final list
            // holds search code, search designer, edit code and edit designer, in that order, so
            // two tables give eight entries.
            adapter = new SearchFormAdapter(databaseInfo, selectedTableNames, uiThremeType, framework, searchFields, searchDisplay, listDataType, $"{ProjectPath}Templates/FrmItemDetail.cs.vm");
            resultSet.AddRange(adapter.ExecuteString());

            string templateFileName = "FrmItemDetail_normal.Designer.cs.vm";
            // The theme match is exact and case-sensitive, so DevExpress or any unknown value
            // falls to the normal designer template.
            if (uiThremeType == "devexpress")
            {
                templateFileName ="FrmItemDetail_devexpress.Designer.cs.vm";
            }
            else if (uiThremeType == "dotnetbar")
            {
                templateFileName = "FrmItemDetail_dotnetbar.Designer.cs.vm";
            }
            else
            {
                templateFileName = "FrmItemDetail_normal.Designer.cs.vm";
            }
            // For devexpress the path is
            // WinformUIProject/Templates/FrmItemDetail_devexpress.Designer.cs.vm.
            adapter = new SearchFormDesinerAdapter(databaseInfo, selectedTableNames, uiThremeType, framework, searchFields, searchDisplay, listDataType, $"{ProjectPath}Templates/{templateFileName}");
            resultSet.AddRange(adapter.ExecuteString());

            // A false return here drops the search results already built, because null is returned
            // instead of resultSet.
            if (!ProgressBarHelper.IncrProgress(progress, CodeGenWebUIModify.GetString(), ref curStep))
            {
                return null;
            }
            adapter = new EditFormAdapter(databaseInfo, selectedTableNames, uiThremeType, framework, editFields, editCheck, duplicateCheckField, $"{ProjectPath}Templates/FrmEditItemDetail.cs.vm");
            resultSet.AddRange(adapter.ExecuteString());

            templateFileName = "FrmEditItemDetail_normal.Designer.cs.vm";
            // The same three-way theme choice as for the search designer, now picking among the
            // edit-form designer templates.
            if (uiThremeType == "devexpress")
            {
                templateFileName = "FrmEditItemDetail_devexpress.Designer.cs.vm";
            }
            else if (uiThremeType == "dotnetbar")
            {
                templateFileName = "FrmEditItemDetail_dotnetbar.Designer.cs.vm";
            }
            else
            {
                templateFileName = "FrmEditItemDetail_normal.Designer.cs.vm";
            }
            adapter = new EditFormDesinerAdapter(databaseInfo, selectedTableNames, uiThremeType, framework, editFields, editCheck, duplicateCheckField, $"{ProjectPath}Templates/{templateFileName}");
            resultSet.AddRange(adapter.ExecuteString());

            // The last step reports an empty message, and even at this point a false return
            // discards all generated entries.
            if (!ProgressBarHelper.IncrProgress(progress, endMessage, ref curStep))
            {
                return null;
            }
            return resultSet;
        }
    }
}
