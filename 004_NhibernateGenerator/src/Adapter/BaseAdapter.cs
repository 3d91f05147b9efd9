/*
 * Shared base for the generator's adapters: each constructor loads project settings and puts their
 * ProjectNameList into the template context as ProjectName, so every template can read it.
 */
using System.Collections.Generic;

using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

using NVelocity.Context;

namespace NhibernateGenerator.Adapter
{
    public class BaseAdapter : AbstractAdapter
    {
        protected ProjectData setting = new ProjectData();
        public BaseAdapter(DatabaseInfo database, List<string> selectedTableNames, string templateFile)
           : base(database, selectedTableNames, templateFile)
        {
            setting.Load();
            context.Put("ProjectName", setting.ProjectNameList);
        }

        /// <summary>
        /// Used for templates that need no schema; the database and the table selection are passed
        /// on as null.
        /// </summary>
        public BaseAdapter(string templateFile)
            : this(null, null, templateFile)
        {

        }
    }
}
