/*
 * Produces a stored-procedure script for every table that is not a middle table and whose primary
 * key converts to a non-empty string. Execute writes each script through OutputFile, while
 * ExecuteString collects the same renderings in memory as file name and code pairs. Both fill the
 * shared template context with PrepareHeader before rendering. Tables are chosen by those two
 * tests alone; the selected names passed to the constructor play no part.
 */
using NVelocity;
using NVelocity.App;
using NVelocity.Context;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;
using System.Collections.Generic;

namespace TestSqlScript.Adapter
{
    public class StoreProcedureAdpater : AbstractAdapter
    {
        public StoreProcedureAdpater(DatabaseInfo database, List<string> selectedTableNames, string templateFile)
            : base(database,selectedTableNames, templateFile)
        {
            // Files from Execute go to this directory, with the same .sql.txt extension used for
            // the in-memory names.
            this.DirectoryOfOutput = "StoreProcedures";
            this.FileExtension = ".sql.txt";
        }

        public override void Execute()
        {
            string msg;
            foreach (TableInfo info in database.TableList.Values)
            {
                if (!info.IsMiddleTable && info.PrimayKey.ToString() != string.Empty)//不是中间表才输出
                {
                    msg = string.Format("Create the StoreProcedure of the table:{0}", info.Name.Name);
                    log.Debug(msg);

                    PrepareHeader(info);
                    this.FileNameOfOutput = info.Name.Alias.ToString();

                    this.OutputFile();
                }
            }
        }

        //准备数据
        private void PrepareHeader(TableInfo tableInfo)
        {
            context.Put("TableInfo", tableInfo);
            // Unlike CreateTableAdapter, TableName here is the whole Name object rather than
            // Name.Name, so the template sees whatever that object renders as.
            context.Put("TableName", tableInfo.Name);
            context.Put("ColumnList", tableInfo.ColumnList.Values);
        }
        public override void OutputFile()
        {
            base.OutputFile();
        }

        public override List<FileNameAndCode> ExecuteString()
        {
            List<FileNameAndCode> ret = new System.Collections.Generic.List<FileNameAndCode>();
            FileNameAndCode fileNameAndCode=null;
            string msg;
            foreach (MELNEMEX.CodeGenerator.DatabaseModel.Schema.TableInfo info in database.TableList.Values)
            {
                fileNameAndCode = new FileNameAndCode();
                // Only tables passing the same test as in Execute get an entry, so the returned
                // list covers the same tables Execute would write.
                if (!info.IsMiddleTable && info.PrimayKey.ToString() != string.Empty)//不是中间表才输出
                {
                    msg = string.Format("Create the StoreProcedure of the table:{0}", info.Name.Name);
                    log.Debug(msg);

                    PrepareHeader(info);
                    this.FileNameOfOutput = info.Name.Alias.ToString();
                    fileNameAndCode.FileName = this.FileNameOfOutput + this.FileExtension;
                    // The rendered text comes from the context that PrepareHeader just filled for
                    // this table.
                    fileNameAndCode.Code = this.OutputString();
                    fileNameAndCode.TableName = info.Name.Name.ToString();
                    ret.Add(fileNameAndCode);
                }
            }
            return ret;
        }
    }
}
