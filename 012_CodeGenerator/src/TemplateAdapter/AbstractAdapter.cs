using System.Collections.Generic;
using System.IO;

using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using NVelocity;
using NVelocity.App;

namespace MELNEMEX.CodeGenerator.TemplateAdapter
{
    /// <summary>
    /// Renders a generator's template (a path relative to the working directory) with the values
    /// its subclass puts into the context, to a file under the main settings' output folder or to
    /// a string.
    /// </summary>
    public abstract class AbstractAdapter : IAdapter
    {
        public static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(AbstractAdapter));

        protected DatabaseInfo database;
        protected List<string> selectedTableNames;
        protected string templateFile;
        protected VelocityContext context = new VelocityContext();
        /// <summary>Null when no template file was given.</summary>
        protected Template template;
        protected MainSetting mainSetting = new MainSetting();

        private string fileNameOfOutput;

        protected AbstractAdapter(DatabaseInfo database, List<string> selectedTableNames, string templateFile)
        {
            this.database = database;
            this.selectedTableNames = selectedTableNames;
            this.templateFile = templateFile;
            mainSetting.Load();
            context.Put("RootNameSpace", mainSetting.RootNameSpace);
            InitTemplateEngine();
        }

        /// <summary>
        /// Loads templateFile again, so an adapter can switch templates and keep its context.
        /// </summary>
        protected void InitTemplateEngine()
        {
            template = null;
            if (!string.IsNullOrEmpty(templateFile))
            {
                VelocityEngine engine = new VelocityEngine();
                engine.Init();
                template = engine.GetTemplate(templateFile);
            }
        }

        /// <summary>Folder under the output root, e.g. "DAL" or "UI/Pages/Customer".</summary>
        public string DirectoryOfOutput { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to the template's file name up to its first dot: "Templates/Helper.cs.vm" gives
        /// "Helper".
        /// </summary>
        public string FileNameOfOutput
        {
            get
            {
                if (string.IsNullOrEmpty(fileNameOfOutput) && !string.IsNullOrEmpty(templateFile))
                {
                    return Path.GetFileName(templateFile).Split('.')[0];
                }
                return fileNameOfOutput;
            }
            set { fileNameOfOutput = value; }
        }

        public string FileExtension { get; set; } = ".cs";

        public virtual void Execute()
        {
            OutputFile();
        }

        public virtual List<FileNameAndCode> ExecuteString()
        {
            FileNameAndCode code = new FileNameAndCode();
            code.FileName = FileNameOfOutput + FileExtension;
            code.Code = OutputString();
            return new List<FileNameAndCode> { code };
        }

        /// <summary>
        /// Writes OutputDir/RootNameSpace/DirectoryOfOutput/FileNameOfOutput+FileExtension,
        /// creating the folders.
        /// </summary>
        public virtual void OutputFile()
        {
            if (template == null)
            {
                return;
            }
            string folder = AdapterUtil.GetFilePath(mainSetting.OutputDir, mainSetting.RootNameSpace)
                + AdapterUtil.CheckEndBySlash(DirectoryOfOutput);
            Directory.CreateDirectory(folder);
            string fileName = folder + FileNameOfOutput + FileExtension;
            log.Debug("Output file: " + fileName);
            using (StreamWriter writer = new StreamWriter(fileName, false))
            {
                template.Merge(context, writer);
            }
        }

        public virtual string OutputString()
        {
            if (template == null)
            {
                return string.Empty;
            }
            StringWriter writer = new StringWriter();
            template.Merge(context, writer);
            return writer.ToString();
        }
    }
}
