/*
 * Generates the web UI for the Shop sample and checks which files are written and a few lines of
 * their markup and code. Pages are expected for Customer, with none for the CustomerRole link
 * table or the unselected Role. A shared helper, a project file and a Web.config without a
 * database name are expected too.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;
using WebUIGenerator;

namespace Tests
{
    public class WebUITests
    {
        [Fact]
        public void ExecuteWritesPagesForSelectedTablesHelperAndProject()
        {
            // Clearing earlier output keeps old folders from failing the absence checks and old
            // files from passing the existence checks.
            if (Directory.Exists("Output/Shop/UI")) Directory.Delete("Output/Shop/UI", true);
            WebUIManager.Execute(Sample.Shop, new List<string> { "Customer", "CustomerOrder", "CustomerRole" }, null);

            foreach (string page in new[] { "Edit", "View", "List" })
            {
                foreach (string extension in new[] { ".aspx", ".aspx.cs", ".aspx.designer.cs" })
                {
                    // The page and extension form the failure message, so a missing file is named.
                    Assert.True(File.Exists("Output/Shop/UI/Pages/Customer/" + page + "Customer" + extension), page + extension);
                }
            }
            Assert.False(Directory.Exists("Output/Shop/UI/Pages/CustomerRole"));
            Assert.False(Directory.Exists("Output/Shop/UI/Pages/Role"));
            Assert.True(File.Exists("Output/Shop/UI/App_Code/Helper.cs"));
            Assert.True(File.Exists("Output/Shop/UI/UI.csproj"));
            Assert.DoesNotContain("Database=", File.ReadAllText("Output/Shop/UI/Web.config"));
            Assert.Contains("FROM `shop`.`Customer` ORDER BY", File.ReadAllText("Output/Shop/UI/Pages/Customer/ListCustomer.aspx.cs"));

            string edit = File.ReadAllText("Output/Shop/UI/Pages/Customer/EditCustomer.aspx");
            // The ID key column gets no input on the edit page.
            Assert.DoesNotContain("ID=\"iD\"", edit);
            Assert.Contains("<asp:TextBox ID=\"name\" runat=\"server\" />", edit);
            Assert.Contains("<asp:TextBox ID=\"notes\" runat=\"server\" TextMode=\"MultiLine\"", edit);
            Assert.Contains("<asp:DropDownList ID=\"active\" runat=\"server\" />", edit);
            Assert.Contains("<asp:DropDownList ID=\"customerID\" runat=\"server\" />", File.ReadAllText("Output/Shop/UI/Pages/CustomerOrder/EditCustomerOrder.aspx"));
            // CustomerOrder's own key gets no input either, while its CustomerID reference is
            // shown as a drop-down list.
            Assert.DoesNotContain("ID=\"orderID\"", File.ReadAllText("Output/Shop/UI/Pages/CustomerOrder/EditCustomerOrder.aspx"));
        }
    }
}
