using System.Collections.Generic;

namespace MELNEMEX.CodeGenerator.DatabaseModel.Schema
{
    /// <summary>
    /// A server and the databases the account sees; DatabaseType names the reader that filled it.
    /// </summary>
    public class DbInstanceInfo
    {
        public IDictionary<string, DatabaseInfo> DatabaseList { get; } = new Dictionary<string, DatabaseInfo>();

        /// <summary>"mysql", "oracle", ...</summary>
        public string AssemblyTypeShortName { get; set; }

        public string DatabaseType { get; set; }
    }

    public class DatabaseInfo
    {
        public NameInfo Name { get; set; }

        public IDictionary<string, TableInfo> TableList { get; } = new Dictionary<string, TableInfo>();

        public IDictionary<string, ViewInfo> ViewList { get; } = new Dictionary<string, ViewInfo>();

        public IDictionary<string, ProcedureInfo> ProcedureList { get; } = new Dictionary<string, ProcedureInfo>();

        public IDictionary<string, PackageInfo> PackageList { get; } = new Dictionary<string, PackageInfo>();
    }

    public class TableInfo
    {
        public NameInfo Name { get; set; }

        public string Description { get; set; } = string.Empty;

        /// <summary>Columns in table order, keyed by column name.</summary>
        public IDictionary<string, ColumnInfo> ColumnList { get; } = new Dictionary<string, ColumnInfo>();

        /// <summary>The primary-key column's name; an empty name when the table has no key.</summary>
        public NameInfo PrimayKey { get; set; } = new NameInfo(string.Empty);

        /// <summary>A link table: two columns, both foreign keys.</summary>
        public bool IsMiddleTable { get; set; }

        public DatabaseInfo ParentDatabase { get; set; }
    }

    public class ColumnInfo
    {
        public NameInfo Name { get; set; }

        public string Description { get; set; } = string.Empty;

        /// <summary>Position in the table, from 0.</summary>
        public int Ordinal { get; set; }

        /// <summary>The database type as the callers compare it: Int, VarChar, DateTime, Text, Decimal ...</summary>
        public string DataType { get; set; }

        public long MaxLength { get; set; }

        public bool AllowDBNull { get; set; }

        public string DefaultValue { get; set; }

        public bool IsPrimaryKey { get; set; }

        public bool IsForeignKey { get; set; }

        public bool AutoIncrement { get; set; }

        public bool IsKey
        {
            get { return IsPrimaryKey || IsForeignKey; }
        }

        public NameInfo NetType { get; set; }

        /// <summary>The key this foreign-key column refers to.</summary>
        public KeyInfo FKReference { get; set; }

        /// <summary>The foreign-key columns of other tables that refer to this key.</summary>
        public IList<KeyInfo> PKBeReferences { get; } = new List<KeyInfo>();

        public TableInfo ParentTable { get; set; }
    }

    /// <summary>One end of a foreign key: a table and its column.</summary>
    public class KeyInfo
    {
        public KeyInfo(NameInfo tableName, NameInfo columnName)
        {
            TableName = tableName;
            ColumnName = columnName;
        }

        public NameInfo TableName { get; set; }

        public NameInfo ColumnName { get; set; }
    }

    public class ViewInfo
    {
        public NameInfo Name { get; set; }

        public IDictionary<string, ColumnInfo> ColumnList { get; } = new Dictionary<string, ColumnInfo>();

        /// <summary>The view's definition.</summary>
        public string Text { get; set; }
    }

    public class ProcedureInfo
    {
        public NameInfo Name { get; set; }

        public IDictionary<string, ProcParameterInfo> ParameterList { get; } = new Dictionary<string, ProcParameterInfo>();

        /// <summary>The procedure's body.</summary>
        public string Text { get; set; }
    }

    public class PackageInfo
    {
        public NameInfo Name { get; set; }

        /// <summary>Each function of the package with its parameters.</summary>
        public IDictionary<string, List<ProcParameterInfo>> ParameterList { get; } = new Dictionary<string, List<ProcParameterInfo>>();

        public string Text { get; set; }
    }

    public class ProcParameterInfo
    {
        public string ParameterName { get; set; }

        public string DataType { get; set; }

        /// <summary>IN, OUT or INOUT.</summary>
        public string Direction { get; set; }
    }
}
