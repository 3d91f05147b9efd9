/*
 * Builds an in-memory schema of two tables, a view, a procedure and a package, has TableManager
 * write its documents into a fresh temporary folder, and reads the four RTF files back as plain
 * text to look for expected fragments. Non-ASCII headings are matched through Rtf, which escapes
 * them the way they appear in the written file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DatabaseDocument;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.Windows.Forms;
using Xunit;

namespace Tests
{
    public class DatabaseDocumentTests
    {
        static string Rtf(string text)
        {
            return string.Concat(text.Select(c => c > 127 ? "\\u" + (short)c + "?" : c.ToString()));
        }

        static TableInfo Table(string name, params ColumnInfo[] columns)
        {
            var table = new TableInfo { Name = new NameInfo(name), Description = name + " table" };
            // Columns are keyed by their name, so a repeated name replaces the earlier column.
            foreach (ColumnInfo column in columns) table.ColumnList[column.Name.Name] = column;
            return table;
        }

        static ColumnInfo Column(string name, string description, string type, bool key = false)
        {
            // A key column is also marked auto-increment, and MaxLength 20 is what makes the type
            // read VarChar(20) in the document.
            return new ColumnInfo { Name = new NameInfo(name), Description = description, DataType = type, MaxLength = 20, IsPrimaryKey = key, AutoIncrement = key, NetType = new NameInfo("System.String", "string") };
        }

        [Fact]
        public void WritesTableViewProcedureAndPackageDocuments()
        {
            // A new GUID in N format (32 hex digits, no hyphens) keeps each run's folder apart.
            string folder = Path.Combine(Path.GetTempPath(), "dbdoc" + Guid.NewGuid().ToString("N"));
            var tables = new List<TableInfo>
            {
                Table("Customer", Column("ID", "ID", "Int", true), Column("Name", "Customer name", "VarChar")),
                Table("Role", Column("RoleID", "Role number", "Int", true))
            };
            var view = new ViewInfo { Name = new NameInfo("CustomerView"), Text = "select Name from Customer" };
            view.ColumnList["Name"] = Column("Name", "Customer name", "VarChar");
            var procedure = new ProcedureInfo { Name = new NameInfo("GetCustomer"), Text = "SELECT * FROM Customer" };
            procedure.ParameterList["pID"] = new ProcParameterInfo { ParameterName = "pID", DataType = "int", Direction = "IN" };
            var package = new PackageInfo { Name = new NameInfo("Billing"), Text = "PACKAGE BODY Billing" };
            package.ParameterList["Charge"] = new List<ProcParameterInfo> { new ProcParameterInfo { ParameterName = "pAmount", DataType = "NUMBER", Direction = "IN" } };
            var info = new TableBarInfo(tables, null,
                new Dictionary<string, ViewInfo> { { "CustomerView", view } },
                new Dictionary<string, ProcedureInfo> { { "GetCustomer", procedure } },
                new Dictionary<string, PackageInfo> { { "Billing", package } });

            // Only the four listed column kinds are asked for, which is why one heading is
            // expected to be missing from Table.doc.
            new TableManager(info, new List<string> { "ColumnName", "Description", "DataType", "Constrains" }).CreateDatabaseDocument(folder, false);

            string table = File.ReadAllText(Path.Combine(folder, "Table.doc"));
            Assert.StartsWith("{\\rtf1", table);
            Assert.Contains("Customer(Customer table)", table);
            // ID must be found and must come before Name, the order in which the columns were
            // added.
            Assert.InRange(table.IndexOf(" ID}"), 0, table.IndexOf(" Name}"));
            Assert.Contains(" Customer name}", table);
            Assert.Contains(Rtf("序号"), table);
            Assert.Contains(" VarChar(20)}", table);
            Assert.Contains(Rtf("主键 自增 "), table);
            Assert.DoesNotContain(Rtf("默认值"), table);
            Assert.Contains("select Name from Customer", File.ReadAllText(Path.Combine(folder, "View.doc")));
            string procedures = File.ReadAllText(Path.Combine(folder, "Procedure.doc"));
            Assert.Contains(" pID}", procedures);
            Assert.Contains("SELECT * FROM Customer", procedures);
            Assert.Contains(" pAmount}", File.ReadAllText(Path.Combine(folder, "Package.doc")));

            // An empty folder path makes the call throw ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new TableManager(info, new List<string>()).CreateDatabaseDocument("", false));
        }
    }
}
