/*
 * Drives the web edit form control on a page built by WebHelper: NewControl places it in a form,
 * gives it eight fields, an entity and a mode, then raises OnLoad so the inputs exist. Tests find
 * inputs by their FieldName property, type text into them, click buttons and check the rendered
 * HTML, the OnSaveData callback and the entity's properties. Add mode saves typed values, invalid
 * input blocks saving, Edit fills inputs from the entity and View is read-only with a working
 * cancel.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MELNEMEX.EditControl;
using Xunit;

namespace Tests
{
    public class EditControlTests
    {
        public class Customer
        {
            public string Name { get; set; }
            public int Visits { get; set; }
            public DateTime JoinDate { get; set; }
            public bool Active { get; set; }
            public string Password { get; set; }
            public string Roles { get; set; }
            public string City { get; set; }
            public string District { get; set; }
        }

        /// <summary>
        /// The control joins the page's form before its fields, entity and mode are set, and OnLoad
        /// is raised last so the load sees all of them.
        /// </summary>
        static EditControl NewControl(ControlType mode, Customer customer, out Page page)
        {
            page = WebHelper.NewPage();
            var form = new HtmlForm { ID = "form1" };
            page.Controls.Add(form);
            var edit = new EditControl { ID = "edit" };
            form.Controls.Add(edit);
            // City names District as its target, and its OnFillItem replaces District's items with
            // the city value plus "-1"; with City "R" that gives the single item "R-1".
            edit.EidtFields = new[]
            {
                new FieldInfo("Name", "Name", FieldType.String) { IsRequired = true },
                new FieldInfo("Visits", "Visits", FieldType.Numeric),
                new FieldInfo("JoinDate", "Joined", FieldType.DateTime),
                new FieldInfo("Active", "Active", FieldType.Boolean),
                new FieldInfo("Password", "Password", FieldType.String) { TextBoxMode = TextBoxMode.Password },
                new FieldInfo("Roles", "Roles", FieldType.String) { ItemsType = ListControlType.CheckBoxList, Items = new[] { new ListItem("Retail", "R"), new ListItem("Staff", "S") } },
                new FieldInfo("City", "City", FieldType.String) { Items = new[] { new ListItem("Paris", "P"), new ListItem("Rome", "R") }, TargetFieldName = "District",
                    OnFillItem = (target, city) => { target.Items.Clear(); target.Items.Add(new ListItem(city + "-1")); } },
                new FieldInfo("District", "District", FieldType.String) { Items = new[] { new ListItem("none") } },
            };
            edit.EntityObject = customer;
            edit.ControlType = mode;
            WebHelper.Raise(edit, "OnLoad");
            return edit;
        }

        static WebControl Input(EditControl edit, string field)
        {
            // Picks the first control whose FieldName property equals field; controls without that
            // property yield null through ?. and never match.
            return (WebControl)WebHelper.All(edit).First(c => (string)c.GetType().GetProperty("FieldName")?.GetValue(c) == field);
        }

        static Button SaveButton(EditControl edit)
        {
            // Returns null when no btSave exists, which the View test relies on.
            return WebHelper.All(edit).OfType<Button>().FirstOrDefault(b => b.ID == "btSave");
        }

        [Fact]
        public void BuildsTheFormAndSavesTypedValuesIntoTheEntity()
        {
            var customer = new Customer();
            object saved = null;
            Page page;
            EditControl edit = NewControl(ControlType.Add, customer, out page);
            edit.OnSaveData = entity => saved = entity;
            string html = WebHelper.Render(page);

            Assert.Contains("Name<font color='red'>*</font>：", html);
            Assert.Contains("Joined：", html);
            // Splitting on the text and subtracting one counts its occurrences: two password
            // inputs, the Password box and its PasswordECL_ partner.
            Assert.Equal(2, html.Split(new[] { "type=\"password\"" }, StringSplitOptions.None).Length - 1);
            // The two checkboxes are the two Roles items, shown as a CheckBoxList.
            Assert.Equal(2, html.Split(new[] { "type=\"checkbox\"" }, StringSplitOptions.None).Length - 1);
            // The Boolean field is a drop-down whose option for True carries the text shown here.
            Assert.Contains("value=\"True\">真</option>", html);
            Assert.Contains("function checkInputLength", html);

            ((TextBox)Input(edit, "Name")).Text = "Ann";
            ((TextBox)Input(edit, "Visits")).Text = "7";
            ((TextBox)Input(edit, "JoinDate")).Text = "2024-05-01";
            ((ListControl)Input(edit, "Active")).SelectedValue = "True";
            ((TextBox)Input(edit, "Password")).Text = "secret";
            ((TextBox)Input(edit, "PasswordECL_")).Text = "secret";
            // Save must hand the very same Customer object to OnSaveData and convert the texts,
            // "7" to the int 7 and "2024-05-01" to 1 May 2024.
            WebHelper.Click(SaveButton(edit));

            Assert.Same(customer, saved);
            Assert.Equal("Ann", customer.Name);
            Assert.Equal(7, customer.Visits);
            Assert.Equal(new DateTime(2024, 5, 1), customer.JoinDate);
            Assert.True(customer.Active);
            Assert.Equal("secret", customer.Password);
        }

        [Fact]
        public void InvalidInputReportsEachErrorAndSavesNothing()
        {
            bool called = false;
            Page page;
            EditControl edit = NewControl(ControlType.Add, new Customer(), out page);
            edit.OnSaveData = entity => called = true;
            edit.ShowErrorAfter = true;
            ((TextBox)Input(edit, "Visits")).Text = "many";
            ((TextBox)Input(edit, "Password")).Text = "a";
            ((TextBox)Input(edit, "PasswordECL_")).Text = "b";
            // Three errors are set up: the required Name left empty, Visits holding no number, and
            // two password boxes that differ; OnSaveData must not run.
            WebHelper.Click(SaveButton(edit));

            Assert.False(called);
            string html = WebHelper.Render(page);
            // Both labels must appear after the first alert( in the page; if no alert is rendered,
            // IndexOf gives -1 and Substring throws, failing the test.
            Assert.Contains("Name：", html.Substring(html.IndexOf("alert(")));
            Assert.Contains("Visits：", html.Substring(html.IndexOf("alert(")));
            // The mismatched password pair is reported with this message.
            Assert.Contains("密码和确认密码不一致", html);
        }

        [Fact]
        public void AWideFieldAfterAnotherKeepsItsSpanAndEveryFieldIsPlaced()
        {
            Page page = WebHelper.NewPage();
            var form = new HtmlForm { ID = "form1" };
            page.Controls.Add(form);
            // Seven one-cell fields with B spanning two are laid out four per row; the last field
            // must still be rendered and B's ColumnSpan must stay 2.
            var edit = new EditControl { ID = "edit", RowControls = 4 };
            form.Controls.Add(edit);
            edit.EidtFields = new[] { "A", "B", "C", "D", "E", "F", "G" }
                .Select(name => new FieldInfo(name, "Field" + name, FieldType.String) { ColumnSpan = name == "B" ? 2 : 0 }).ToArray();
            edit.EntityObject = new Customer();
            edit.ControlType = ControlType.Add;
            WebHelper.Raise(edit, "OnLoad");
            string html = WebHelper.Render(page);

            Assert.Contains("FieldG：", html);
            Assert.Equal(2, edit.EidtFields[1].ColumnSpan);
        }

        [Fact]
        public void EditFillsFromTheEntityViewIsReadOnlyAndCancelCallsBack()
        {
            var customer = new Customer { Name = "Bob", Visits = 3, City = "R" };
            Page page;
            EditControl edit = NewControl(ControlType.Edit, customer, out page);
            // Edit mode fills inputs from the entity, turning Visits 3 into the text "3", and runs
            // City's OnFillItem so District holds "R-1".
            Assert.Equal("Bob", ((TextBox)Input(edit, "Name")).Text);
            Assert.Equal("3", ((TextBox)Input(edit, "Visits")).Text);
            Assert.Equal("R-1", ((ListControl)Input(edit, "District")).Items[0].Text);

            bool cancelled = false;
            EditControl view = NewControl(ControlType.View, customer, out page);
            view.OnCancel = () => cancelled = true;
            // View mode renders no Save button, makes text inputs read-only, and its cancel button
            // calls OnCancel.
            Assert.Null(SaveButton(view));
            Assert.True(((TextBox)Input(view, "Name")).ReadOnly);
            WebHelper.Click(WebHelper.All(view).OfType<Button>().Single(b => b.ID == "btnCancel"));
            Assert.True(cancelled);
        }
    }
}
