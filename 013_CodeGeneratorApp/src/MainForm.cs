/*
 * A Windows Forms window that reads a MySQL server's schema into a checkable tree and runs one of
 * a table of named generator jobs for the tables checked in it. Connect fills instance and the
 * tree. Generate collects the checked tables, looks up the job selected in the list and runs it on
 * a worker thread behind a modal progress window. A job returns either a list of files, which is
 * shown as text in the output box, or null after it has written its files under the output folder
 * from MainSetting.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using DatabaseDocument;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.ListData;
using MELNEMEX.CodeGenerator.TemplateAdapter;
using MELNEMEX.Windows.Commands;
using MELNEMEX.Windows.Forms;
using NhibernateGenerator;
using TestSqlScript;
using WebUIGenerator;
using WinformUIProject;

namespace CodeGenerator
{
    /// <summary>
    /// The code generator's window: connect to a server, check tables in the schema tree, pick a
    /// generator and run it for the checked tables of their database.
    /// </summary>
    public class MainForm : Form
    {
        private readonly TextBox connection = new TextBox { Dock = DockStyle.Fill };
        private readonly TreeView tree = new TreeView { Dock = DockStyle.Left, Width = 260, CheckBoxes = true };
        private readonly ListBox generators = new ListBox { Dock = DockStyle.Fill };
        private readonly TextBox output = new TextBox { Dock = DockStyle.Bottom, Height = 260, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };
        /// <summary>
        /// Keyed by the text shown in the generators list. Each job takes the database, the checked
        /// table names and the progress window, and returns the files to show, or null when it
        /// wrote them to disk instead.
        /// </summary>
        private readonly Dictionary<string, Func<DatabaseInfo, List<string>, IProgressCallback, List<FileNameAndCode>>> jobs;
        private DbInstanceInfo instance;

        public MainForm()
        {
            Text = "Code Generator";
            Width = 900;
            Height = 700;
            // A missing setting gives null, which leaves the box empty.
            connection.Text = ConfigurationManager.AppSettings["ConnectionString"];
            Button connect = new Button { Text = "Connect", Dock = DockStyle.Right };
            connect.Click += (s, e) => Connect();
            Button generate = new Button { Text = "Generate", Dock = DockStyle.Bottom };
            generate.Click += (s, e) => Generate();
            Panel top = new Panel { Dock = DockStyle.Top, Height = 26 };
            // Docking goes from the last control in a collection to the first, so connect takes
            // the right edge before the text box fills the rest.
            top.Controls.AddRange(new Control[] { connection, connect });
            Panel right = new Panel { Dock = DockStyle.Fill };
            right.Controls.AddRange(new Control[] { generators, generate });
            // By the same order, top and output take their edges first, then tree takes the left,
            // and the Fill panel, added first, gets what remains.
            Controls.AddRange(new Control[] { right, tree, output, top });

            // Computed once here, so the document job keeps this folder even if MainSetting.xml
            // changes while the window is open.
            string document = Output("Document");
            jobs = new Dictionary<string, Func<DatabaseInfo, List<string>, IProgressCallback, List<FileNameAndCode>>>
            {
                { "Database document", (db, t, p) => { new TableManager(new TableBarInfo(Tables(db, t), p, db.ViewList, db.ProcedureList, db.PackageList), new List<string> { "ColumnName", "Description", "DataType", "AllowNull", "DefaultValue", "Constrains" }).CreateDatabaseDocument(document, false); return null; } },
                { "NHibernate files", (db, t, p) => { NhibernateManager.Execute(db, t, p); return null; } },
                { "NHibernate preview", NhibernateManager.ExecuteString },
                { "Test data script", (db, t, p) => { SqlManager.Execute(db, p); return null; } },
                { "Test data preview", (db, t, p) => SqlManager.ExecuteString(db, p) },
                { "Create table scripts", (db, t, p) => DatabaseSqlManager.GetCreateTableSql(db, t, "MySql") },
                { "Select scripts", (db, t, p) => DatabaseSqlManager.GetCommonSql(db, t, "MySql", "select") },
                { "Insert scripts", (db, t, p) => DatabaseSqlManager.GetCommonSql(db, t, "MySql", "insert") },
                { "Update scripts", (db, t, p) => DatabaseSqlManager.GetCommonSql(db, t, "MySql", "update") },
                { "Delete scripts", (db, t, p) => DatabaseSqlManager.GetCommonSql(db, t, "MySql", "delete") },
                { "Stored procedures", (db, t, p) => { StoreProcedureManager.Execute(db, t, p); return null; } },
                { "Stored procedures preview", StoreProcedureManager.ExecuteString },
                { "Web UI", (db, t, p) => { WebUIManager.Execute(db, t, p); return null; } },
            };
            foreach (string theme in new[] { "normal", "devexpress", "dotnetbar" })
            {
                // Each pass of foreach has its own theme variable, so each job keeps the theme it
                // was added with.
                jobs.Add("WinForms UI (" + theme + ")", (db, t, p) =>
                {
                    List<ColumnInfo> all = Tables(db, t).SelectMany(table => table.ColumnList.Values).ToList();
                    List<string> columns = all.Select(column => column.Name.Name).Distinct().ToList();
                    // Required: the columns that are NOT NULL and not auto-increment. The lists go by name
                    // for all tables, so a name that is nullable or auto-increment in any of them is left out.
                    List<string> required = columns.Except(all.Where(column => column.AllowDBNull || column.AutoIncrement).Select(column => column.Name.Name)).ToList();
                    return WinformUIManager.ExecuteString(db, t, theme, "winform", columns, columns, "entity", columns, required, null, p);
                });
            }
            // The list items are exactly the job keys, in the order they were added, so the lookup
            // in Generate always finds the selected text.
            generators.Items.AddRange(jobs.Keys.ToArray());
            generators.SelectedIndex = 0;
        }

        private static string Output(string folder)
        {
            MainSetting setting = new MainSetting();
            setting.Load();
            // GetFilePath also creates the root folder. For example, an OutputDir of
            // "C:\gen\Output" and a RootNameSpace of "Shop" give "C:\gen\Output/Shop/" plus
            // folder.
            return AdapterUtil.GetFilePath(setting.OutputDir, setting.RootNameSpace) + folder;
        }

        private static List<TableInfo> Tables(DatabaseInfo database, List<string> names)
        {
            // Every name must be a key of TableList, or the indexer throws.
            return names.Select(name => database.TableList[name]).ToList();
        }

        private void Connect()
        {
            try
            {
                instance = new DbInstanceInfo();
                new MySql(connection.Text).Fill(instance);
                new FillTablesCommand(this, instance, tree, string.Empty).Execute();
            }
            catch (Exception e)
            {
                new ShowErrorMessageCommand(this, e, false).Execute();
            }
        }

        private void Generate()
        {
            // The tree has databases at the top, folders under them and tables under the folders.
            // Only folders whose Tag equals Constants.Tables_Folder are searched, so items checked
            // in other folders are ignored.
            TreeNode[] checkedTables = tree.Nodes.Cast<TreeNode>().SelectMany(db => db.Nodes.Cast<TreeNode>())
                .Where(folder => (string)folder.Tag == Constants.Tables_Folder)
                .SelectMany(folder => folder.Nodes.Cast<TreeNode>()).Where(node => node.Checked).ToArray();
            if (checkedTables.Length == 0)
            {
                // Before any Connect the tree is empty, so the method returns here and instance is
                // not read while it is null.
                return;
            }
            // The database comes from the first checked table's grandparent node. Tables checked
            // under any other database are left out of this run.
            DatabaseInfo database = instance.DatabaseList[checkedTables[0].Parent.Parent.Text];
            List<string> tables = checkedTables.Where(node => node.Parent.Parent.Text == database.Name.Name).Select(node => node.Text).ToList();
            var job = jobs[(string)generators.SelectedItem];

            ProgressWindow progress = new ProgressWindow();
            List<FileNameAndCode> result = null;
            Exception error = null;
            Thread worker = new Thread(() =>
            {
                try
                {
                    result = job(database, tables, progress);
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    progress.End();
                }
            });
            // Starting the worker on Load means the dialog exists before the worker's finally
            // block calls End.
            progress.Load += (s, e) => worker.Start();
            progress.ShowDialog(this);
            // ShowDialog blocks until the window closes. Join then waits for the worker, so result
            // and error are set before they are read.
            worker.Join();

            if (error != null)
            {
                new ShowErrorMessageCommand(this, error, false).Execute();
            }
            else if (result != null)
            {
                output.Text = string.Join(Environment.NewLine, result.Select(file => "==== " + file.FileName + Environment.NewLine + file.Code));
            }
            else
            {
                output.Text = "Written under " + Output(string.Empty);
            }
        }

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
