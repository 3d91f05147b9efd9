/*
 * Exercises the search control and the pager on test pages against the local MariaDB customer
 * data. NewSearch sets up five search fields and raises OnLoad; Filter, Set and Get reach the
 * generated inputs through reflection on their FieldName, Operator and Value properties. The
 * search tests check the SQL in OutSQL and the values in PagerParameters, run that SQL on the
 * server and check remembered values carried by cookies. The pager tests bind a DataGrid through
 * SQL, move between pages, resize pages, restore a page from Session and export the grid to an
 * Excel response.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MELNEMEX.SearchControl;
using MELNEMEX.WebPager;
using MySqlConnector;
using Xunit;

namespace Tests
{
    public class SearchPagerTests
    {
        /// <summary>A template column's label showing one field of the row, as the exporter reads it.</summary>
        class LabelTemplate : ITemplate
        {
            private readonly string field;

            public LabelTemplate(string field)
            {
                this.field = field;
            }

            public void InstantiateIn(Control container)
            {
                var label = new Label();
                // The label reaches its row through NamingContainer, the DataGridItem, and reads
                // the field from that row's DataItem; Convert.ToString turns a null into an empty
                // string.
                label.DataBinding += (s, e) => label.Text = Convert.ToString(DataBinder.Eval(((DataGridItem)label.NamingContainer).DataItem, field));
                container.Controls.Add(label);
            }
        }

        static SearchControl NewSearch(Page page)
        {
            var form = new HtmlForm { ID = "form1" };
            page.Controls.Add(form);
            // RememberValue makes the control keep inputs in cookies, and SortFieldNames ID gives
            // the trailing ORDER BY ID ASC.
            var search = new SearchControl { ID = "search", InSQL = "select * from Customer", SortFieldNames = "ID", RememberValue = true };
            form.Controls.Add(search);
            // Notes offers two items with UseInItems; with no Notes input, the query still limits
            // Notes to those items or null.
            search.SearchFields = new[]
            {
                new MELNEMEX.SearchControl.FieldInfo("Name", "Name", MELNEMEX.SearchControl.FieldType.String),
                new MELNEMEX.SearchControl.FieldInfo("Active", "Active", MELNEMEX.SearchControl.FieldType.Boolean),
                new MELNEMEX.SearchControl.FieldInfo("JoinDate", "Joined", MELNEMEX.SearchControl.FieldType.DateTime),
                new MELNEMEX.SearchControl.FieldInfo("Credit", "Credit", MELNEMEX.SearchControl.FieldType.Numeric),
                new MELNEMEX.SearchControl.FieldInfo("Notes", "Notes", MELNEMEX.SearchControl.FieldType.String)
                    { Items = new[] { new ListItem("Staff member", "Staff member"), new ListItem("Wholesale buyer", "Wholesale buyer") }, UseInItems = true },
            };
            WebHelper.Raise(search, "OnLoad");
            return search;
        }

        /// <summary>The search input for a field and operator.</summary>
        static Control Filter(Control search, string field, SqlOperator? op = null)
        {
            // With op null the first input for the field is taken; JoinDate and Credit are looked
            // up with an operator, so op picks which bound is meant.
            return WebHelper.All(search).First(c => (string)c.GetType().GetProperty("FieldName")?.GetValue(c) == field
                && (op == null || Equals(c.GetType().GetProperty("Operator").GetValue(c), op.Value)));
        }

        static void Set(Control filter, string value)
        {
            // Value is set by reflection because the filter's type is only known at run time.
            filter.GetType().GetProperty("Value").SetValue(filter, value);
        }

        static string Get(Control filter)
        {
            return (string)filter.GetType().GetProperty("Value").GetValue(filter);
        }

        static Button SearchButton(Control search, string id)
        {
            return WebHelper.All(search).OfType<Button>().Single(b => b.ID == id);
        }

        [Fact]
        public void SearchBuildsAParameterisedQueryThatRunsInMariaDb()
        {
            Page page = WebHelper.NewPage();
            SearchControl search = NewSearch(page);
            Set(Filter(search, "Name"), "a");
            Set(Filter(search, "JoinDate", SqlOperator.MoreThanOrEqual), "2024-01-01");
            Set(Filter(search, "JoinDate", SqlOperator.LessThanOrEqual), "2024-06-30");
            Set(Filter(search, "Credit", SqlOperator.MoreThanOrEqual), "100");
            string raised = null;
            search.OutSQLValueChanged += (s, e) => raised = e.OutSQL;
            // The query expected here: Name as the contains pattern "%a%", the upper JoinDate
            // bound as that day's last second under JoinDate0, Credit as the decimal 100, and the
            // unset Active and Notes limited to their allowed values or null.
            WebHelper.Click(SearchButton(search, "searchButton"));

            string sql = search.OutSQL;
            // The OutSQLValueChanged event must carry the same SQL as OutSQL.
            Assert.Equal(sql, raised);
            Assert.StartsWith("select * from Customer WHERE (Name LIKE ?Name) and ", sql);
            Assert.Contains("(Notes in ('Staff member','Wholesale buyer') or Notes is null)", sql);
            Assert.EndsWith("ORDER BY ID ASC", sql);
            Assert.Contains("(Active in ('1','0') or Active is null)", sql);
            var parameters = search.PagerParameters.ToDictionary(p => p.Name, p => p.Value);
            Assert.Equal("%a%", parameters["Name"]);
            Assert.Equal(new DateTime(2024, 6, 30, 23, 59, 59), parameters["JoinDate0"]);
            Assert.Equal(100m, parameters["Credit"]);

            using (var connection = new MySqlConnection(Sample.ConnectionString))
            {
                connection.Open();
                var command = new MySqlCommand(sql, connection);
                // Parameter names are added without the ? prefix used in the SQL text.
                foreach (var p in parameters) command.Parameters.AddWithValue(p.Key, p.Value);
                var rows = new DataTable();
                new MySqlDataAdapter(command).Fill(rows);
                Assert.Equal(new[] { "Carol White", "Emma Black", "Frank Moore", "Grace Hall", "Mia Clark" }, rows.Rows.Cast<DataRow>().Select(r => (string)r["Name"]).ToArray());
            }

            // A cookie whose key ends in SCL_Name shows the Name value was remembered; reset then
            // clears that input to empty.
            Assert.Contains(page.Response.Cookies.AllKeys, k => k.EndsWith("SCL_Name"));
            WebHelper.Click(SearchButton(search, "resetButton"));
            Assert.Equal("", Get(Filter(search, "Name")));
        }

        [Fact]
        public void YesOnABooleanFieldSearchesForTrue()
        {
            SearchControl search = NewSearch(WebHelper.NewPage());
            Set(Filter(search, "Active"), "1");
            // A Boolean input of "1" becomes an equality test with the value true instead of the
            // allowed-values list.
            Assert.Contains("(Active = ?Active)", search.OutSQL);
            Assert.Equal(true, search.PagerParameters.Single(p => p.Name == "Active").Value);
        }

        [Fact]
        public void StartAtFindsValuesBeginningWithTheText()
        {
            SearchControl search = NewSearch(WebHelper.NewPage());
            Control name = Filter(search, "Name");
            name.GetType().GetProperty("Operator").SetValue(name, SqlOperator.StartAt);
            Set(name, "Ca");
            Assert.Contains("(Name LIKE ?Name)", search.OutSQL);
            // Only Name has a value, so Single finds one parameter; StartAt gives "Ca%", a prefix
            // match.
            object value = search.PagerParameters.Single().Value;
            Assert.Equal("Ca%", value);

            using (var connection = new MySqlConnection(Sample.ConnectionString))
            {
                connection.Open();
                var command = new MySqlCommand(search.OutSQL, connection);
                command.Parameters.AddWithValue("Name", value);
                var rows = new DataTable();
                new MySqlDataAdapter(command).Fill(rows);
                Assert.Equal("Carol White", rows.Rows.Cast<DataRow>().Single()["Name"]);
            }
        }

        [Fact]
        public void AnUnreadableValueIsReportedInAnAlert()
        {
            Page page = WebHelper.NewPage();
            SearchControl search = NewSearch(page);
            Set(Filter(search, "Credit", SqlOperator.MoreThanOrEqual), "abc");
            // With Credit unreadable, the whole WHERE clause is dropped, including the Notes and
            // Active limits, and the page gets an alert script.
            Assert.Equal("select * from Customer ORDER BY ID ASC", search.OutSQL);
            Assert.Matches("<script[^>]*>alert\\(\"构造查询语句有误[^\"<]*\"\\);</script>", WebHelper.Render(page));
        }

        [Fact]
        public void RememberedValuesComeBackOnANewPage()
        {
            Page page = WebHelper.NewPage();
            SearchControl search = NewSearch(page);
            Set(Filter(search, "Name"), "Smith");
            WebHelper.Click(SearchButton(search, "searchButton"));
            HttpCookieCollection cookies = page.Response.Cookies;

            Page next = WebHelper.NewPage();
            // Cookies written by the first response are copied into the next request, so the new
            // control starts with Smith in Name.
            foreach (string key in cookies.AllKeys) next.Request.Cookies.Add(cookies[key]);
            Assert.Equal("Smith", Get(Filter(NewSearch(next), "Name")));
        }

        static Pager NewPager(Page page, DataGrid grid, Action<Pager> configure)
        {
            var form = new HtmlForm { ID = "form1" };
            page.Controls.Add(form);
            var pager = new Pager { ID = "pager", BindControlID = "grid", PageRecords = 10, ExportEnabled = true };
            // configure runs before the grid and pager join the form and before OnLoad, so
            // StartPage or StartPageID are in place for the first load.
            configure(pager);
            form.Controls.Add(grid);
            form.Controls.Add(pager);
            WebHelper.Raise(pager, "OnLoad");
            return pager;
        }

        /// <summary>Clicks Export and returns what the response holds.</summary>
        static string Export(Pager pager)
        {
            try
            {
                WebHelper.Click(WebHelper.All(pager).OfType<Button>().Single(b => b.ID == "ExportButton"));
            }
            catch (System.Reflection.TargetInvocationException e) when (e.InnerException is NullReferenceException || e.InnerException is System.Threading.ThreadAbortException)
            {
                // Response.End ends the request; outside a running application it cannot.
            }
            // Whatever the export wrote to the response's output is returned as text.
            return pager.Page.Response.Output.ToString();
        }

        [Fact]
        public void FirstLoadOpensTheStartPageOrTheSessionsAndExportsGeneratedColumns()
        {
            var grid = new DataGrid { ID = "grid" };
            // With ten rows a page, start page 2 begins at the eleventh row, ID 11 in ID order.
            Pager pager = NewPager(WebHelper.NewPage(), grid, p => p.StartPage = 2);
            pager.SQL = "SELECT ID, Name FROM Customer ORDER BY ID";
            Assert.Equal(2, pager.CurrentPage);
            Assert.Equal(11, ((DataTable)grid.DataSource).Rows[0]["ID"]);

            Assert.Contains("Karen Adams", Export(pager));

            Page next = WebHelper.NewPage();
            next.Session["customers"] = 3;
            var nextGrid = new DataGrid { ID = "grid" };
            // Session["customers"] holds 3 and StartPageID names that key, so the pager opens page
            // 3, starting at ID 21.
            Pager restored = NewPager(next, nextGrid, p => p.StartPageID = "customers");
            restored.SQL = "SELECT ID, Name FROM Customer ORDER BY ID";
            Assert.Equal(21, ((DataTable)nextGrid.DataSource).Rows[0]["ID"]);
        }

        [Fact]
        public void PagerCountsPagesClampsAndChangesPageSize()
        {
            Page page = WebHelper.NewPage();
            var grid = new DataGrid { ID = "grid", AutoGenerateColumns = false };
            grid.Columns.Add(new TemplateColumn { HeaderText = "Number", ItemTemplate = new LabelTemplate("ID") });
            grid.Columns.Add(new TemplateColumn { HeaderText = "Name", ItemTemplate = new LabelTemplate("Name") });
            grid.Columns.Add(new HyperLinkColumn { Text = "Edit", HeaderText = "Link" });
            Pager pager = NewPager(page, grid, p => { });

            pager.SQL = "SELECT * FROM Customer ORDER BY ID DESC";
            // Sorted by ID descending, page one starts at 25; the pager reports ID as the sort
            // column and the order as descending, both taken from the ORDER BY clause.
            Assert.Equal(25, ((DataTable)grid.DataSource).Rows[0]["ID"]);
            Assert.Equal(10, ((DataTable)grid.DataSource).Rows.Count);
            Assert.False(pager.SortFieldAscend);
            Assert.Equal("ID", pager.SortFieldNames);

            Func<string, Button> button = id => WebHelper.All(pager).OfType<Button>().Single(b => b.ID == id);
            WebHelper.Click(button("NextButton"));
            // Next moves to page 2, which starts at ID 15.
            Assert.Equal(15, ((DataTable)grid.DataSource).Rows[0]["ID"]);
            WebHelper.All(pager).OfType<TextBox>().Single(t => t.ID == "gotoPageText").Text = "9";
            WebHelper.Click(button("GotoButton"));
            // Page 9 is past the end: 25 rows at 10 a page make 3 pages, so the pager clamps to
            // page 3, which holds the last 5 rows.
            Assert.Equal(3, pager.CurrentPage);
            Assert.Equal(5, ((DataTable)grid.DataSource).Rows.Count);
            WebHelper.Click(button("FirstButton"));
            Assert.Equal(25, ((DataTable)grid.DataSource).Rows[0]["ID"]);

            pager.PageRecords = 20;
            WebHelper.Click(button("LastButton"));
            // At 20 rows a page there are 2 pages; page 1 holds IDs 25 to 6, so the last page
            // starts at ID 5.
            Assert.Equal(2, pager.CurrentPage);
            Assert.Equal(5, ((DataTable)grid.DataSource).Rows[0]["ID"]);

            string sheet = Export(pager);
            Assert.Equal("application/ms-excel", page.Response.ContentType);
            // The export uses the template column headers and label texts, leaves out the
            // hyperlink column with its header and link, and writes the name cell with a space
            // before </td>.
            Assert.Contains("Number", sheet);
            Assert.Contains("Alice Brown", sheet);
            Assert.DoesNotContain("Link", sheet);
            Assert.DoesNotContain("http://localhost", sheet);
            Assert.Contains("Alice Brown </td>", sheet);
        }
    }
}
