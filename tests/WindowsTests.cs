/*
 * Drives the progress window from a worker thread and modelessly, and fills a schema tree from an
 * in-memory database instance. Private controls are read by field name through Find, and UI reads
 * and clicks are sent to the window's thread through Invoke. The tree test builds its instance
 * with Instance, then runs one fill for mysql, one for oracle and one that fails.
 */
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.Windows.Commands;
using MELNEMEX.Windows.Forms;
using Xunit;

namespace Tests
{
    public class WindowsTests
    {
        /// <summary>
        /// Reads a private field by name; a renamed field gives null from GetField and a
        /// NullReferenceException here.
        /// </summary>
        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void WorkerDrivesProgressWindowWarningKeepsItOpenAndCancelStopsTheJob()
        {
            var window = new ProgressWindow();
            int closedHeight = window.Height;
            string title = null, step = null;
            int messages = 0, images = 0, openHeight = 0;
            bool started = false, stepped = false, afterCancel = true, stillShown = false;
            // Results are kept in locals and asserted only after Join, so a failed assert never
            // runs on the worker thread.
            var worker = new Thread(() =>
            {
                int position = 0;
                started = ProgressBarHelper.StartProgress(window, "start", 4, ref position);
                window.SetText("Generating", "start");
                stepped = ProgressBarHelper.IncrProgress(window, "step 1", ref position);
                window.AddMessage(ProgressMessageTypes.Warning, "careful");
                // With a warning added, End leaves the window open; stillShown records this.
                window.End();
                // The window's controls belong to the test thread, which runs the dialog's message
                // loop, so they are read and clicked there.
                window.Invoke(new MethodInvoker(() =>
                {
                    title = window.Text;
                    step = Find<Label>(window, "txtMessage2").Text;
                    messages = Find<ListView>(window, "listView").Items.Count;
                    images = Find<ListView>(window, "listView").SmallImageList.Images.Count;
                    openHeight = window.Height;
                    stillShown = window.Visible;
                    // The cancel click is what lets ShowDialog return; without it the test thread
                    // never reaches Join.
                    Find<Button>(window, "cancelButton").PerformClick();
                }));
                // afterCancel starts true, so only this call can make it false, which is how the
                // cancel is seen to stop the job.
                afterCancel = ProgressBarHelper.IncrProgress(window, "step 2", ref position);
            });
            // Starting the worker from Load means the window exists and its message loop is
            // running before the worker calls Invoke.
            window.Load += (s, e) => worker.Start();
            window.ShowDialog();
            worker.Join();

            Assert.True(started && stepped);
            // One IncrProgress out of the 4 steps given to StartProgress is 1/4, which the title
            // shows as 25%.
            Assert.Equal("Generating - 已完成 25%", title);
            Assert.Equal("step 1", step);
            Assert.Equal(2, messages);
            Assert.Equal(4, images);
            Assert.True(stillShown);
            // The window is taller once messages were added than when it was created.
            Assert.True(openHeight > closedHeight);
            Assert.False(afterCancel);
        }

        [Fact]
        public void AModelessWindowShowsThePartOfItsRangeDoneAndAutoClosesAfterAWarning()
        {
            var window = new ProgressWindow();
            window.Show();
            window.Begin(ProgressAutoCloseTypes.AutoClose, 0, 0);
            window.SetRange(2, 6);
            window.StepTo(3);
            // The percentage is taken within the range: StepTo(3) in SetRange(2, 6) is (3 - 2) /
            // (6 - 2) = 25%.
            Assert.EndsWith("已完成 25%", window.Text);
            window.AddMessage(ProgressMessageTypes.Warning, "careful");
            window.End();
            // With AutoClose, End disposes the window even after a warning, unlike the first test.
            Assert.True(window.IsDisposed);
        }

        /// <summary>
        /// Builds an instance holding two databases. "shop" is added after "other", which is why
        /// the test expects it as the second root node.
        /// </summary>
        static DbInstanceInfo Instance(string kind)
        {
            var db = new DatabaseInfo { Name = new NameInfo("shop") };
            db.TableList["Customer"] = new TableInfo { Name = new NameInfo("Customer") };
            db.ViewList["CustomerView"] = new ViewInfo { Name = new NameInfo("CustomerView") };
            db.ProcedureList["GetCustomer"] = new ProcedureInfo { Name = new NameInfo("GetCustomer") };
            db.PackageList["Billing"] = new PackageInfo { Name = new NameInfo("Billing") };
            var instance = new DbInstanceInfo { AssemblyTypeShortName = kind };
            instance.DatabaseList["other"] = new DatabaseInfo { Name = new NameInfo("other") };
            instance.DatabaseList["shop"] = db;
            return instance;
        }

        [Fact]
        public void FillTablesCommandListsTheSchemaAndPackagesOnlyForOracle()
        {
            var tree = new TreeView();
            new FillTablesCommand(null, Instance("mysql"), tree, "shop").Execute();

            // Each database gets one root node.
            Assert.Equal(2, tree.Nodes.Count);
            TreeNode shop = tree.Nodes[1];
            Assert.Same(shop, tree.SelectedNode);
            // For mysql, shop holds three groups, in the order Tables, Views, Procedures.
            Assert.Equal(new[] { "Tables", "Views", "Procedures" }, new[] { shop.Nodes[0].Text, shop.Nodes[1].Text, shop.Nodes[2].Text });
            Assert.Equal(3, shop.Nodes.Count);
            Assert.Equal("Customer", shop.Nodes[0].Nodes[0].Text);
            Assert.Equal(Constants.Table_Tag, shop.Nodes[0].Nodes[0].Tag);
            Assert.Equal("CustomerView", shop.Nodes[1].Nodes[0].Text);
            Assert.Equal("GetCustomer", shop.Nodes[2].Nodes[0].Text);

            // A database name that matches none leaves no node selected. For oracle, a fourth
            // group lists the packages.
            new FillTablesCommand(null, Instance("oracle"), tree, "none").Execute();
            Assert.Equal("Billing", tree.Nodes[1].Nodes[3].Nodes[0].Text);
            Assert.Null(tree.SelectedNode);

            // A database without a name fails the fill: its error is shown (and closed here), the
            // wait cursor goes.
            DbInstanceInfo broken = Instance("mysql");
            broken.DatabaseList["shop"].Name = null;
            var closer = new System.Windows.Forms.Timer { Interval = 200 };
            // The error window blocks Execute, so this timer fires once, after 200 ms, inside that
            // window's message loop and closes every open form to let Execute return.
            closer.Tick += (s, e) => { closer.Stop(); foreach (Form open in Application.OpenForms.Cast<Form>().ToList()) open.Close(); };
            closer.Start();
            new FillTablesCommand(null, broken, tree, "shop").Execute();
            // The wait cursor is reset even though the fill failed.
            Assert.Equal(Cursors.Default, Cursor.Current);
        }
    }
}
