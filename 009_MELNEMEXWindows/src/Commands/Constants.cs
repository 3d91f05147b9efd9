namespace MELNEMEX.Windows.Commands
{
	/// <summary>
	/// Tag values for the schema tree; folder tags equal the folder captions used in
	/// FillTablesCommand. The *Type values are full names under MELNEMEX.CodeGenerator.ListData.
	/// </summary>
	public sealed class Constants
	{
        public const string Database_Tag = "database";
        public const string Table_Tag = "table";
        public const string View_Tag = "view";
        public const string Package_Tag = "package";
        public const string Procedure_Tag = "procedure";
        public const string Tables_Folder = "Tables";
        public const string Views_Folder = "Views";
        public const string Procedures_Folder = "Procedures";
        public const string Package_Folder = "Packages";
		public const string SqlServerType = "MELNEMEX.CodeGenerator.ListData.SqlServer";
		public const string OracleType = "MELNEMEX.CodeGenerator.ListData.Oracle";
		public const string MySqlType = "MELNEMEX.CodeGenerator.ListData.MySql";
		public const string AccessType = "MELNEMEX.CodeGenerator.ListData.Access";
		public const string SqliteType = "MELNEMEX.CodeGenerator.ListData.Sqlite";
    }
}
