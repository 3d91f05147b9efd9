using System.Collections.Generic;

using MELNEMEX.CodeGenerator.DatabaseModel.Schema;

namespace MELNEMEX.CodeGenerator.TemplateAdapter
{
    public interface IAdapter
    {
        /// <summary>Writes the generated files.</summary>
        void Execute();

        /// <summary>Returns the generated files without writing them.</summary>
        List<FileNameAndCode> ExecuteString();
    }

    /// <summary>
    /// An entity class per selected table that is not a link table, named alias + "Info"; the
    /// subclass puts the properties.
    /// </summary>
    public abstract class BaseEntityAdapter : AbstractAdapter
    {
        protected const string SUFFIX_OF_PO_CLASS = "Info";

        protected BaseEntityAdapter(DatabaseInfo database, List<string> selectedTableNames, string templateFile)
            : base(database, selectedTableNames, templateFile)
        {
        }

        protected abstract void PrepareFieldAndProperty(TableInfo tableInfo);

        private IEnumerable<TableInfo> Tables()
        {
            foreach (TableInfo tableInfo in database.TableList.Values)
            {
                if (!tableInfo.IsMiddleTable && selectedTableNames.Contains(tableInfo.Name.Name))
                {
                    context.Put("TableInfo", tableInfo);
                    context.Put("TableName", tableInfo.Name.Name);
                    context.Put("ClassName", tableInfo.Name.Alias.ToCapit() + SUFFIX_OF_PO_CLASS);
                    context.Put("Description", tableInfo.Description);
                    PrepareFieldAndProperty(tableInfo);
                    FileNameOfOutput = tableInfo.Name.Alias.ToCapit() + SUFFIX_OF_PO_CLASS;
                    yield return tableInfo;
                }
            }
        }

        public override void Execute()
        {
            foreach (TableInfo tableInfo in Tables())
            {
                OutputFile();
            }
        }

        public override List<FileNameAndCode> ExecuteString()
        {
            List<FileNameAndCode> list = new List<FileNameAndCode>();
            foreach (TableInfo tableInfo in Tables())
            {
                FileNameAndCode code = new FileNameAndCode();
                code.FileName = FileNameOfOutput + FileExtension;
                code.Code = OutputString();
                code.TableName = tableInfo.Name.Name;
                list.Add(code);
            }
            return list;
        }
    }

    /// <summary>A fixed helper file: no schema, no tables; the caller sets DirectoryOfOutput.</summary>
    public class BaseHelperClassAdapter : AbstractAdapter
    {
        public BaseHelperClassAdapter(string templateFile)
            : base(null, null, templateFile)
        {
        }
    }

    public class FileNameAndCode
    {
        public string FileName { get; set; }

        public string Code { get; set; }

        public string TableName { get; set; }
    }

    public class EntityProperty
    {
        public string NetType { get; set; }

        public string FieldName { get; set; }

        public string PropertyName { get; set; }

        public string Description { get; set; }

        /// <summary>A C# literal, or empty for none.</summary>
        public string DefaultValue { get; set; }
    }

    /// <summary>A mapping's id: property name, column, .NET type and generator.</summary>
    public class NormalId
    {
        public string Name { get; set; }

        public string Column { get; set; }

        public string Type { get; set; }

        public string IdType { get; set; }
    }

    public class Property
    {
        public string Name { get; set; }

        public string Column { get; set; }

        public string Type { get; set; }
    }

    public class Many2Many
    {
        public string Name { get; set; }

        /// <summary>"Namespace.Class,Assembly".</summary>
        public string Class { get; set; }

        /// <summary>The link table's column that refers to this table.</summary>
        public string KeyColumn { get; set; }

        /// <summary>The link table's column that refers to the other table.</summary>
        public string Column { get; set; }

        public string Table { get; set; }
    }

    public class Many2One
    {
        public string Name { get; set; }

        public string Column { get; set; }
    }

    public class Project
    {
        public Project(string name, string assemblyName)
        {
            Name = name;
            AssemblyName = assemblyName;
        }

        public string Name { get; set; }

        public string AssemblyName { get; set; }

        public string Guid { get; set; } = System.Guid.NewGuid().ToString("B").ToUpperInvariant();
    }

    /// <summary>A file of a generated project and the item group it goes in (Code, Config, Xml, Others).</summary>
    public class ProjectFile
    {
        public ProjectFile(string itemGroup, string fileName)
        {
            ItemGroup = itemGroup;
            FileName = fileName;
        }

        public string ItemGroup { get; set; }

        public string FileName { get; set; }
    }

    /// <summary>A string for templates, with the casing helpers the generators use.</summary>
    public class CString
    {
        private readonly string value;

        public CString(string value)
        {
            this.value = value;
        }

        public string ToCapit()
        {
            return value.ToCapit();
        }

        public string ToCamel()
        {
            return value.ToCamel();
        }

        public override string ToString()
        {
            return value;
        }
    }
}
