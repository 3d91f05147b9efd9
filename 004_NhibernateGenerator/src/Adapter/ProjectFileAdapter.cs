/*
 * Writes the project file and a solution file, then copies reference files into the output tree.
 * Execute builds a one-entry project list and renders the .csproj template for each project. It
 * then switches to the solution template to write Solution.sln, and copies every file from the
 * Reference folder into a Reference folder in the output. The project template receives a FileList
 * gathered by walking the output directory, so this adapter must run after the other generators
 * for their files to be listed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

using NVelocity.Context;

namespace NhibernateGenerator.Adapter
{
    public class ProjectFileAdapter : BaseAdapter
    {
        /// <summary>
        /// Resolved against the process's current directory, not against the template or output
        /// paths.
        /// </summary>
        string referenceFilePath = Environment.CurrentDirectory + "\\NhibernateGenerator\\Reference";
        public ProjectFileAdapter(DatabaseInfo database, List<string> selectedTableNames, string templateFile)
            : base(database, selectedTableNames, templateFile)
        {
            this.FileExtension = ".csproj";
        }

        public override void Execute()
        {
            string message = string.Format("Create the project file.");
            log.Debug(message);

            PrepareClass();
            // The single Project item is put in the context as ProjectList, and as Project on each
            // loop pass.
            ArrayList projectList = PrepareProjectList();
            context.Put("ProjectList", projectList);
            foreach (Project project in projectList)
            {
                context.Put("Project", project);
                OutputFile(project);
            }

            ///----solution文件的生成
            templateFile = "NhibernateGenerator/Templates/Solution.sln.vm";
            base.InitTemplateEngine();
            context.Put("ProjectList", projectList);
            {
                string outputFilePath = AdapterUtil.GetFilePath(mainSetting.OutputDir, mainSetting.RootNameSpace);
                // The solution goes directly into the root-namespace folder, overwriting any
                // earlier one.
                string fileName = outputFilePath + "Solution.sln";

                log.Debug(string.Format("Solution file output path:{0}", fileName));

                using (StreamWriter writer = new StreamWriter(fileName, false))
                {
                    template.Merge(context, writer);
                }
                try
                {
                    if (Directory.Exists(referenceFilePath))
                    {
                        string[] files = Directory.GetFiles(referenceFilePath);
                        foreach (string f in files)
                        {
                            // Takes the last separator of either kind, so both slash styles work.
                            // The substring keeps that separator: a path ending in
                            // \Reference\a.dll gives \a.dll.
                            int firstIndex = f.LastIndexOf("\\");
                            int secondIndex = f.LastIndexOf("/");
                            int backslashIndex = (firstIndex > secondIndex ? firstIndex : secondIndex);
                            string filePath = f.Substring(backslashIndex);

                            string dir = outputFilePath + "\\Reference\\";
                            if (!Directory.Exists(dir))
                            {
                                Directory.CreateDirectory(dir);
                            }
                            string outputFile = dir + filePath;
                            // Existing copies are overwritten.
                            File.Copy(f, outputFile, true);
                        }
                    }
                }
                catch (IOException e)
                {
                    // Copy failures are printed to the console and rethrown, so Execute fails
                    // while the project and solution files already written stay in place.
                    Console.WriteLine("There is an error when copying the DLL files:" + e.Message);
                    throw;
                }
            }
        }

        private void PrepareClass()
        {
            PrepareProjectList();
        }

        private ArrayList PrepareProjectList()
        {
            Project project = new Project("Project", "Project");
            ArrayList list = new ArrayList();
            list.Add(project);
            return list;
        }

        public void OutputFile(Project project)
        {
            if (template != null)
            {
                // Project files sit directly in the root-namespace folder, named after the
                // project.
                this.DirectoryOfOutput = string.Empty;
                this.FileNameOfOutput = project.Name;

                string outputFilePath = AdapterUtil.GetFilePath(mainSetting.OutputDir, mainSetting.RootNameSpace);
                string fileName = outputFilePath + this.FileNameOfOutput + this.FileExtension;

                DirectoryInfo dir = new DirectoryInfo(outputFilePath);
                if (!dir.Exists)
                {
                    dir.Create();
                }

                // The listing is taken before the .csproj is written. Existing .csproj and .sln
                // files are left out by GetFileList.
                ArrayList fileList = GetFileList(dir, outputFilePath);
                context.Put("FileList", fileList);

                log.Debug(string.Format("Project file output path:{0}", fileName));

                using (StreamWriter writer = new StreamWriter(fileName, false))
                {
                    template.Merge(context, writer);
                }
            }
        }

        /// <summary>
        /// Recursively lists the files under dir as ProjectFile entries: a directory's own files
        /// first, then each subdirectory depth-first. Paths are made relative by removing basePath
        /// from the full name. Extensions are matched by prefix, so .csproj is tested before .cs,
        /// which would also match it. For example, Foo.hbm.xml has the extension .xml and goes to
        /// Xml.
        /// </summary>
        private ArrayList GetFileList(DirectoryInfo dir, string basePath)
        {
            ArrayList list = new ArrayList();

            //Files of the current directory
            foreach (FileInfo file in dir.GetFiles())
            {
                string itemGroup = "Code";
                if (file.Extension.IndexOf(".csproj", StringComparison.OrdinalIgnoreCase) == 0
                    || file.Extension.IndexOf(".sln", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    //Ignore it
                    continue;
                }
                else if (file.Extension.IndexOf(".cs", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    itemGroup = "Code";
                }
                else if (file.Extension.IndexOf(".config", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    itemGroup = "Config";
                }
                else if (file.Extension.IndexOf(".xml", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    itemGroup = "Xml";
                }
                else
                {
                    itemGroup = "Others";
                }
                string fileName = Path.Combine(dir.FullName, file.Name);
                fileName = fileName.Replace(basePath, string.Empty);
                log.Debug("fileName:" + fileName);
                log.Debug("basePath:" + basePath);

                list.Add(new ProjectFile(itemGroup, fileName));
            }

            // A directory without subdirectories ends the recursion.
            if (dir.GetDirectories() == null 
                || dir.GetDirectories().Length == 0)
            {
                return list;
            }

            foreach (DirectoryInfo subDir in dir.GetDirectories())
            {
                ArrayList subFileList = GetFileList(subDir, basePath);
                list.AddRange(subFileList);
            }

            return list;
        }
    }
}
