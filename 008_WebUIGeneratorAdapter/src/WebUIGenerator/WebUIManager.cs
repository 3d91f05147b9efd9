/*
 * Drives one web UI generation run. It starts a five-step progress bar and then runs the page
 * adapters in a fixed order: Edit, View and List pages with their code-behind and designer files.
 * It then writes a helper class and the project file, and finally unpacks a zip of static files
 * into the UI output folder. All page adapters share the same database model and selection, so
 * each stage filters tables the same way. A false return from the progress helper ends the run at
 * that point, leaving the files from earlier stages in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WebUIGenerator.Adapter;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;
using MELNEMEX.OrderWater.Commons;
using MELNEMEX.Windows.Forms;

namespace WebUIGenerator
{
    public class WebUIManager
    {
        /// <summary>
        /// Prefix for every template path below. The paths are relative, so they depend on the
        /// process's current directory.
        /// </summary>
        public const string ProjectPath = "WebUIGenerator/";

        public static void Execute(DatabaseInfo databaseInfo, List<string> selectedTableNames, IProgressCallback progress)
        {
            // Runs before any localized progress text is fetched.
            CultureInfoUtil.InitializeCulture();


            // iCurrent is passed by ref, so the helper advances it on each step.
            int iCurrent = 0;
            // One step for each of the five increments below, so the last one fills the bar; the
            // steps must be counted again if stages are added.
            int iTotal = 5;
            string message = MELNEMEX.CodeGenerator.Strings.CodeGenBeginning.GetString();
            string strpro = string.Empty;

            // A false result ends the run before anything is generated.
            if (!ProgressBarHelper.StartProgress(progress, message, iTotal, ref iCurrent))
            {
                return;
            }			            


            // The settings are used only for the unzip destination at the end.
            MainSetting setting = new MainSetting();
            setting.Load();

            // One IAdapter variable is reused for each page adapter; each is built and executed
            // before the next one replaces it.
            IAdapter adapter = null;
            BaseHelperClassAdapter helperAdapter = null;

            strpro = MELNEMEX.CodeGenerator.Strings.CodeGenWebUIModify.GetString();
            if (!ProgressBarHelper.IncrProgress(progress, strpro, ref iCurrent))
            {
                return;
            }
            
            
            adapter = new ModifyPageAdapter(databaseInfo, selectedTableNames,
                        ProjectPath + "Templates/Pages/Edit.aspx.vm");
            adapter.Execute();

            adapter = new ModifyCodeAdapter(databaseInfo, selectedTableNames,
                        ProjectPath + "Templates/Pages/Edit.aspx.cs.vm");
            adapter.Execute();

            adapter = new ModifyDesignerCodeAdpater(databaseInfo, selectedTableNames,
                                                    ProjectPath +
                                                    "Templates/Pages/Edit.aspx.designer.cs.vm");
            adapter.Execute();

            strpro = MELNEMEX.CodeGenerator.Strings.CodeGenWebUIModifyBeHind.GetString();
            if (!ProgressBarHelper.IncrProgress(progress, strpro, ref iCurrent))
            {
                return;
            }
            
            adapter = new ViewPageAdapter(databaseInfo, selectedTableNames,
                                            ProjectPath + "Templates/Pages/View.aspx.vm");
            adapter.Execute();

            adapter = new ViewCodeAdapter(databaseInfo, selectedTableNames,
                                            ProjectPath + "Templates/Pages/View.aspx.cs.vm");
            adapter.Execute();

            adapter = new ViewDesignerCodeAdpater(databaseInfo, selectedTableNames,
                                                    ProjectPath + "Templates/Pages/View.aspx.designer.cs.vm");
            adapter.Execute();

            strpro = MELNEMEX.CodeGenerator.Strings.CodeGenWebUIList.GetString();
            if (!ProgressBarHelper.IncrProgress(progress, strpro, ref iCurrent))
            {
                return;
            }

            
            adapter = new ListPageAdapter(databaseInfo, selectedTableNames,
                                            ProjectPath + "Templates/Pages/List.aspx.vm");
            adapter.Execute();

            strpro = MELNEMEX.CodeGenerator.Strings.CodeGenWebUIListBehind.GetString();
            if (!ProgressBarHelper.IncrProgress(progress, strpro, ref iCurrent))
            {
                return;
            }

            
            adapter = new ListCodeAdapter(databaseInfo, selectedTableNames,
                                                    ProjectPath + "Templates/Pages/List.aspx.cs.vm");
            adapter.Execute();

            adapter = new ListDesignerCodeAdapter(databaseInfo, selectedTableNames,
                                                        ProjectPath + "Templates/Pages/List.aspx.designer.cs.vm");
            adapter.Execute();
                   
            
            strpro = MELNEMEX.CodeGenerator.Strings.CodeGenWebUIOthers.GetString();
            if (!ProgressBarHelper.IncrProgress(progress, strpro, ref iCurrent))
            {
                return;
            }
            // This adapter takes no database or selection. Its output folder is set before
            // Execute, under UI/App_Code rather than UI/Pages.
            helperAdapter = new BaseHelperClassAdapter(ProjectPath + "Templates/Pages/Helper.cs.vm");
            helperAdapter.DirectoryOfOutput = "UI/App_Code";
            helperAdapter.Execute();
                        
            adapter = new ProjectFileAdapter(databaseInfo, selectedTableNames,
                                                        ProjectPath + "Templates/Pages/UI.csproj.vm");
            adapter.Execute();
            // A failed extraction is logged and swallowed, so the generated pages are kept and the
            // run still ends normally. A missing zip is skipped without any log entry.
            try
            {
                string strTemplatePath = "WebUIGenerator/Templates/Files.zip";
                if (File.Exists(strTemplatePath))
                {
                    ZipUtil.UnZipFile(strTemplatePath, AdapterUtil.GetFilePath(setting.OutputDir, setting.RootNameSpace) + "UI");                   
                }                
            } catch(Exception ex)
            {
                WebUIManager.Log.Error("UnZip File Error:", ex);
            }
        }

        /// <summary>
        /// Logger named after WebUIManager, found through reflection on the declaring type of this
        /// initializer.
        /// </summary>
        public static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        

    }
}
