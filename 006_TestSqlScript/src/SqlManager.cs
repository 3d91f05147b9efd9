/*
 * Generates a test-data script for a whole database. For each table, a ColumnHelper supplies the
 * foreign-key depth and five sample insert rows, held in the three-column DataTable built by
 * MakeTableSchema. Rows are then read back sorted by depth ascending, so outside reference cycles
 * a referenced table's rows come before those of tables that reference it. Execute writes the
 * result to database.sql with progress reporting, and ExecuteString returns the same text in
 * memory as one entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;
using System.IO;
using MELNEMEX.CodeGenerator.Strings;
using MELNEMEX.Windows.Forms;
using MELNEMEX.OrderWater.Commons;

namespace TestSqlScript
{
     /// <summary>
    /// 表结构操作的管理
    /// </summary>
    public class SqlManager
    {
        public static void Execute(DatabaseInfo databaseInfo, IProgressCallback progress)
        {
            CultureInfoUtil.InitializeCulture();
           
            int count = 0, totalCount = databaseInfo.TableList.Count;
            string object1 = CodeGenSqlTest.GetString();
            string envString = string.Empty;
            // When StartProgress returns false, the method stops before any table is read.
            if (!ProgressBarHelper.StartProgress(progress,
               object1, totalCount, ref count))
            {
                return;
            }

            DataTable objectDataTable = MakeTableSchema("testSql");
            foreach (TableInfo objectTableInfo in databaseInfo.TableList.Values)
            {
                envString = CodeGenDocumentTable.GetString(objectTableInfo.Name.Name);
                if (!ProgressBarHelper.IncrProgress(progress, envString, ref count)) return;
                ColumnHelper objectColumnHelper = new ColumnHelper(objectTableInfo);
                DataRow dr = objectDataTable.NewRow();
                // Seq holds the depth from GetTableLength and is the only sort key used when the
                // rows are written.
                dr["Seq"] = objectColumnHelper.GetTableLength();
                dr["TableName"] = objectTableInfo.Name.Name;
                dr["Sql"] = objectColumnHelper.GetInsertString(5);
                objectDataTable.Rows.Add(dr);
               
            }
            // The counter restarts for the second phase, which counts rows to write rather than
            // tables read.
            count = 0;
            totalCount = objectDataTable.Rows.Count;
            object1 = CodeGenSqlWriteFile.GetString();
            if (!ProgressBarHelper.StartProgress(progress,
               object1, totalCount, ref count))
            {
                return;
            }
            // 创建一个； 主的的配置文件；
            MainSetting defaultSetting = new MainSetting();
            defaultSetting.Load();

            // The folder comes from the output directory and root namespace of the MainSetting
            // loaded just above; database.sql is appended to that path.
            string fileName = AdapterUtil.GetFilePath(defaultSetting.OutputDir, defaultSetting.RootNameSpace);

            fileName += "database.sql";
            using (System.IO.StreamWriter wr = new System.IO.StreamWriter(fileName))
            {
                wr.WriteLine("--" + CodeGenSqlTestScriptComments.GetString());
                wr.WriteLine();
                // A null filter selects every row, and Seq ASC orders them; this code sets no
                // order among rows with equal depth.
                DataRow[] drs = objectDataTable.Select(null, "Seq ASC");
                foreach (DataRow dr in drs)
                {
                    envString =CodeGenDocumentTable.GetString(dr["TableName"].ToString());
                    // Stopping here leaves database.sql holding only the rows already written,
                    // because the using block still closes the file.
                    if (!ProgressBarHelper.IncrProgress(progress, envString, ref count)) break;

                    wr.WriteLine(dr["Sql"].ToString());
                   
                }
            }
        }

        /// <summary>
        /// 文件输出为 字符串
        /// </summary>
        #region 文件输出字符串
        public static List<FileNameAndCode> ExecuteString(DatabaseInfo databaseInfo,  IProgressCallback progress)
        {
            CultureInfoUtil.InitializeCulture();
            List<FileNameAndCode> retList = new List<FileNameAndCode>();

            DataTable objectDataTable = MakeTableSchema("testSql");
            foreach (TableInfo objectTableInfo in databaseInfo.TableList.Values)
            {
                ColumnHelper objectColumnHelper = new ColumnHelper(objectTableInfo);
                DataRow dr = objectDataTable.NewRow();
                dr["Seq"] = objectColumnHelper.GetTableLength();
                dr["TableName"] = objectTableInfo.Name.Name;
                dr["Sql"] = objectColumnHelper.GetInsertString(5);
                objectDataTable.Rows.Add(dr);

            }
            // The returned entry gets this fixed name and no TableName.
            string fileName = "database.sql";
            
            using (System.IO.StringWriter wr = new System.IO.StringWriter())
            {
                wr.WriteLine("--" + CodeGenSqlTestScriptComments.GetString());
                wr.WriteLine();
                DataRow[] drs = objectDataTable.Select(null, "Seq ASC");
                foreach (DataRow dr in drs)
                {
                   
                    wr.WriteLine(dr["Sql"].ToString());

                }
                MELNEMEX.CodeGenerator.TemplateAdapter.FileNameAndCode objectFileName = new MELNEMEX.CodeGenerator.TemplateAdapter.FileNameAndCode();
                objectFileName.FileName = fileName;
                // The StringWriter's buffer holds everything written above, the header comment
                // included.
                objectFileName.Code = wr.GetStringBuilder().ToString();
                retList.Add(objectFileName);
            }
            
            return retList;
        }
        #endregion
        /// <summary>
        /// 创建表的列架构
        /// </summary>
        private static DataTable MakeTableSchema(string tableName)
        {
            // Seq is Int32, so sorting is numeric rather than textual. The column captions come
            // from resource strings.
            DataTable dt = new DataTable(tableName);
            DataColumn dc = new DataColumn();
            //第一列
            dc.DataType = System.Type.GetType("System.Int32");
            dc.ColumnName = "Seq";
            dc.Caption = TableSchemaSequence.GetString();
            dt.Columns.Add(dc);

            //第二列
            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "TableName";
            dc.Caption = TableSchemaTableName.GetString();
            dt.Columns.Add(dc);

            //第三列
            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "Sql";
            dc.Caption = TableSchemaSqlStatement.GetString();
            dt.Columns.Add(dc);

            return dt;
        }
    }
}
