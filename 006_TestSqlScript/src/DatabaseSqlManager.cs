/*
 * Static entry points that pick a per-database-type template under TestSqlScript/Templates and
 * render it for the selected tables through CreateTableAdapter. Each call returns one file name
 * and code pair per selected table.
 */
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using TestSqlScript.Adapter;
using System.Collections.Generic;
using MELNEMEX.CodeGenerator.TemplateAdapter;
namespace TestSqlScript
{
    public class DatabaseSqlManager
    {
        public const string ProjectPath = "TestSqlScript";

        /// <summary>
        /// 获得相关的数据脚本
        /// </summary>
        public static List<FileNameAndCode> GetCreateTableSql(DatabaseInfo databaseInfo, List<string> selectedTableNames, string databaseTypeName)
        {
            List<FileNameAndCode> ret = new List<FileNameAndCode>(); ;
            CreateTableAdapter objectAdapter = null;
            // The path is built from the database type name; for example, a type name of Db gives
            // TestSqlScript/Templates/Db/CreateTable.sql.vm.
            objectAdapter = new CreateTableAdapter(databaseInfo, selectedTableNames, ProjectPath + "/Templates/" + databaseTypeName + "/CreateTable.sql.vm");
            ret.AddRange(objectAdapter.ExecuteString());
            return ret;
        }

        /// <summary>
        /// 获得相关的数据脚本
        /// </summary>
        public static List<FileNameAndCode> GetCommonSql(DatabaseInfo databaseInfo, List<string> selectedTableNames, string databaseTypeName, string sqlType)
        {
            List<FileNameAndCode> ret = new List<FileNameAndCode>();
            CreateTableAdapter objectAdapter = null;
            // sqlType is matched by substring without regard to case, checked in the order select,
            // update, delete, and the first hit wins. So SelectOrDelete picks Select.sql.vm, and
            // any text containing none of the three, including an empty string, falls to
            // Insert.sql.vm.
            if (sqlType.IndexOf("select", System.StringComparison.OrdinalIgnoreCase) >= 0)
            {
                objectAdapter = new CreateTableAdapter(databaseInfo, selectedTableNames, ProjectPath + "/Templates/" + databaseTypeName + "/Select.sql.vm");

            }
            else if (sqlType.IndexOf("update", System.StringComparison.OrdinalIgnoreCase) >= 0)
            {
                objectAdapter = new CreateTableAdapter(databaseInfo, selectedTableNames, ProjectPath + "/Templates/" + databaseTypeName + "/Update.sql.vm");

            }
            else if (sqlType.IndexOf("delete", System.StringComparison.OrdinalIgnoreCase) >= 0)
            {
                objectAdapter = new CreateTableAdapter(databaseInfo, selectedTableNames, ProjectPath + "/Templates/" + databaseTypeName + "/Delete.sql.vm");

            }
            else
            {
                objectAdapter = new CreateTableAdapter(databaseInfo, selectedTableNames, ProjectPath + "/Templates/" + databaseTypeName + "/Insert.sql.vm");
            }

            ret.AddRange(objectAdapter.ExecuteString());
            return ret;
        }
    }
}
