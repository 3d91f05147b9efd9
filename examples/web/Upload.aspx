<%@ Page Language="C#" %>
<%@ Register Assembly="MELNEMEX.MultiUploader" Namespace="MELNEMEX.MultiUploader" TagPrefix="mx" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="System.IO" %>
<script runat="server">
    // Files are kept in the uploads folder; the uploader lists them and reports those removed.
    string Folder
    {
        get { return Server.MapPath("~/uploads"); }
    }

    void ShowFiles()
    {
        Directory.CreateDirectory(Folder);
        DataTable table = new DataTable();
        table.Columns.Add("Name");
        table.Columns.Add("Url");
        foreach (string file in Directory.GetFiles(Folder))
        {
            table.Rows.Add(Path.GetFileName(file), "uploads/" + Uri.EscapeDataString(Path.GetFileName(file)));
        }
        files.ShowFiles = table;
        files.DataBind();
    }

    void Page_Load(object sender, EventArgs e)
    {
        ShowFiles();
    }

    void save_Click(object sender, EventArgs e)
    {
        DataTable deleted = files.GetDeletedFiles;
        if (deleted != null)
        {
            foreach (DataRow row in deleted.Rows)
            {
                File.Delete(Path.Combine(Folder, Path.GetFileName((string)row["Name"])));
            }
        }
        HttpFileCollection uploads = Request.Files;
        for (int i = 0; i < uploads.Count; i++)
        {
            if (uploads[i].ContentLength > 0)
            {
                uploads[i].SaveAs(Path.Combine(Folder, Path.GetFileName(uploads[i].FileName)));
            }
        }
        ShowFiles();
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Files</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <mx:MultiUploader ID="files" runat="server" DataTextField="Name" DataValueField="Name" NavigationUrlField="Url" />
        <asp:Button ID="save" runat="server" Text="Save" OnClick="save_Click" />
        <p><a href="index.html">Back</a></p>
    </form>
</body>
</html>
