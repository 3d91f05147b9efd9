/*
 * Turns the schema objects held in a TableBarInfo into DataSets and hands them to
 * NewDocumentManager, which writes one Word file per object kind into the chosen folder.
 * TableManager.CreateDatabaseDocument always builds the table document, and builds view, procedure
 * and package documents only when those lists are non-empty. Each Create*Info method fills
 * DataTables whose columns come from a matching Make*Schema method, so the column keys written to
 * rows must match the columns created. For tables, both sides are driven by the same schemaList.
 * Every DataSet is reversed before use, so the documents list objects in the opposite order to the
 * source collections. DefinedTableDescription and TableDescriptionList are plain XML-serializable
 * holders of table names and descriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Aspose.Words;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.Strings;
using MELNEMEX.OrderWater.Commons;
using Aspose.Words.Tables;
using MELNEMEX.Windows.Forms;

namespace DatabaseDocument
{
    /// <summary>
    /// 反序列化为我定义的文件格式
    /// </summary>
    public class DefinedTableDescription
    {
        private string tableName;
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }
        private string description;
        /// <summary>
        /// 表的描述
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
    }
    public class TableDescriptionList
    {
        private ArrayList list = new ArrayList();
        /// <summary>
        /// Tells XmlSerializer that the untyped ArrayList holds DefinedTableDescription objects, so
        /// they are written and read as repeated elements without a wrapping collection element.
        /// </summary>
        [XmlElementAttribute(typeof(DefinedTableDescription))]
        public ArrayList List
        {
            set { list=value; }
            get { return list; }
        }
    }
}

namespace DatabaseDocument
{
    /// <summary>
    /// 表文档管理类
    /// </summary>
    public class TableManager
    {
        /// <summary>
        /// Source of the tables, views, procedures and packages to document, and of the Progress
        /// callback passed on to NewDocumentManager.
        /// </summary>
        private TableBarInfo info;
        /// <summary>
        /// 选中查出的项
        /// </summary>
        private List<string> schemaList = new List<string>();
        /// <summary>
        /// schemaList holds the optional table column keys (ColumnName, Description, DataType,
        /// AllowNull, DefaultValue, Constrains). It replaces the empty list the field starts with,
        /// and a key missing from it drops that column from every table in the table document.
        /// </summary>
        public TableManager(TableBarInfo info, List<string> schemaList)
        {
            CultureInfoUtil.InitializeCulture();
            this.info = info;
            this.schemaList = schemaList;
        }
        /// <summary>
        /// filePath names a folder, not a file: it is created if needed, and NewDocumentManager
        /// combines its fixed document names with it.
        /// </summary>
        public void CreateDatabaseDocument(string filePath,bool bOpenWhenFinish)
        {
            if(string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath can not be null or empty.");
            }
            if(!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            NewDocumentManager dm = new NewDocumentManager(filePath,info.Progress);
            DataSet ds = CreateTableInfo();
            dm.GenerateTableDocument(ds);
            // Views, procedures and packages are optional. Each is built and written only when its
            // list has entries, so this call produces no View.doc, Procedure.doc or Package.doc
            // for an empty list.
            if (info.ViewList.Count > 0)
            {
                ds = CreateViewInfo();
                dm.GenerateViewDocument(ds);
            }
            if (info.ProcedureList.Count > 0)
            {
                ds = CreateProcInfo();
                dm.GenerateProcedureDocument(ds);
            }
            if (info.PackageList.Count > 0)
            {
                Dictionary<string,DataSet> packSet = CreatePackageInfo();
                dm.GeneratePackageDocument(packSet);
            }
            if(bOpenWhenFinish)
            {
                // With UseShellExecute the folder path is handed to the shell, which opens the
                // output folder rather than a single document.
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                startInfo.FileName = filePath;
                startInfo.UseShellExecute = true;
                System.Diagnostics.Process.Start(startInfo);
            }
        }
        /// <summary>
        /// 倒序
        /// </summary>
        /// <returns></returns>
        private DataSet ReverseSequense(DataSet ds)
        {
            // Copies the tables into a new DataSet from last to first, e.g. tables A, B, C come
            // back as C, B, A. Copy is needed because a DataTable can belong to only one DataSet
            // at a time, so the originals cannot be added while they are still in ds.
            DataSet dnew = new DataSet();
            for (int i = ds.Tables.Count-1; i >= 0; i--)
            {
                dnew.Tables.Add(ds.Tables[i].Copy());
            }
            return dnew;
        }
        #region create data
        /// <summary>
        /// 创建表的数据
        /// </summary>
        /// <returns></returns>
        private DataSet CreateTableInfo()
        {
            DataSet ds = new DataSet();
            string tableName;
            DataTable table;
            int i;
            DataRow row;
            string desc;
            string cstr;

            foreach (TableInfo tbl in info.TableList)
            {
                // The title is the table name, followed by the description in parentheses when
                // there is one, e.g. Orders with description Order list becomes Orders(Order
                // list). This string is also the DataTable name, which must be unique within the
                // DataSet.
                tableName = tbl.Name.Name.ToString();
                if (!string.IsNullOrEmpty(tbl.Description))
                {
                    tableName += string.Format("({0})", tbl.Description);
                }
                table = MakeTableSchema(tableName);
                // Ordinal restarts at 1 for every table and counts columns in the order
                // ColumnList.Values yields them.
                i = 1;
                foreach (ColumnInfo col in tbl.ColumnList.Values)
                {
                    row = table.NewRow();
                    row["Ordinal"] = i++;
                    // Each field is set only when its key is in schemaList, the same test
                    // MakeTableSchema uses to create the column. Writing to a column that was
                    // never created would throw.
                    if (schemaList.Contains("ColumnName"))
                    {
                        row["ColumnName"] = col.Name.Name;
                    }
                    if (schemaList.Contains("Description"))
                    {
                        desc = col.Description;
                        // A description of exactly ID is replaced by the localized ordinal
                        // caption; the comparison is case-sensitive.
                        if (desc == "ID")
                        {
                            // MS access database
                            desc = ColumnDescription_Ordinal.GetString();
                        }
                        row["Description"] = desc;
                    }
                    if (schemaList.Contains("DataType"))
                    {
                        // Image, NText, Text, Int, DateTime, Money, Real and Decimal are written
                        // bare. Any other type gets its MaxLength appended, e.g. NVarChar with
                        // MaxLength 50 becomes NVarChar(50). The comparison is case-sensitive, so
                        // int would get a length too.
                        if (col.DataType == "Image" || col.DataType == "NText")
                        {
                            row["DataType"] = col.DataType;
                        }
                        else if(col.DataType=="Text" || col.DataType=="Int" || col.DataType=="DateTime" || col.DataType=="Money"
                            || col.DataType=="Real" || col.DataType=="Decimal")
                        {
                            row["DataType"] = col.DataType;
                        }
                        else
                        {
                            row["DataType"] = string.Format("{0}({1})", col.DataType, col.MaxLength);
                        }
                    }
                    if (schemaList.Contains("AllowNull"))
                    {
                        // A check mark padded with spaces marks nullable columns; non-nullable
                        // ones get a single space rather than an empty cell.
                        row["AllowNull"] = col.AllowDBNull ? " √ " : " ";
                    }
                    if (schemaList.Contains("DefaultValue"))
                    {
                        row["DefaultValue"] = col.DefaultValue;
                    }
                    if (schemaList.Contains("Constrains"))
                    {
                        // Constraint labels are joined in the order primary key, auto-increment,
                        // foreign key, each followed by a space. A primary auto-increment key
                        // therefore yields two labels and a trailing space, and a column with none
                        // of them gets an empty string.
                        cstr = string.Empty;
                        if (col.IsPrimaryKey)
                            cstr += ColumnDescription_PrimaryKey.GetString() + " ";
                        if (col.AutoIncrement)
                            cstr += ColumnDescription_AutoIncrement.GetString() + " ";
                        if (col.IsForeignKey)
                            cstr += TableSchemaForeignKey.GetString() + " ";
                        row["Constrains"] = cstr;
                    }
                    table.Rows.Add(row);
                }
                // Tables are collected in TableList order, and the whole set is reversed just
                // before it is returned.
                ds.Tables.Add(table);
            }
            //倒序
            return ReverseSequense(ds);
        }
        /// <summary>
        /// 创建视图的数据
        /// </summary>
        /// <returns></returns>
        private DataSet CreateViewInfo()
        {
            // Each view yields two tables in a row: its columns, then a one-row table with the
            // view's SQL text. All six column fields are always filled here, since MakeViewSchema
            // creates them unconditionally and schemaList is not consulted.
            DataSet ds = new DataSet();
            string tableName;
            DataTable table;
            int i;
            DataRow row;
            string desc;
            foreach (ViewInfo view in info.ViewList.Values)
            {
                tableName = view.Name.Name.ToString();
                table = MakeViewSchema(tableName);
                i = 1;
                foreach (ColumnInfo col in view.ColumnList.Values)
                {
                    row = table.NewRow();
                    row["Ordinal"] = i++;
                    row["ColumnName"] = col.Name.Name;
                    desc = col.Description;
                    if (desc == "ID")
                    {
                        // MS access database
                        desc = ColumnDescription_Ordinal.GetString();
                    }
                    row["Description"] = desc;
                    // Only Image and NText are written bare here. Every other type, Int and
                    // DateTime included, gets its MaxLength appended, e.g. Int(4) for an Int
                    // column whose MaxLength is 4.
                    if (col.DataType == "Image" || col.DataType == "NText")
                    {
                        row["DataType"] = col.DataType;
                    }
                    else
                    {
                        row["DataType"] = string.Format("{0}({1})", col.DataType, col.MaxLength);
                    }
                    row["AllowNull"] = col.AllowDBNull ? " √ " : " ";
                    row["DefaultValue"] = col.DefaultValue;
                    table.Rows.Add(row);
                }
                ds.Tables.Add(table);
                // add sql text
                table = MakeSqlSchema(tableName + SqlScript.GetString());
                row = table.NewRow();
                row["sql"] = view.Text;
                table.Rows.Add(row);
                ds.Tables.Add(table);
            }
            //倒序
            return ReverseSequense(ds);
        }

        /// <summary>
        /// 创建存储过程的数据
        /// </summary>
        /// <returns></returns>
        private DataSet CreateProcInfo()
        {
            // Each procedure yields a parameter table followed by a one-row script table, the same
            // pairing as views.
            DataSet ds = new DataSet();
            string procName;
            DataTable table;
            int i;
            DataRow row;
            foreach (ProcedureInfo proc in info.ProcedureList.Values)
            {
                procName = proc.Name.Name.ToString();
                table = MakeProcedureSchema(procName);
                i = 1;
                // Parameters are numbered from 1. DataType and Direction are copied as they are,
                // with no length appended.
                foreach (ProcParameterInfo col in proc.ParameterList.Values)
                {
                    row = table.NewRow();
                    row["Ordinal"] = i++;
                    row["ColumnName"] = col.ParameterName ;
                    row["DataType"] = col.DataType;
                    row["Direction"] = col.Direction;
                    table.Rows.Add(row);
                }
                ds.Tables.Add(table);
                // add sql text
                table = MakeSqlSchema(procName + SqlScript.GetString());
                row = table.NewRow();
                row["sql"] = proc.Text;
                table.Rows.Add(row);
                ds.Tables.Add(table);
             
            }
            //倒序
            return ReverseSequense(ds);
        }
        /// <summary>
        /// 创建打包函数的文档数据
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, DataSet> CreatePackageInfo()
        {
            // Unlike the other Create methods, this returns one DataSet per package name, so
            // GeneratePackageDocument can write each package's tables as a group.
            Dictionary<string, DataSet> packSet = new Dictionary<string, DataSet>();
            DataTable table = null;
            DataRow row;
            DataSet packageDataSet;
            PackageInfo pack;
            int i;
            List<ProcParameterInfo> plist;
            string procName;
            foreach (string packName in info.PackageList.Keys)
            {
                //创建经Package item按函数分割的多个DataSet, 备后续的文档生成
                packageDataSet = new DataSet();
                pack = info.PackageList[packName];
                // One parameter table per function, named package name, dot, function name
                // (package P with function F gives P.F). Numbering restarts at 1 for each
                // function.
                foreach (string funcName in pack.ParameterList.Keys)
                {
                    i = 1;
                    plist = pack.ParameterList[funcName];
                    procName = pack.Name.Name.ToString() + "." + funcName;
                    table = MakeProcedureSchema(procName);
                    foreach (ProcParameterInfo col in plist)
                    {
                        row = table.NewRow();
                        row["Ordinal"] = i++;
                        row["ColumnName"] = col.ParameterName;
                        row["DataType"] = col.DataType;
                        row["Direction"] = col.Direction;
                        table.Rows.Add(row);
                    }
                    packageDataSet.Tables.Add(table);
                }
                // add package text
                table = MakeSqlSchema(pack.Name.Name.ToString() + " " + SqlScript.GetString());
                row = table.NewRow();
                row["sql"] = pack.Text;
                table.Rows.Add(row);

                // mark the package's script table in ExtendedProperties
                table.ExtendedProperties.Add("sql", "sql");
                packageDataSet.Tables.Add(table);

                // A name already present is skipped, so the first DataSet built for it is kept.
                // Reversing before adding puts the script table first and the functions in reverse
                // order.
                if (!packSet.ContainsKey(packName))
                {
                    //倒序 文档的顺序就会反过来
                    packageDataSet = ReverseSequense(packageDataSet);
                    packSet.Add(packName, packageDataSet);
                }
            }
            return packSet;
        }
        #endregion
        #region make the schema
        /// <summary>
        /// 创建列
        /// </summary>
        /// <param name="table"></param>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <param name="caption"></param>
        /// <returns></returns>
        private DataColumn CreateColumn(DataTable table, Type type, string name, string caption)
        {
            // ColumnName is the key used for row access and by GetColumnWidth. Caption is the
            // localized header text that CreateMyTable writes. The column is both added to the
            // table and returned.
            DataColumn column = new DataColumn();
            column.DataType = type;
            column.ColumnName = name;
            column.Caption = caption;
            table.Columns.Add(column);
            return column;
        }
        /// <summary>
        /// 创建表的列结构的表
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        private DataTable MakeTableSchema(string title)
        {
            // Ordinal is always the first column. The others are added in a fixed order, only when
            // their key is in schemaList, and that order becomes the column order in the document.
            DataTable table = new DataTable(title);
            CreateColumn(table, typeof(int), "Ordinal", ColumnDescription_Ordinal.GetString());
            if (schemaList.Contains("ColumnName"))
            {
                CreateColumn(table, typeof(string), "ColumnName", TableSchemaColumnName.GetString());
            }
            if (schemaList.Contains("Description"))
            {
                CreateColumn(table, typeof(string), "Description", ColumnDescription_Description.GetString());
            }
            if (schemaList.Contains("DataType"))
            {
                CreateColumn(table, typeof(string), "DataType", ColumnDescription_DataType.GetString());
            }
            if (schemaList.Contains("AllowNull"))
            {
                CreateColumn(table, typeof(string), "AllowNull", ColumnDescription_AllowNull.GetString());
            }
            if (schemaList.Contains("DefaultValue"))
            {
                CreateColumn(table, typeof(string), "DefaultValue", ColumnDescription_DefaultValue.GetString());
            }
            if (schemaList.Contains("Constrains"))
            {
                CreateColumn(table, typeof(string), "Constrains", TableSchemaConstraintType.GetString());
            }
            return table;
        }
        /// <summary>
        /// 创建视图的列结构的表
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        private DataTable MakeViewSchema(string title)
        {
            // Views always get all six columns, independent of schemaList.
            DataTable table = new DataTable(title);
            CreateColumn(table, typeof(int), "Ordinal", ColumnDescription_Ordinal.GetString());
            CreateColumn(table, typeof(string), "ColumnName", TableSchemaColumnName.GetString());
            CreateColumn(table, typeof(string), "Description", ColumnDescription_Description.GetString());
            CreateColumn(table, typeof(string), "DataType", ColumnDescription_DataType.GetString());
            CreateColumn(table, typeof(string), "AllowNull", ColumnDescription_AllowNull.GetString());
            CreateColumn(table, typeof(string), "DefaultValue", ColumnDescription_DefaultValue.GetString());
            return table;
        }
        /// <summary>
        /// 创建SQL脚本的列结构的表
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        private DataTable MakeSqlSchema(string title)
        {
            DataTable table = new DataTable(title);
            // The column must be named sql: the Create methods write the script under that name,
            // and CreateMyTable gives it a 660-wide wrapping cell.
            CreateColumn(table, typeof(string), "sql",SqlScript.GetString());
            return table;
        }
        /// <summary>
        /// 创建存储过程的列结构的表
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private DataTable MakeProcedureSchema(string tableName)
        {
            DataTable table = new DataTable(tableName);
            // Parameter tables have four columns; Direction is the only one not shared with table
            // schemas.
            CreateColumn(table, typeof(int), "Ordinal", ColumnDescription_Ordinal.GetString());
            CreateColumn(table, typeof(string), "ColumnName", TableSchemaColumnName.GetString());
            CreateColumn(table, typeof(string), "DataType", ColumnDescription_DataType.GetString());
            CreateColumn(table, typeof(string), "Direction", ProcedureParameterDirection.GetString());
            return table;
        }
        #endregion
    }
}
