/*
 * Writes one DAO interface per selected table that is not a middle table into the DAL directory.
 * It follows the same loop as the DAO class adapter: filter, prepare the context, set the name,
 * write. Only the class, table and parameter names are put in the context.
 */
using System;
using System.Collections.Generic;

using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

using NVelocity.Context;

namespace NhibernateGenerator.Adapter
{
    public class DaoInterfaceAdapter : BaseAdapter
    {
        private const string INTERFACE_PREFFIX = "I";
        private const string SUFFIX_OF_CLASS = "Dao";

        public DaoInterfaceAdapter(DatabaseInfo database, List<string> selectedTableNames, string templateFile)
            : base(database, selectedTableNames, templateFile)
        {
            this.DirectoryOfOutput = setting.ProjectNameList.DAL;
        }

        public override void Execute()
        {
            string message;
            foreach (TableInfo tableInfo in database.TableList.Values)
            {
                if (!tableInfo.IsMiddleTable
                    && selectedTableNames.Contains(tableInfo.Name.Name.ToString()))
                {
                    message = string.Format("Create the Dao layer interface files of the table:{0}", tableInfo.Name.Name);
                    log.Debug(message);
                    // The name is I, then the alias after ToCapit, then Dao; an alias rendered as
                    // Order gives IOrderDao.
                    PrepareInterface(tableInfo); this.FileNameOfOutput = INTERFACE_PREFFIX + tableInfo.Name.Alias.ToCapit() + SUFFIX_OF_CLASS;
                    OutputFile();
                }
            }
        }

        /// <summary>
        /// Puts the same three keys as the DAO class adapter, so both templates name things alike;
        /// no identifier data is added here.
        /// </summary>
        private void PrepareInterface(TableInfo tableInfo)
        {
            context.Put("ClassName", tableInfo.Name.Alias.ToCapit());
            context.Put("TableName", tableInfo.Name.Name.ToString());
            context.Put("ParamName", tableInfo.Name.Alias.ToCamel());
           }
    }
}
