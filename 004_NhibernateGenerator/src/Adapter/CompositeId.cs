/*
 * Holds a single name in a serializable class with a plain read/write property.
 */
using System;
using MELNEMEX.CodeGenerator.TemplateAdapter;

namespace NhibernateGenerator.Adapter
{
    [Serializable]
    public class CompositeId
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
