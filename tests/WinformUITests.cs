/*
 * Generates WinForms search and edit forms for Customer and CustomerOrder, compiles them with
 * CodeDom and checks the generated code by its text. One test loads the Customer table from the
 * live sample database into a compiled search form and adds a row through its edit form. Private
 * handlers and controls are reached by name through Call and Child. Vendor themes are compared
 * with the normal theme.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MELNEMEX.CodeGenerator.TemplateAdapter;
using MySqlConnector;
using WinformUIProject;
using Xunit;

namespace Tests
{
    public class WinformUITests
    {
        static readonly List<string> Tables = new List<string> { "Customer", "CustomerOrder" };

        /// <summary>
        /// Passes, in order, the theme and "winform", the search fields, the grid columns,
        /// "entity", the edit fields, the required fields, the duplicate-check field and an
        /// optional progress callback.
        /// </summary>
        static List<FileNameAndCode> Generate(string theme, string duplicate, MELNEMEX.Windows.Forms.IProgressCallback progress = null)
        {
            return WinformUIManager.ExecuteString(Sample.Shop, Tables, theme, "winform",
                new List<string> { "Name", "Email", "OrderDate" }, new List<string> { "ID", "Name", "Amount" }, "entity",
                new List<string> { "Name", "Email", "Credit", "Amount" }, new List<string> { "Name" }, duplicate, progress);
        }

        [Fact]
        public void NormalThemeGivesFourFilesPerTableThatCompile()
        {
            var progress = new StepRecorder();
            List<FileNameAndCode> files = Generate("unknown", "Email", progress);
            // The generator's steps must fill the whole range it declared.
            Assert.Equal(progress.Maximum, progress.Position);

            // Files come grouped by kind (search form, search designer, edit form, edit designer),
            // each group in Tables' order. So index 0, 2 and 4 are Customer's search form, search
            // designer and edit form.
            Assert.Equal(new[] { "FrmCustomer.cs", "FrmCustomerOrder.cs", "FrmCustomer.Designer.cs", "FrmCustomerOrder.Designer.cs",
                "FrmEditCustomer.cs", "FrmEditCustomerOrder.cs", "FrmEditCustomer.Designer.cs", "FrmEditCustomerOrder.Designer.cs" },
                files.Select(f => f.FileName).ToArray());
            string search = files[0].Code, searchDesigner = files[2].Code, edit = files[4].Code;
            Assert.Contains("Matches(item, \"Name\", txtName.Text.Trim())", search);
            Assert.Contains("Matches(item, \"Email\", txtEmail.Text.Trim())", search);
            Assert.DoesNotContain("txtOrderDate", search);
            // Only ID and Name of the grid columns are expected as the search form's column list,
            // without Amount.
            Assert.Contains("\"ID,Name\"", search);
            Assert.Contains("this.colName.DataPropertyName = \"Name\";", searchDesigner);
            Assert.Contains("System.Windows.Forms.TextBox txtName;", searchDesigner);
            Assert.Contains("if (txtName.Text.Trim().Length == 0)", edit);
            Assert.DoesNotContain("if (txtEmail.Text.Trim().Length == 0)", edit);
            // Email, named as the duplicate-check field, is compared to existing values rather
            // than tested for emptiness.
            Assert.Contains("== txtEmail.Text.Trim()", edit);
            // Passing null as the duplicate field leaves the edit form with no duplicate message.
            Assert.DoesNotContain("is already used", Generate("normal", null)[4].Code);

            Compile(files);
        }

        /// <summary>
        /// Compiles all files as one assembly so each form's code and designer parts join into a
        /// single class; any error fails the test with every error message listed.
        /// </summary>
        static Assembly Compile(List<FileNameAndCode> files)
        {
            var parameters = new CompilerParameters(new[] { "System.dll", "System.Xml.dll", "System.Data.dll", "System.Drawing.dll", "System.Windows.Forms.dll" });
            CompilerResults result = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(parameters, files.Select(f => f.Code).ToArray());
            Assert.False(result.Errors.HasErrors, string.Join("\n", result.Errors.Cast<CompilerError>().Select(e => e.ToString())));
            return result.CompiledAssembly;
        }

        static void Call(Form form, string handler)
        {
            // Handlers are found by name among non-public instance methods and get a null sender
            // and EventArgs.Empty.
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        static Control Child(Form form, string name)
        {
            return (Control)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void SearchFormShowsDataTableRowsAndAddAddsARow()
        {
            // Builds only Customer in datatable mode, with no duplicate check and no progress
            // callback.
            Assembly forms = Compile(WinformUIManager.ExecuteString(Sample.Shop, new List<string> { "Customer" }, "normal", "winform",
                new List<string> { "Name" }, new List<string> { "ID", "Name" }, "datatable", new List<string> { "Name", "JoinDate" }, new List<string> { "Name" }, null, null));
            var table = new DataTable();
            new MySqlDataAdapter("SELECT * FROM Customer ORDER BY ID", Sample.ConnectionString).Fill(table);
            var search = (Form)Activator.CreateInstance(forms.GetTypes().Single(t => t.Name == "FrmCustomer"));
            // The form gets the table's live row collection, so a row it adds also shows up in
            // table.Rows.
            search.GetType().GetProperty("Items").SetValue(search, table.Rows);
            search.Show();
            var grid = (DataGridView)Child(search, "gridResult");
            // Cell 1 is Name, the second grid column. The grid's empty new-row line is skipped.
            Func<string[]> names = () => grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => Convert.ToString(r.Cells[1].Value)).ToArray();
            Call(search, "btnSearch_Click");
            Assert.Equal(table.Rows.Cast<DataRow>().Select(r => (string)r["Name"]), names());

            EventHandler fill = null;
            // The add handler does not return until the edit form is done, so the fields are
            // filled from Application.Idle, which keeps firing inside that form's message loop.
            // The handler waits for a visible edit form, then unsubscribes so it saves once.
            fill = (s, e) =>
            {
                Form edit = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "FrmEditCustomer" && f.Visible);
                if (edit == null) return;
                Application.Idle -= fill;
                Child(edit, "txtName").Text = "Zoe New";
                Child(edit, "txtJoinDate").Text = "2025-01-02";
                Call(edit, "btnSave_Click");
            };
            Application.Idle += fill;
            Call(search, "btnAdd_Click");
            // The new row is expected last both in the table and in the grid.
            Assert.Equal("Zoe New", table.Rows[table.Rows.Count - 1]["Name"]);
            Assert.Equal("Zoe New", names().Last());
            search.Close();
        }

        [Fact]
        public void VendorThemesDifferOnlyInTheDesignerFiles()
        {
            List<FileNameAndCode> normal = Generate("normal", "Email"), devexpress = Generate("devexpress", "Email"), dotnetbar = Generate("dotnetbar", "Email");
            // Only the theme name differs between the normal and vendor search forms. The designer
            // files (index 2, and 6 for the Customer edit designer) hold the vendor controls.
            Assert.Equal(normal[0].Code.Replace("normal", "devexpress"), devexpress[0].Code);
            Assert.Contains("DevExpress.XtraEditors.TextEdit txtName;", devexpress[2].Code);
            Assert.Contains("DevExpress.XtraGrid.GridControl gridResult;", devexpress[2].Code);
            Assert.Contains("DevComponents.DotNetBar.Controls.TextBoxX txtName;", dotnetbar[6].Code);
        }
    }
}
