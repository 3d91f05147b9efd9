<%@ Page Language="C#" %>
<%@ Register Assembly="MELNEMEX.SearchControl" Namespace="MELNEMEX.SearchControl" TagPrefix="mx" %>
<%@ Register Assembly="MELNEMEX.WebPager" Namespace="MELNEMEX.WebPager" TagPrefix="mx" %>
<script runat="server">
    // The search fields live in the session; the pager runs the search's query, a page at a time.
    void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            search.SearchFields = new MELNEMEX.SearchControl.FieldInfo[]
            {
                new MELNEMEX.SearchControl.FieldInfo("Name", "Name", MELNEMEX.SearchControl.FieldType.String),
                new MELNEMEX.SearchControl.FieldInfo("JoinDate", "Joined", MELNEMEX.SearchControl.FieldType.DateTime),
                new MELNEMEX.SearchControl.FieldInfo("Credit", "Credit", MELNEMEX.SearchControl.FieldType.Numeric),
                new MELNEMEX.SearchControl.FieldInfo("Active", "Active", MELNEMEX.SearchControl.FieldType.Boolean),
            };
            Query();
        }
    }

    void Query()
    {
        pager.PagerParameters = search.PagerParameters;
        pager.SQL = search.OutSQL;
    }

    void search_OutSQLValueChanged(object sender, OutSQLChangedEventArgs e)
    {
        pager.SortFieldNames = "";
        Query();
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Customers</title></head>
<body>
    <form id="form1" runat="server">
        <mx:SearchControl ID="search" runat="server" InSQL="select * from Customer" SortFieldNames="ID" RememberValue="true" OnOutSQLValueChanged="search_OutSQLValueChanged" />
        <asp:DataGrid ID="grid" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateColumn HeaderText="ID"><ItemTemplate><asp:Label runat="server" Text='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Name"><ItemTemplate><asp:Label runat="server" Text='<%# Eval("Name") %>' /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Joined"><ItemTemplate><asp:Label runat="server" Text='<%# Eval("JoinDate", "{0:yyyy-MM-dd}") %>' /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Credit"><ItemTemplate><asp:Label runat="server" Text='<%# Eval("Credit") %>' /></ItemTemplate></asp:TemplateColumn>
                <asp:HyperLinkColumn Text="Edit" DataNavigateUrlField="ID" DataNavigateUrlFormatString="Edit.aspx?id={0}" />
            </Columns>
        </asp:DataGrid>
        <mx:Pager ID="pager" runat="server" BindControlID="grid" PageRecords="10" ExportEnabled="true" />
        <p><a href="index.html">Back</a></p>
    </form>
</body>
</html>
