/*
 * Checks the generator's MySql output against a live MariaDB server and checks the test-data
 * script by its text. Table scripts are piped to the mariadb command-line client through Run. The
 * per-table select, update, delete and insert statements are prepared on a MySqlConnector
 * connection. Stored procedures are created and called in their own database. Each database is
 * dropped and recreated first, so every run starts empty.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using MELNEMEX.CodeGenerator.TemplateAdapter;
using MySqlConnector;
using TestSqlScript;
using Xunit;

namespace Tests
{
    public class SqlScriptTests
    {
        /// <summary>
        /// Customer comes before CustomerOrder because the create scripts are joined in this order,
        /// so CustomerOrder's reference to Customer finds an existing table.
        /// </summary>
        static readonly List<string> Tables = new List<string> { "Customer", "CustomerOrder", "Role", "CustomerRole" };

        /// <summary>
        /// Sends the whole script to the mariadb client on its standard input and fails the test
        /// with the client's error output unless it exits with 0. An empty database argument
        /// connects to no database, which the DROP and CREATE DATABASE scripts need.
        /// </summary>
        static void Run(string database, string script)
        {
            var client = Process.Start(new ProcessStartInfo("mariadb", "-ucodegen -pcodegen -h127.0.0.1 " + database)
            { RedirectStandardInput = true, RedirectStandardError = true, RedirectStandardOutput = true, UseShellExecute = false });
            client.StandardInput.Write(script);
            // Closing input ends the client's session; without it the client waits for more
            // statements and WaitForExit never returns.
            client.StandardInput.Close();
            client.StandardOutput.ReadToEnd();
            string error = client.StandardError.ReadToEnd();
            client.WaitForExit();
            Assert.True(client.ExitCode == 0, error);
        }

        [Fact]
        public void GeneratedTableScriptsAndStatementsRunInMariaDb()
        {
            Run("", "DROP DATABASE IF EXISTS shopcopy; CREATE DATABASE shopcopy;");
            List<FileNameAndCode> create = DatabaseSqlManager.GetCreateTableSql(Sample.Shop, Tables, "MySql");
            Assert.Equal(Tables.Count, create.Count);
            // Single picks each script by its table name, so the joined text follows Tables' order
            // whatever order the generator returned. A missing or repeated table fails here.
            Run("shopcopy", string.Join("\n", Tables.Select(t => create.Single(c => c.TableName == t).Code)));

            // Replace changes nothing unless the sample string holds exactly "Database=shop", in
            // which case the statements would be prepared against the original database.
            using (var connection = new MySqlConnection(Sample.ConnectionString.Replace("Database=shop", "Database=shopcopy")))
            {
                connection.Open();
                foreach (string type in new[] { "select", "update", "delete", "insert" })
                {
                    // The kind is passed as, for example, "select scripts"; each kind is expected
                    // to give one statement per table.
                    List<FileNameAndCode> scripts = DatabaseSqlManager.GetCommonSql(Sample.Shop, Tables, "MySql", type + " scripts");
                    Assert.Equal(Tables.Count, scripts.Count);
                    Assert.StartsWith(type.ToUpper(), scripts[0].Code.Trim());
                    foreach (FileNameAndCode script in scripts)
                    {
                        var command = new MySqlCommand(script.Code, connection);
                        // Binds every @name once, to 1, whatever its column type. The Contains
                        // check stops a name that occurs twice in one statement from being added a
                        // second time.
                        foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(script.Code, "@(\\w+)"))
                        {
                            if (!command.Parameters.Contains("@" + m.Groups[1].Value)) command.Parameters.AddWithValue("@" + m.Groups[1].Value, 1);
                        }
                        // Preparing sends each statement to the server to be checked against
                        // shopcopy's tables without running it, so no rows change.
                        command.Prepare();
                    }
                }
            }
            // create[0] is the first script in the order the generator returned, not necessarily
            // Customer's.
            Assert.Contains("NOT NULL AUTO_INCREMENT", create[0].Code);
            Assert.Contains("REFERENCES `Customer` (`ID`)", create.Single(c => c.TableName == "CustomerOrder").Code);
        }

        [Fact]
        public void StoredProceduresSkipLinkTablesAndRunInMariaDb()
        {
            List<FileNameAndCode> scripts = StoreProcedureManager.ExecuteString(Sample.Shop, Tables, null);
            Assert.DoesNotContain(scripts, s => s.TableName == "CustomerRole");
            // The CustomerRole link table gets no procedures, so four tables give three scripts.
            Assert.Equal(3, scripts.Count);
            Run("", "DROP DATABASE IF EXISTS shopprocs; CREATE DATABASE shopprocs;");
            // Creates only the Customer table, then its procedures, then calls each. The insert
            // into the empty table makes row 1, which the update, select and delete then name by
            // their first argument.
            Run("shopprocs", DatabaseSqlManager.GetCreateTableSql(Sample.Shop, new List<string> { "Customer" }, "MySql")[0].Code
                + scripts.Single(s => s.TableName == "Customer").Code
                + "\nCALL Customer_Insert('Ann', NULL, NULL, 1, 2, NOW(), 1); CALL Customer_Update(1, 'Anna', NULL, NULL, 1, 2, NOW(), 1); CALL Customer_Select(1); CALL Customer_Delete(1);");

            StoreProcedureManager.Execute(Sample.Shop, Tables, null);
            Assert.True(File.Exists("Output/Shop/StoreProcedures/Customer.sql.txt"));
        }

        [Fact]
        public void TestDataPutsReferencedTablesFirstAndWrapsIdentityInserts()
        {
            string script = SqlManager.ExecuteString(Sample.Shop, null)[0].Code;
            // InRange(x, 0, y) checks both that Customer's insert occurs at all and that it comes
            // no later than CustomerOrder's, since a missing text gives -1, which is below 0.
            Assert.InRange(script.IndexOf("dbo.Customer("), 0, script.IndexOf("dbo.CustomerOrder("));
            Assert.InRange(script.IndexOf("dbo.Role("), 0, script.IndexOf("dbo.CustomerRole("));
            Assert.Contains("SET IDENTITY_INSERT Customer ON", script);
            Assert.DoesNotContain("SET IDENTITY_INSERT Role ON", script);
            // Exactly five rows are expected for Role, and with no identity wrapper around them.
            Assert.Equal(5, System.Text.RegularExpressions.Regex.Matches(script, "Insert into dbo.Role\\(").Count);

            SqlManager.Execute(Sample.Shop, null);
            // The written file must equal, character for character, the text ExecuteString
            // returned.
            Assert.Equal(script, File.ReadAllText("Output/Shop/database.sql"));

            // Article and Section refer to each other; Cover is binary.
            string blog = SqlManager.ExecuteString(Sample.Blog, null)[0].Code;
            Assert.Contains("Insert into dbo.Article(ArticleID, CreatorID, EditorID, SectionID, Cover) Values(2, 2, 2, 2, 0x02)", blog);
        }
    }
}
