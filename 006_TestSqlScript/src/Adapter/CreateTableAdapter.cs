/*
 * Renders one NVelocity template per selected table into in-memory script text. ExecuteString
 * walks the database's tables. For each table whose name is in the selection, PrepareHeader loads
 * that table's values into the shared template context, and then OutputString renders the
 * template. The same context is reused for every table, so each table's keys overwrite the
 * previous table's.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NVelocity;
using NVelocity.App;
using NVelocity.Context;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

namespace TestSqlScript.Adapter
{
    public class CreateTableAdapter : AbstractAdapter
    {

        private ICollection<ColumnInfo> columnList;
        private string tableName = string.Empty;
        public CreateTableAdapter(DatabaseInfo database,List<string> selectedTableNames, string templateFile)
            : base(database,selectedTableNames, templateFile)
        {
            // Every file name this adapter produces ends in this extension, so a table aliased
            // Order becomes Order.sql.txt.
            this.FileExtension = ".sql.txt";
        }

        #region 输出为字符串
        //准备数据
     
        protected virtual void PrepareHeader(TableInfo tableInfo)
        {
            // These keys are the names the template reads. ClassName and ClassLowerName come from
            // the table's alias, not from its database name.
            context.Put("TableInfo", tableInfo);
            context.Put("TableName", tableInfo.Name.Name);
            context.Put("ClassName", tableInfo.Name.Alias.ToCapit());
            context.Put("ClassLowerName", tableInfo.Name.Alias.ToCamel());
            context.Put("PrimaryKey", tableInfo.PrimayKey.Name.ToCapit());

            context.Put("ColumnList", tableInfo.ColumnList.Values);
        }
       

        public override List<FileNameAndCode> ExecuteString()
        {
            List<FileNameAndCode> ret = new List<FileNameAndCode>();
            FileNameAndCode fileNameAndCode=null;
            string msg;
            foreach (MELNEMEX.CodeGenerator.DatabaseModel.Schema.TableInfo info in database.TableList.Values)
            {
                // Selection matches the table's database name exactly through List.Contains. A
                // table absent from the list, or an empty list, yields no entry.
                if (selectedTableNames.Contains(info.Name.Name.ToString()))
                {
                    fileNameAndCode = new FileNameAndCode();
                    msg = string.Format("Create the files of the table:{0}", info.Name.Name);
                    log.Debug(msg);

                    // PrepareHeader must run before OutputString, otherwise the template would
                    // render with the previous table's values.
                    PrepareHeader(info);
                    this.FileNameOfOutput = info.Name.Alias.ToString();
                    fileNameAndCode.FileName = this.FileNameOfOutput + this.FileExtension;
                    fileNameAndCode.Code = this.OutputString();
                    fileNameAndCode.TableName = info.Name.Name.ToString();
                    ret.Add(fileNameAndCode);
                }
            }
            return ret;
        }
    #endregion
    }
}
