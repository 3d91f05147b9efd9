<%@ Page Language="C#" %>
<%@ Register Assembly="MELNEMEX.EditControl" Namespace="MELNEMEX.EditControl" TagPrefix="mx" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="MELNEMEX.EditControl" %>
<script runat="server">
    public class Customer
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public decimal Credit { get; set; }
        public int Visits { get; set; }
        public DateTime JoinDate { get; set; }
        public bool Active { get; set; }
    }

    // Adds a customer (no id), edits one (?id=) or shows one (?id=&mode=view).
    void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            edit.EidtFields = new MELNEMEX.EditControl.FieldInfo[]
            {
                new MELNEMEX.EditControl.FieldInfo("Name", "Name", FieldType.String) { IsRequired = true, MaxLength = 50 },
                new MELNEMEX.EditControl.FieldInfo("Email", "E-mail", FieldType.String) { MaxLength = 100 },
                new MELNEMEX.EditControl.FieldInfo("Credit", "Credit", FieldType.Numeric),
                new MELNEMEX.EditControl.FieldInfo("Visits", "Visits", FieldType.Numeric),
                new MELNEMEX.EditControl.FieldInfo("JoinDate", "Joined", FieldType.DateTime) { IsRequired = true },
                new MELNEMEX.EditControl.FieldInfo("Active", "Active", FieldType.Boolean),
            };
            Customer customer = new Customer { JoinDate = DateTime.Today, Active = true };
            if (Request.QueryString["id"] != null)
            {
                DataRow row = Query("SELECT * FROM Customer WHERE ID = @id", "@id", int.Parse(Request.QueryString["id"])).Rows[0];
                customer = new Customer { ID = (int)row["ID"], Name = (string)row["Name"], Email = row["Email"] as string, Credit = (decimal)row["Credit"],
                    Visits = (int)row["Visits"], JoinDate = (DateTime)row["JoinDate"], Active = Convert.ToBoolean(row["Active"]) };
            }
            edit.EntityObject = customer;
            edit.ControlType = Request.QueryString["id"] == null ? ControlType.Add : Request.QueryString["mode"] == "view" ? ControlType.View : ControlType.Edit;
        }
        edit.OnSaveData = Save;
        edit.OnCancel = () => Response.Redirect("Search.aspx");
    }

    DataTable Query(string sql, params object[] parameters)
    {
        ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["Shop"];
        System.Data.Common.DbProviderFactory factory = System.Data.Common.DbProviderFactories.GetFactory(settings.ProviderName);
        using (System.Data.Common.DbConnection connection = factory.CreateConnection())
        {
            connection.ConnectionString = settings.ConnectionString;
            System.Data.Common.DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < parameters.Length; i += 2)
            {
                System.Data.Common.DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = (string)parameters[i];
                parameter.Value = parameters[i + 1] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            DataTable table = new DataTable();
            System.Data.Common.DbDataAdapter adapter = factory.CreateDataAdapter();
            adapter.SelectCommand = command;
            adapter.Fill(table);
            return table;
        }
    }

    void Save(object entity)
    {
        Customer c = (Customer)entity;
        object[] values = { "@Name", c.Name, "@Email", c.Email, "@Credit", c.Credit, "@Visits", c.Visits, "@JoinDate", c.JoinDate, "@Active", c.Active, "@ID", c.ID };
        if (c.ID == 0)
        {
            c.ID = Convert.ToInt32(Query("INSERT INTO Customer (Name, Email, Credit, Visits, JoinDate, Active) VALUES (@Name, @Email, @Credit, @Visits, @JoinDate, @Active); SELECT LAST_INSERT_ID()", values).Rows[0][0]);
        }
        else
        {
            Query("UPDATE Customer SET Name = @Name, Email = @Email, Credit = @Credit, Visits = @Visits, JoinDate = @JoinDate, Active = @Active WHERE ID = @ID", values);
        }
        saved.Text = Server.HtmlEncode(string.Format("Saved customer {0}: {1}, {2}, credit {3}, visits {4}, joined {5:yyyy-MM-dd}, active {6}",
            c.ID, c.Name, c.Email, c.Credit, c.Visits, c.JoinDate, c.Active));
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Customer</title></head>
<body>
    <form id="form1" runat="server">
        <mx:EditControl ID="edit" runat="server" ShowErrorAfter="true" />
        <p><asp:Label ID="saved" runat="server" ForeColor="Green" /></p>
        <p><a href="index.html">Back</a></p>
    </form>
</body>
</html>
