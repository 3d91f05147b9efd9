/*
 * Renders the file upload control on a test page with a one-row file list and checks its script
 * and markup, then reads deleted files back from posted XML.
 */
using System.Data;
using MELNEMEX.MultiUploader;
using Xunit;

namespace Tests
{
    public class MultiUploaderTests
    {
        [Fact]
        public void RendersFileInputScriptAndListedFilesWithDeleteLinks()
        {
            var page = WebHelper.NewPage();
            var uploader = new MultiUploader { ID = "files", DataTextField = "Name", DataValueField = "Id" };
            var form = new System.Web.UI.HtmlControls.HtmlForm { ID = "form1" };
            page.Controls.Add(form);
            form.Controls.Add(uploader);
            var files = new DataTable();
            files.Columns.Add("Name");
            files.Columns.Add("Id");
            files.Rows.Add("R&D notes.txt", "1");
            uploader.ShowFiles = files;
            // DataBind lists the ShowFiles rows, with Name as the shown text and Id as the value.
            uploader.DataBind();

            string html = WebHelper.Render(page);

            Assert.Contains("type=\"file\"", html);
            Assert.Contains("function FileInput(name, input, onchange)", html);
            // The ampersand in the file name is HTML-encoded in the rendered span.
            Assert.Contains(">R&amp;D notes.txt</span>", html);
            Assert.Contains("RemoveUpload(this", html);
            Assert.Contains("Image=true", html);
            Assert.Contains("function RemoveUpload(link, doc, hiddenId, textField, valueField)", html);
            Assert.Contains("xml + \"</NewDataSet>\"", html);
        }
    
        [Fact]
        public void GetDeletedFilesReadsThePostedXmlData()
        {
            string xml = "<NewDataSet><Table><Name>a b.txt</Name><Id>7</Id></Table></NewDataSet>";
            // The XML is URL-encoded twice and posted under the key
            // __Page_filesMultiUploaderxmldata, which contains the control ID files.
            var page = WebHelper.NewPage("__Page_filesMultiUploaderxmldata="
                + System.Web.HttpUtility.UrlEncode(System.Web.HttpUtility.UrlEncode(xml)));
            var uploader = new MultiUploader { ID = "files" };
            page.Controls.Add(uploader);

            // GetDeletedFiles is a property; it yields a table whose columns come from the XML
            // elements, here Name and Id.
            DataTable deleted = uploader.GetDeletedFiles;

            Assert.Equal("a b.txt", deleted.Rows[0]["Name"]);
            Assert.Equal("7", deleted.Rows[0]["Id"]);
        }
    }
}
