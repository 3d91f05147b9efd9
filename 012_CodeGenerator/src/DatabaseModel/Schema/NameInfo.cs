namespace MELNEMEX.CodeGenerator.DatabaseModel.Schema
{
    /// <summary>
    /// A database name and the alias generated code uses for it; NetType uses it for a .NET type
    /// ("System.Int32" and "int"). ToString gives the name, which keys the schema's lists.
    /// </summary>
    public class NameInfo
    {
        public NameInfo(string name, string alias)
        {
            Name = name;
            Alias = alias;
        }

        public NameInfo(string name) : this(name, name)
        {
        }

        public string Name { get; set; }

        public string Alias { get; set; }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            return obj is NameInfo other && other.Name == Name;
        }

        public override int GetHashCode()
        {
            return (Name ?? string.Empty).GetHashCode();
        }
    }
}
