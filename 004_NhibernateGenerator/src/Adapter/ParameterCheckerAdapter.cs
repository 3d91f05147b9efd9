/*
 * Produces a single ParameterChecker class in the Common project directory. Execute stops at the
 * first selected table that is not a middle table and uses it only to reach its parent database.
 * PrepareClass then lists every table of that database. The overridden OutputFile writes under a
 * fixed file name rather than a per-table one. ParameterCheckerEntity carries the two names per
 * table that the template reads.
 */
using System;
using System.Collections.Generic;
using System.IO;

using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

using NVelocity.Context;

namespace NhibernateGenerator.Adapter
{
    public class ParameterCheckerAdapter : BaseAdapter
    {
        public ParameterCheckerAdapter(DatabaseInfo database, List<string> selectedTableNames, string templateFile)
            : base(database, selectedTableNames, templateFile)
        {
            this.DirectoryOfOutput = setting.ProjectNameList.Common;
        }

        public override void Execute()
        {
            string message;
            foreach (TableInfo tableInfo in database.TableList.Values)
            {
                if (!tableInfo.IsMiddleTable
                    && selectedTableNames.Contains(tableInfo.Name.Name.ToString()))
                {
                    message = string.Format("Create the ParameterChecker class file.");
                    log.Debug(message);
                    PrepareClass(tableInfo);
                    OutputFile();
                    // If no selected table qualifies, nothing is written.
                    break;//One time is enough
                }
            }
        }

        private void PrepareClass(TableInfo tableInfo)
        {
            List<ParameterCheckerEntity> entityList = new List<ParameterCheckerEntity>();
            DatabaseInfo database = tableInfo.ParentDatabase;
            ParameterCheckerEntity entity;
            // Covers all tables, including middle and unselected ones, not only the selection.
            foreach (TableInfo table in database.TableList.Values)
            {
                entity = new ParameterCheckerEntity();
                entity.ParamName = table.Name.Alias.ToCamel();
                entity.TableName = table.Name.Alias.ToCapit();
                entityList.Add(entity);
            }
            context.Put("EntityList", entityList);
        }

        public override void OutputFile()
        {
            // Without a template nothing is written and no directory is created.
            if (template != null)
            {
                // The path is the root-namespace folder under the output directory plus this
                // adapter's directory. The file name is fixed, so each run overwrites the same
                // ParameterChecker file.
                string outputFilePath = AdapterUtil.GetFilePath(mainSetting.OutputDir, mainSetting.RootNameSpace);
                outputFilePath += AdapterUtil.CheckEndBySlash(this.DirectoryOfOutput);

                string fileName = outputFilePath + "ParameterChecker" + this.FileExtension;

                DirectoryInfo dir = new DirectoryInfo(outputFilePath);
                if (!dir.Exists)
                {
                    dir.Create();
                }

                log.Debug(string.Format("ParameterChecker class file output path:{0}", fileName));

                using (StreamWriter writer = new StreamWriter(fileName, false))
                {
                    template.Merge(context, writer);
                }


            }
        }
    }

    /// <summary>
    /// A template row: ParamName holds the table alias after ToCamel and TableName the alias after
    /// ToCapit, not the raw table name.
    /// </summary>
    [Serializable()]
    public class ParameterCheckerEntity
    {
        private string tableName;
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }
        private string paramName;
        public string ParamName
        {
            get { return paramName; }
            set { paramName = value; }
        }


        public override string ToString()
        {
            return MELNEMEX.OrderWater.Commons.StringUtil.ToString(this);
        }
    }
}
