/*
 * Runs NHibernate code generation for a database schema and a table selection. Execute works
 * through steps on a progress callback. Each step reports its message first and stops the whole
 * run if the callback declines. The adapters then produce mapping files, entity classes, DAO
 * interfaces, DAO classes, common helpers, exception classes and finally the project and solution
 * files. ExecuteString produces only mapping and entity code and returns it as a list.
 */
using System;
using System.Collections.Generic;
using System.Text;

using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

using MELNEMEX.Windows.Forms;

using NVelocity.Context;
using MELNEMEX.OrderWater.Commons;
using MELNEMEX.CodeGenerator.Strings;
using NhibernateGenerator.Adapter;

namespace NhibernateGenerator
{
    /// <summary>
    /// Drives the full generation in a fixed order under a seven-step progress bar.
    /// </summary>
    public class NhibernateManager
    {
        /// <summary>
        /// The prefix of every template path passed to the adapters.
        /// </summary>
        public const string ProjectPath = "NhibernateGenerator/";

        public static void Execute(DatabaseInfo databaseInfo, List<string> selectedTableNames, IProgressCallback progress)
        {
            CultureInfoUtil.InitializeCulture();
            int progressPosition = 0;
            // Must match the number of IncrProgress calls below.
            int numberOfSteps = 7;
            string message = CodeGenBeginning.GetString();
            // If the callback refuses to start, generation returns before any adapter runs.
            if (!ProgressBarHelper.StartProgress(progress, message, numberOfSteps, ref progressPosition))
            {
                return;
            }
            // Loaded here for the helper adapters, whose output directories are assigned after
            // construction; the other adapters load their own copy in BaseAdapter.
            ProjectData setting = new ProjectData();
            setting.Load();

            message = CodeGenHBMFile.GetString();
            if (!ProgressBarHelper.IncrProgress(progress, message, ref progressPosition))
            {
                return;
            }
            // Each failed IncrProgress returns at once, leaving files from earlier steps in place.
            IAdapter adapter = // generate *.hbm.xml files
                new HbmFileAdapter(databaseInfo, selectedTableNames, ProjectPath + "Templates/Entity/HbmFile.hbm.vm");
            adapter.Execute();

            message = CodeGenEntity.GetString();
            if (!ProgressBarHelper.IncrProgress(progress, message, ref progressPosition))
            {
                return;
            }
            adapter = // generate *.cs files
                new EntityAdapter(databaseInfo, selectedTableNames, ProjectPath + "Templates/Entity/Entity.cs.vm");
            adapter.Execute();

            message = CodeGenDaoInterface.GetString();
            if (!ProgressBarHelper.IncrProgress(progress, message, ref progressPosition))
            {
                return;
            }
            adapter = // generate *.cs files
                new DaoInterfaceAdapter(databaseInfo, selectedTableNames, ProjectPath + "Templates/DAL/DaoInterface.cs.vm");
            adapter.Execute();

            message = CodeGenDaoImplement.GetString();
            if (!ProgressBarHelper.IncrProgress(progress, message, ref progressPosition))
            {
                return;
            }
            adapter = // generate *.cs files
                new DaoClassAdapter(databaseInfo, selectedTableNames, ProjectPath + "Templates/DAL/DaoClass.cs.vm");
            adapter.Execute();

            message = CodeGenCommon.GetString();
            if (!ProgressBarHelper.IncrProgress(progress, message, ref progressPosition))
            {
                return;
            }

            // Each helper template gets a new adapter, pointed at the Common folder before
            // Execute.
            HelperClassAdapter helperAdapter = null;
            helperAdapter = new HelperClassAdapter(
                ProjectPath + "Templates/Common/NHibernateSession.cs.vm");
            helperAdapter.DirectoryOfOutput = setting.ProjectNameList.Common;
            helperAdapter.Execute();

            helperAdapter = new HelperClassAdapter(
                ProjectPath + "Templates/Common/StringUtil.cs.vm");
            helperAdapter.DirectoryOfOutput = setting.ProjectNameList.Common;
            helperAdapter.Execute();
            // Runs in the same progress step as the helpers; its own constructor points it at the
            // Common folder.
            adapter = new ParameterCheckerAdapter(databaseInfo, selectedTableNames, ProjectPath + "Templates/Common/ParameterChecker.cs.vm");
            adapter.Execute();

            message = CodeGenCustomeException.GetString();
            if (!ProgressBarHelper.IncrProgress(progress, message, ref progressPosition))
            {
                return;
            }

            helperAdapter = new HelperClassAdapter(ProjectPath + "Templates/Exception/DuplicatedException.cs.vm");
            // Exception classes go to the Exception project directory named in the settings.
            helperAdapter.DirectoryOfOutput = setting.ProjectNameList.Exception;
            helperAdapter.Execute();
            helperAdapter = new HelperClassAdapter(ProjectPath + "Templates/Exception/MyArgumentNullException.cs.vm");
            helperAdapter.DirectoryOfOutput = setting.ProjectNameList.Exception;
            helperAdapter.Execute();
            helperAdapter = new HelperClassAdapter(ProjectPath + "Templates/Exception/MySystemException.cs.vm");
            helperAdapter.DirectoryOfOutput = setting.ProjectNameList.Exception;
            helperAdapter.Execute();
            helperAdapter = new HelperClassAdapter(ProjectPath + "Templates/Exception/NotExistException.cs.vm");
            helperAdapter.DirectoryOfOutput = setting.ProjectNameList.Exception;
            helperAdapter.Execute();

            message = CodeGenProjectFile.GetString();
            if (!ProgressBarHelper.IncrProgress(progress, message, ref progressPosition))
            {
                return;
            }
            // Runs last because its project file lists whatever files exist in the output tree, so
            // everything above must already be written.
            ProjectFileAdapter pfAdapter = new ProjectFileAdapter(databaseInfo, selectedTableNames, ProjectPath + "Templates/Project.csproj.vm");
            pfAdapter.Execute();
        }

        /// <summary>
        /// Collects mapping entries first and then entity entries into one list, with no progress
        /// steps and no helper, DAO or project output.
        /// </summary>
        public static List<FileNameAndCode> ExecuteString(DatabaseInfo databaseInfo, List<string> selectedTableNames, IProgressCallback progress)
        {
            List<FileNameAndCode> list = new List<FileNameAndCode>();
            IAdapter adapter = null;
            adapter = new HbmFileAdapter(databaseInfo, selectedTableNames, ProjectPath + "Templates/Entity/HbmFile.hbm.vm");
            list.AddRange(adapter.ExecuteString());

            adapter = new EntityAdapter(databaseInfo, selectedTableNames, ProjectPath + "Templates/Entity/Entity.cs.vm");
            list.AddRange(adapter.ExecuteString());

            return list;
        }
    }
}
