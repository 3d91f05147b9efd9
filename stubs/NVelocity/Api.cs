// Stand-in for NVelocity, the template engine (no registry serves it): a small engine of its
// own for the part of the Velocity language the project's templates use: $name, ${name},
// $!name, property and method access, #foreach with $velocityCount, #if/#elseif/#else/#end,
// #set, ## and #* *# comments. A line holding only a directive or comment leaves no output.
using System.Collections.Generic;
using System.IO;
using System.Text;
using NVelocity.Context;

namespace NVelocity.Context
{
    public interface IContext
    {
        object Put(string key, object value);

        object Get(string key);

        bool ContainsKey(object key);
    }
}

namespace NVelocity
{
    public class VelocityContext : IContext
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object Put(string key, object value)
        {
            values[key] = value;
            return value;
        }

        public object Get(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public bool ContainsKey(object key)
        {
            return values.ContainsKey((string)key);
        }
    }

    /// <summary>A parsed template.</summary>
    public class Template
    {
        private readonly List<Runtime.Node> nodes;

        internal Template(string source)
        {
            nodes = new Runtime.Parser(source).Parse();
        }

        public void Merge(IContext context, TextWriter writer)
        {
            Runtime.Node.RenderAll(nodes, context, writer);
        }
    }
}

namespace NVelocity.App
{
    public class VelocityEngine
    {
        public void Init()
        {
        }

        /// <summary>Reads and parses a UTF-8 template file; the path is taken as given.</summary>
        public Template GetTemplate(string name)
        {
            return new Template(File.ReadAllText(name, Encoding.UTF8));
        }
    }
}
