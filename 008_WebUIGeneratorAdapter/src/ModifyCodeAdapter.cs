/*
 * Generates the Edit page code-behind (".aspx.cs") for each selected, non-middle table at
 * UI/Pages/<Alias>/Edit<Alias>. It gives the template the class name, table, raw table name, key
 * and control list. The file also defines ControlInfo, the record that ControlHelper fills for
 * each input control.
 */
using System;
using System.Collections.Generic;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

namespace WebUIGenerator.Adapter
{
    /// <summary>
    /// Modify Page Code class build adapter
    /// </summary>
    public class ModifyCodeAdapter : AbstractAdapter
    {
        public ModifyCodeAdapter(DatabaseInfo database, List<string> selectedTableNames, string templateFile) : base(database, selectedTableNames, templateFile)
        {
            base.FileExtension = ".aspx.cs";   
        }


        public override void Execute()
        {
            foreach (TableInfo tableInfo in database.TableList.Values)
            {
                string message = string.Format("Create Modify Page class file.");
                log.Debug(message);

                this.DirectoryOfOutput = Constants.PagesPath + tableInfo.Name.Alias.ToCapit();
                // Edit pages share a folder with the List and View pages; the "Edit" prefix keeps
                // their files apart.
                this.FileNameOfOutput = "Edit" + tableInfo.Name.Alias.ToCapit();

                if (tableInfo.IsMiddleTable || ! selectedTableNames.Contains(tableInfo.Name.Name.ToString()))
                    continue;

                this.PrepareClass(tableInfo);

                this.OutputFile();
            }
        }

        /// <summary>
        /// Prepare all class needs info.
        /// </summary>
        /// <param name="tableInfo"></param>
        private void PrepareClass(TableInfo tableInfo)
        {
            this.context.Put("ClassName", new CString(tableInfo.Name.Alias.ToCapit()));
            this.context.Put("TableInfo", tableInfo);
            this.context.Put("TableName", tableInfo.Name.Name.ToString());
            this.context.Put("PrimaryKey", tableInfo.PrimayKey.Name.ToCapit());

            List<ControlInfo> controlList = ControlHelper.GetAddControlList(tableInfo);
            this.context.Put("ControlList", controlList);
        }
    }

    /// <summary>
    /// Plain holder with no checks: every property stays null or default until ControlHelper sets
    /// it, and ControlType defaults to TextBox, the enum's first value.
    /// </summary>
    public class ControlInfo
    {
        private ControlTypeEnum controlType;

        public ControlTypeEnum ControlType
        {
            get { return controlType; }
            set { controlType = value; }
        }

        private string controlId;

        /// <summary>
        /// ControlId holds the column alias after ToCamel, while FieldName holds the raw column
        /// name after ToCapit, so the two can differ.
        /// </summary>
        public string ControlId
        {
            get { return controlId; }
            set { controlId = value; }
        }

        private string description;

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// 数据表字段名
        /// </summary>
        private string m_FieldName;

        /// <summary>
        /// 数据表字段名
        /// </summary>
        public string FieldName
        {
            get { return m_FieldName; }
            set { m_FieldName = value; }
        }

        private string m_ViewName;

        /// <summary>
        /// ViewName starts out equal to Description when ControlHelper builds the entry; the two
        /// can be set apart afterwards.
        /// </summary>
        public string ViewName
        {
            get { return m_ViewName; }
            set { m_ViewName = value; }

        }

    }
}
