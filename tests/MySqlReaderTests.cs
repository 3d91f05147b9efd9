/*
 * Reads the shop database from the local MariaDB server through the MySql schema reader and checks
 * tables, keys, column types, the .NET type mapping, link tables, a view and a procedure. A second
 * test checks that a wrong password surfaces the server's own error.
 */
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.ListData;
using Xunit;

namespace Tests
{
    public class MySqlReaderTests
    {
        [Fact]
        public void ReadsTheSampleSchema()
        {
            DbInstanceInfo instance = new DbInstanceInfo();
            new MySql(Sample.ConnectionString).Fill(instance);
            Assert.Equal("mysql", instance.AssemblyTypeShortName);
            // The server's own mysql database is not among the read databases.
            Assert.False(instance.DatabaseList.ContainsKey("mysql"));
            DatabaseInfo shop = instance.DatabaseList["shop"];

            TableInfo customer = shop.TableList["Customer"];
            Assert.Equal("Customers of the shop", customer.Description);
            // PrimayKey is read through ToString, which must give the key column name ID.
            Assert.Equal("ID", customer.PrimayKey.ToString());
            ColumnInfo id = customer.ColumnList["ID"];
            Assert.True(id.IsPrimaryKey && id.AutoIncrement && id.Ordinal == 0);
            // The references to Customer's key come in this order: CustomerOrder first, then
            // CustomerRole.
            Assert.Equal(new[] { "CustomerOrder", "CustomerRole" }, new[] { id.PKBeReferences[0].TableName.Name, id.PKBeReferences[1].TableName.Name });
            Assert.Equal("VarChar", customer.ColumnList["Name"].DataType);
            Assert.Equal(50, customer.ColumnList["Name"].MaxLength);
            Assert.Equal("0", customer.ColumnList["Visits"].DefaultValue);
            Assert.True(customer.ColumnList["Email"].AllowDBNull);
            Assert.Equal("int", id.NetType.Alias);
            Assert.Equal("System.String", customer.ColumnList["Notes"].NetType.Name);
            Assert.Equal("decimal", customer.ColumnList["Credit"].NetType.Alias);
            Assert.Equal("DateTime", customer.ColumnList["JoinDate"].NetType.Alias);
            Assert.Equal("bool", customer.ColumnList["Active"].NetType.Alias);

            ColumnInfo orderCustomer = shop.TableList["CustomerOrder"].ColumnList["CustomerID"];
            Assert.True(orderCustomer.IsForeignKey);
            Assert.Equal("Customer", orderCustomer.FKReference.TableName.Name);
            Assert.Equal("ID", orderCustomer.FKReference.ColumnName.Name);
            // CustomerRole counts as a middle (link) table; CustomerOrder, although it also refers
            // to Customer, does not.
            Assert.True(shop.TableList["CustomerRole"].IsMiddleTable);
            Assert.False(shop.TableList["CustomerOrder"].IsMiddleTable);

            Assert.Contains("sum", shop.ViewList["CustomerOrderTotal"].Text.ToLower());
            Assert.Equal(3, shop.ViewList["CustomerOrderTotal"].ColumnList.Count);
            ProcedureInfo procedure = shop.ProcedureList["GetCustomerOrders"];
            Assert.Equal("OUT", procedure.ParameterList["pCount"].Direction);
            // Only the start of the parameter type is checked, so any text after int passes.
            Assert.StartsWith("int", procedure.ParameterList["pCustomerID"].DataType);
            Assert.Contains("COUNT(*)", procedure.Text);
        }

        [Fact]
        public void FailedConnectionReportsTheServersError()
        {
            // A wrong password must fail Fill with an exception of any type whose message carries
            // the server's Access denied text.
            var error = Assert.ThrowsAny<System.Exception>(() =>
                new MySql("Server=127.0.0.1;User ID=codegen;Password=wrong;Database=shop").Fill(new DbInstanceInfo()));
            Assert.Contains("Access denied", error.Message);
        }
    }
}
