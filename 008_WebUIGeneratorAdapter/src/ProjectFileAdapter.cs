/*
 * Writes one project file (".csproj") into UI/ for the whole run, not one per table. Its template
 * gets a fresh GUID and the full list of selected table names.
 */
using System;
using System.Collections.Generic;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

namespace WebUIGenerator.Adapter
{
    /// <summary>
    /// Project file build adapter
    /// </summary>
    public class ProjectFileAdapter : AbstractAdapter
    {
        public ProjectFileAdapter(DatabaseInfo database, List<string> selectedTableNames, string templateFile) : base(database, selectedTableNames, templateFile)
        {
            base.FileExtension = ".csproj";   
        }


        public override void Execute()
        {
            string message = string.Format("Create project file.");
            log.Debug(message);

            this.DirectoryOfOutput = Constants.BaseWebPath;


            this.PrepareClass();

            this.OutputFile();
        }

        /// <summary>
        /// Prepare all class needs info.
        /// </summary>
        private void PrepareClass()
        {
            // Format "B" wraps the hyphenated GUID in braces. A new one is made on every run, so
            // regenerating changes the project's GUID.
            this.context.Put("ProjectGuid", Guid.NewGuid().ToString("B"));
            this.context.Put("SelectedTableNames", selectedTableNames);
        }
    }
}
