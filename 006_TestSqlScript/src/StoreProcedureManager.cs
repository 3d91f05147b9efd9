/*
 * Static entry points that render the stored-procedure template
 * TestSqlScript/Templates/StoredProcedures.sql.vm through StoreProcedureAdpater. Execute writes
 * the results as files, and ExecuteString returns them in memory.
 */
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;
using MELNEMEX.OrderWater.Commons;
using TestSqlScript.Adapter;
using System.Collections.Generic;

namespace TestSqlScript
{
    public class StoreProcedureManager
    {
        public const string ProjectPath = "TestSqlScript/";
        public static void Execute(DatabaseInfo databaseInfo, List<string> selectedTableNames, MELNEMEX.Windows.Forms.IProgressCallback progress)
        {
            CultureInfoUtil.InitializeCulture();
            // Progress is a fixed two-step bar that advances once before the files are written; it
            // does not track individual tables.
            int count = 0, totalCount = 2;
            string object1 = "正在创建存储过程文件......";
            string envString = string.Empty;
            if (!MELNEMEX.Windows.Forms.ProgressBarHelper.StartProgress(progress,
               object1, totalCount, ref count))
            {
                return;
            }
            envString = "正在生成相关代码";
            if (!MELNEMEX.Windows.Forms.ProgressBarHelper.IncrProgress(progress, envString, ref count)) return;


            StoreProcedureAdpater objectStoreProcedureAdpater = null;

            objectStoreProcedureAdpater = new StoreProcedureAdpater(databaseInfo, selectedTableNames, ProjectPath +
                "Templates/StoredProcedures.sql.vm");
            // Writes one file per table the adapter accepts. If StartProgress or IncrProgress
            // returns false, the method returns before reaching this call.
            objectStoreProcedureAdpater.Execute();

        }

        #region 输出到字符串
        public static List<FileNameAndCode> ExecuteString(DatabaseInfo databaseInfo, List<string> selectedTableNames, MELNEMEX.Windows.Forms.IProgressCallback progress)
        {
            CultureInfoUtil.InitializeCulture();
            List<FileNameAndCode> ret = new List<FileNameAndCode>(); ;
            StoreProcedureAdpater objectStoreProcedureAdpater = null;
            objectStoreProcedureAdpater = new StoreProcedureAdpater(databaseInfo, selectedTableNames, ProjectPath + "Templates/StoredProcedures.sql.vm");
            // No progress is reported here, and the list holds one entry per table the adapter
            // accepts.
            ret.AddRange(objectStoreProcedureAdpater.ExecuteString());
            return ret;
        }
        #endregion
    }
}
