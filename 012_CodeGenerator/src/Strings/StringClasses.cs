namespace MELNEMEX.CodeGenerator.Strings
{
    /// <summary>
    /// The generators' texts, read from Strings.resx in the thread's UI culture and formatted
    /// with the given arguments.
    /// </summary>
    public static class StringResource
    {
        private static readonly System.Resources.ResourceManager resources =
            new System.Resources.ResourceManager("MELNEMEX.CodeGenerator.Strings.Strings", typeof(StringResource).Assembly);

        public static string Format(string name, object[] args)
        {
            string text = resources.GetString(name);
            return args == null || args.Length == 0 ? text : string.Format(text, args);
        }
    }

    public static class CodeGenBeginning { public static string GetString(params object[] args) { return StringResource.Format("CodeGenBeginning", args); } }
    public static class CodeGenCommon { public static string GetString(params object[] args) { return StringResource.Format("CodeGenCommon", args); } }
    public static class CodeGenCustomeException { public static string GetString(params object[] args) { return StringResource.Format("CodeGenCustomeException", args); } }
    public static class CodeGenDaoImplement { public static string GetString(params object[] args) { return StringResource.Format("CodeGenDaoImplement", args); } }
    public static class CodeGenDaoInterface { public static string GetString(params object[] args) { return StringResource.Format("CodeGenDaoInterface", args); } }
    public static class CodeGenDocumentFill { public static string GetString(params object[] args) { return StringResource.Format("CodeGenDocumentFill", args); } }
    public static class CodeGenDocumentNew { public static string GetString(params object[] args) { return StringResource.Format("CodeGenDocumentNew", args); } }
    public static class CodeGenDocumentTable { public static string GetString(params object[] args) { return StringResource.Format("CodeGenDocumentTable", args); } }
    public static class CodeGenEntity { public static string GetString(params object[] args) { return StringResource.Format("CodeGenEntity", args); } }
    public static class CodeGenFieldList { public static string GetString(params object[] args) { return StringResource.Format("CodeGenFieldList", args); } }
    public static class CodeGenHBMFile { public static string GetString(params object[] args) { return StringResource.Format("CodeGenHBMFile", args); } }
    public static class CodeGenParameterList { public static string GetString(params object[] args) { return StringResource.Format("CodeGenParameterList", args); } }
    public static class CodeGenProjectFile { public static string GetString(params object[] args) { return StringResource.Format("CodeGenProjectFile", args); } }
    public static class CodeGenSqlTest { public static string GetString(params object[] args) { return StringResource.Format("CodeGenSqlTest", args); } }
    public static class CodeGenSqlTestScriptComments { public static string GetString(params object[] args) { return StringResource.Format("CodeGenSqlTestScriptComments", args); } }
    public static class CodeGenSqlWriteFile { public static string GetString(params object[] args) { return StringResource.Format("CodeGenSqlWriteFile", args); } }
    public static class CodeGenWebUIList { public static string GetString(params object[] args) { return StringResource.Format("CodeGenWebUIList", args); } }
    public static class CodeGenWebUIListBehind { public static string GetString(params object[] args) { return StringResource.Format("CodeGenWebUIListBehind", args); } }
    public static class CodeGenWebUIModify { public static string GetString(params object[] args) { return StringResource.Format("CodeGenWebUIModify", args); } }
    public static class CodeGenWebUIModifyBeHind { public static string GetString(params object[] args) { return StringResource.Format("CodeGenWebUIModifyBeHind", args); } }
    public static class CodeGenWebUIOthers { public static string GetString(params object[] args) { return StringResource.Format("CodeGenWebUIOthers", args); } }
    public static class ColumnDescription_AllowNull { public static string GetString(params object[] args) { return StringResource.Format("ColumnDescription_AllowNull", args); } }
    public static class ColumnDescription_AutoIncrement { public static string GetString(params object[] args) { return StringResource.Format("ColumnDescription_AutoIncrement", args); } }
    public static class ColumnDescription_DataType { public static string GetString(params object[] args) { return StringResource.Format("ColumnDescription_DataType", args); } }
    public static class ColumnDescription_DefaultValue { public static string GetString(params object[] args) { return StringResource.Format("ColumnDescription_DefaultValue", args); } }
    public static class ColumnDescription_Description { public static string GetString(params object[] args) { return StringResource.Format("ColumnDescription_Description", args); } }
    public static class ColumnDescription_Ordinal { public static string GetString(params object[] args) { return StringResource.Format("ColumnDescription_Ordinal", args); } }
    public static class ColumnDescription_PrimaryKey { public static string GetString(params object[] args) { return StringResource.Format("ColumnDescription_PrimaryKey", args); } }
    public static class ProcedureParameterDirection { public static string GetString(params object[] args) { return StringResource.Format("ProcedureParameterDirection", args); } }
    public static class ProgressBarCancelled { public static string GetString(params object[] args) { return StringResource.Format("ProgressBarCancelled", args); } }
    public static class ProgressBarClose { public static string GetString(params object[] args) { return StringResource.Format("ProgressBarClose", args); } }
    public static class ProgressBarComplete { public static string GetString(params object[] args) { return StringResource.Format("ProgressBarComplete", args); } }
    public static class ProgressBarLess { public static string GetString(params object[] args) { return StringResource.Format("ProgressBarLess", args); } }
    public static class ProgressBarMore { public static string GetString(params object[] args) { return StringResource.Format("ProgressBarMore", args); } }
    public static class SqlScript { public static string GetString(params object[] args) { return StringResource.Format("SqlScript", args); } }
    public static class TableSchemaColumnName { public static string GetString(params object[] args) { return StringResource.Format("TableSchemaColumnName", args); } }
    public static class TableSchemaConstraintType { public static string GetString(params object[] args) { return StringResource.Format("TableSchemaConstraintType", args); } }
    public static class TableSchemaForeignKey { public static string GetString(params object[] args) { return StringResource.Format("TableSchemaForeignKey", args); } }
    public static class TableSchemaSequence { public static string GetString(params object[] args) { return StringResource.Format("TableSchemaSequence", args); } }
    public static class TableSchemaSqlStatement { public static string GetString(params object[] args) { return StringResource.Format("TableSchemaSqlStatement", args); } }
    public static class TableSchemaTableName { public static string GetString(params object[] args) { return StringResource.Format("TableSchemaTableName", args); } }
}
