/*
 * Renders an upload box whose client script adds another file input each time a file is picked,
 * and can also list previously stored files, each with a delete link. OnLoad either serves an
 * embedded GIF and ends the response, or keeps the posted files in UploadFiles. DataBind sets
 * isShowFile from whether ShowFiles holds a table. That flag decides whether CreateChildControls
 * adds the hidden xmldata field and whether RenderEndTag lists the existing rows. GetDeletedFiles
 * parses that posted field as XML, and the designer shows a plain file input at design time.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.ComponentModel.Design;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
namespace MELNEMEX.MultiUploader
{
	/// <summary>
	/// Summary description for MultiUploader.
	/// </summary>
	[DefaultProperty("ShowFiles"),
	ToolboxData("<{0}:MultiUploader runat=server></{0}:MultiUploader>"), PersistChildren(false), ParseChildren(false)]
	[Designer(typeof(MultiUploaderDesigner))]
	public class MultiUploader : Panel
	{
		private string ScriptKey = "MELNEMEX.MultiUploader";
		/// <summary>
		/// Braces are doubled for string.Format; {0} becomes ThisClientID, so each control gets its
		/// own doc variable and ChooseFile function, and {1} becomes the width.
		/// </summary>
		private string ScriptParams = @"<script language=""javascript""> 
		var {0}doc = document.createElement(""XmlData"");
		function {0}ChooseFile()
		{{  
			var inpt = document.activeElement;
			var ninpt = new FileInput(""{0}MultiUploader"", inpt, {0}ChooseFile);	
			ninpt.Width = ""{1}"";		
			var div = ninpt.Create(""{0}MultiUploader""); 
			
			ninpt.ShowLabel(inpt.value, inpt);
			ninpt.AddUploader(div);  
		}} 
		</script>";
		/// <summary>
		/// Plain field, not kept in ViewState, so it is true only when DataBind ran in the current
		/// request.
		/// </summary>
		private bool isShowFile = false;
		#region vars...
		private DataTable _showFiles;
		private HttpFileCollection _uploadFiles;
		private string _NavigationUrlField = "";
		private string _strText = "";
		private string _strValue = "";
		private Unit _width = Unit.Pixel(300);
		#endregion
		#region props...
		
		/// <summary>
		/// 新上传文件
		/// </summary>
		[Browsable(false), ReadOnly(true), Bindable(false), Category("MultiUploader")]
		public HttpFileCollection UploadFiles
		{
			get{return _uploadFiles;}
		}
		
		/// <summary>
		/// 被删除的文件
		/// </summary>
		[Browsable(false), ReadOnly(true), Bindable(false), Category("MultiUploader")]
		public DataTable GetDeletedFiles
		{
			get
			{
				DataSet tmp = new DataSet();
				// Absent or whitespace-only data yields null; otherwise the URL-decoded XML is
				// loaded and its first table is returned.
				string tmpdata = Context.Request[ThisClientID+"xmldata"];
				if(tmpdata == null || tmpdata.Trim() == "") return null;
				System.IO.StringReader reader = new System.IO.StringReader(HttpUtility.UrlDecode(tmpdata));
				System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
				// With DTDs prohibited and no resolver, the posted XML cannot declare or fetch
				// external entities.
				settings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
				settings.XmlResolver = null;
				tmp.ReadXml(System.Xml.XmlReader.Create(reader, settings));
				return tmp.Tables[0];
			}
		}
		
		/// <summary>
		///  显示文件变量
		/// </summary>
		[Bindable(false), Category("MultiUploader")]
		public DataTable ShowFiles
		{ 
			get{return _showFiles;}
			set{_showFiles = value;}	
		}
		
		/// <summary>
		/// 显示数据源的文字字段，属性
		/// </summary>
		[Category("MultiUploader"), DefaultValue("")]
		public string DataTextField
		{
			get{return _strText;}
			set{_strText = value;}
		}

		/// <summary>
		/// 显示数据源的值字段，属性
		/// </summary>
		[Category("MultiUploader"), DefaultValue("")]
		public string DataValueField
		{
			get{return _strValue;}
			set{_strValue = value;}
		}

		/// <summary>
		/// MultiUploader's Width
		/// </summary>
		[Description("MultiUploader's Width")]
		public override Unit Width
		{
			get{return _width;}
			set{_width = value;}
		}

		/// <summary>
		/// Only the getter is overridden and it returns true, so assigning false never changes what
		/// Visible reports.
		/// </summary>
		public override bool Visible
		{
			get{return true;}
		}

		/// <summary>
		/// 导航地址字段
		/// </summary>
		[Category("MultiUploader"), DefaultValue("")]
		public string NavigationUrlField
		{
			get{return _NavigationUrlField;}
			set{_NavigationUrlField = value;}
		}

		/// <summary>
		/// Get the Current Page's string.
		/// </summary>
		[Browsable(false), ReadOnly(true), Bindable(false), Category("MultiUploader")]
		public string PageName
		{
			get
			{
				string s = Context.Request.Url.AbsolutePath;
				// Takes everything after the last slash, e.g. "/app/up.aspx" gives "up.aspx"; with
				// no slash LastIndexOf is -1 and the whole path is returned.
				return s.Substring(s.LastIndexOf("/")+1, s.Length - s.LastIndexOf("/") -1);
			}
		}

		/// <summary>
		/// UniqueID
		/// </summary>
		public string UniqueMark
		{
			get{return ClientID;}
		}
		private string preMark
		{
			get
			{
				// A null or empty container ID gives no prefix; otherwise "_" is added, e.g.
				// "ctl00" and "Up1" make ThisClientID "ctl00_Up1MultiUploader".
				string tmp = this.NamingContainer.ClientID;
				tmp = tmp == null ? "" : tmp;
				return  tmp + ((tmp == "")?"":"_");
			}
		}
		private string ThisClientID
		{
			get{return (preMark+UniqueMark+"MultiUploader");}
		}
		private string basePath
		{
			get
			{
				string s = Context.Request.Url.ToString(); 
				// Appends UniqueMark as a bare query key, e.g. "/p.aspx?x=1" becomes
				// "/p.aspx?x=1&Up1"; appending "Image=true" then gives the "Up1Image" key that
				// OnLoad checks.
				return  s + ((s.IndexOf("?")>=0)?"&":"?") + UniqueMark;
			}
		}
		#endregion

		protected override void CreateChildControls()
		{
			if(isShowFile)
			{
				// The ID uses the same ThisClientID + "xmldata" suffix that GetDeletedFiles reads
				// and that the delete links pass to RemoveUpload.
				HtmlInputHidden xmldata = new HtmlInputHidden();
				xmldata.ID = ThisClientID + "xmldata";
				this.Controls.Add(xmldata);
			}
		}
		#region UI Create...
		
		/// <summary>
		/// 创建一行
		/// </summary>
		/// <param name="CellsCount">单元格数量</param>
		private TableRow CreateRow(int CellsCount)
		{
			// The row ID counts existing rows, e.g. with two rows already present it ends in
			// "Row3"; -1 means append at the end.
			return CreateRow(tab.ID+"Row"+(tab.Rows.Count+1), -1, CellsCount);
		}

		/// <summary>
		/// 创建一行
		/// </summary>
		/// <param name="RowIndex">行索引</param>
		/// <param name="CellsCount">单元格数量</param>
		private TableRow CreateRow(int RowIndex, int CellsCount)
		{
			// Inserts at RowIndex, while the ID still comes from the row count and not from the
			// position.
			return CreateRow(tab.ID+"Row"+(tab.Rows.Count+1), RowIndex, CellsCount);
		}

		/// <summary>
		/// 创建一行
		/// </summary>
		/// <param name="RowID">行ID</param>
		/// <param name="RowIndex">索引</param>
		/// <param name="CellsCount">单元格数量</param>
		private TableRow CreateRow(string RowID, int RowIndex, int CellsCount)
		{
			// CreateTable must run first, because it is the only place that assigns tab.
			if(tab == null)
			{
				throw new Exception("The Table hasn't be Created!");
			}
			TableRow tr = new TableRow();
			tr.ID = RowID;
			for(int i = 0; i < CellsCount; i++)
			{
				TableCell cell = new TableCell();
				tr.Cells.Add(cell);
			}
     		if(RowIndex == -1)
      		{
	       		tab.Rows.Add(tr);
    	   		return tr;
 	     	}
            else
       		{
      	  		tab.Rows.AddAt(RowIndex, tr);
  	    	  	return tr;
   	 		}
		}

		/// <summary>
		/// 创建一个Table
		/// </summary>
		/// <param name="tabId">表名</param>
		private Table CreateTable(string tabId)
		{
			// Replaces any earlier table, so later CreateRow calls target the most recently
			// created one.
			tab = new Table();
			tab.ID = preMark + UniqueMark + tabId;
			return tab;
		}
		Table tab;
		#endregion

		public override void DataBind()
		{
			// Does not call the base DataBind; it only records whether ShowFiles is set.
			isShowFile = (ShowFiles == null)?false:true;
		}

		#region Get UploadFiles
		 
		protected override void OnLoad(EventArgs e)
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			
			// Matches the image src written in RenderEndTag, or the design image key; the GIF is
			// written and Response.End stops the rest of the page.
			if(Context.Request[UniqueMark + "Image"] != null || Context.Request["$DrareLia$DesignImage"] != null)
			{
				using(Stream gif = asm.GetManifestResourceStream("MELNEMEX.MultiUploader.rect.gif"))
				{
					Bitmap img = new Bitmap(gif);
					Context.Response.Clear();
					img.Save(Context.Response.OutputStream, ImageFormat.Gif);
					img.Dispose();
				}
				Context.Response.End();
			}
			else if(Context.Request.Files.Count > 0)
			{
				// When nothing is posted, UploadFiles stays null.
				_uploadFiles = Context.Request.Files;
			}
		}
		#endregion

		#region Rendering
		public override void RenderBeginTag(HtmlTextWriter writer)
		{
			// The base begin tag is not written, so no panel element wraps the output; only four
			// arguments are given, and the script uses {0} and {1}.
			writer.Write(string.Format(ScriptParams, ThisClientID, Width.ToString(), DataTextField, DataValueField));
			//页面公用的FileInput Script
			string js;
			using(Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("MELNEMEX.MultiUploader.CommonScript.htm"))
			{
				s.Position = 0;
				using(StreamReader sr = new StreamReader(s))
				{
					// The resource is URL-decoded first, and then [ThisPagePath] is replaced with
					// basePath, escaped for a JavaScript string literal.
					js = HttpUtility.UrlDecode(sr.ReadToEnd()).Replace("[ThisPagePath]", HttpUtility.JavaScriptStringEncode(basePath));
				}
			}
			// Registered once per page by key, so when several uploaders exist the shared script
			// carries the basePath of whichever renders first.
			if(!Page.IsStartupScriptRegistered(ScriptKey))
			{
				Page.RegisterStartupScript(ScriptKey, js);	
			}
		}

		public override void RenderEndTag(HtmlTextWriter writer)
		{
			if(isShowFile)
			{
				//对传入数据源的DataTable进行处理
				foreach(DataRow dr in ShowFiles.Rows)
				{
					writer.RenderBeginTag(HtmlTextWriterTag.Div);
					writer.RenderBeginTag(HtmlTextWriterTag.Nobr);
					writer.RenderBeginTag(HtmlTextWriterTag.Span);
		
					// With a URL field the text becomes a link; either way the text is
					// HTML-encoded.
					if(NavigationUrlField != "")
					{
						writer.AddAttribute(HtmlTextWriterAttribute.Tabindex,"1");
						writer.AddAttribute(HtmlTextWriterAttribute.Href, dr[NavigationUrlField].ToString());
						writer.RenderBeginTag(HtmlTextWriterTag.A);
						writer.WriteEncodedText(dr[DataTextField].ToString());	
						writer.RenderEndTag();
					}
					else 
						writer.WriteEncodedText(dr[DataTextField].ToString());

					writer.RenderEndTag();
					// The src resolves to basePath plus "Image=true", which OnLoad answers with
					// the embedded GIF.
					writer.Write(@"&nbsp;&nbsp;<IMG src=""[ThisPagePath]Image=true""> ".Replace("[ThisPagePath]", HttpUtility.HtmlAttributeEncode(basePath)));	
					// RemoveUpload gets this control's doc variable, hidden field ID and field
					// names; the row's key is carried in the link's value attribute.
					writer.AddAttribute(HtmlTextWriterAttribute.Onclick, 
						string.Format("javascript:RemoveUpload(this, {0}, \"{1}\", \"{2}\", \"{3}\")",ThisClientID+"doc", ThisClientID+"xmldata",DataTextField, DataValueField));
					writer.AddAttribute(HtmlTextWriterAttribute.Tabindex,"1");
					writer.AddAttribute(HtmlTextWriterAttribute.Value, dr[DataValueField].ToString());
					writer.AddAttribute(HtmlTextWriterAttribute.Href,"javascript:;");
					writer.RenderBeginTag(HtmlTextWriterTag.A);
					writer.Write("删除");
					writer.RenderEndTag();
					writer.RenderEndTag();
					writer.RenderEndTag();
				}
			}
     		//渲染上传文件框
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.RenderBeginTag(HtmlTextWriterTag.Nobr);
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "file");
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ThisClientID);
			writer.AddAttribute(HtmlTextWriterAttribute.Name, ThisClientID);
			writer.AddAttribute(HtmlTextWriterAttribute.Style, string.Format("width:{0}",Width));
			// Picking a file calls this control's ChooseFile, which builds the next input from the
			// script written in RenderBeginTag.
			writer.AddAttribute(HtmlTextWriterAttribute.Onchange, ThisClientID+"ChooseFile()");
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();			
			writer.RenderEndTag();
			writer.RenderEndTag();
		}
		#endregion
	}
	

	#region MultiUploader设计器扩展代码
	/// <summary>
	/// FileInput向导类
	/// </summary>
	
	public class MultiUploaderDesigner : System.Web.UI.Design.WebControls.PanelDesigner
	{
		public override bool AllowResize
		{
			get{return true;}
		}

		public MultiUploaderDesigner():base()
		{
			// Marks the panel's design surface as not editable, so child content cannot be added
			// in the designer.
			ReadOnly = true;
		}
		
		public override string GetDesignTimeHtml()
		{
			MultiUploader mu = (MultiUploader)Component;
			HtmlInputFile input = new HtmlInputFile();
			// Sets the style width to the control's numeric Width value minus one, e.g. 300 gives
			// "width:299".
			input.Attributes["style"] = string.Format("width:{0}",mu.Width.Value - 1);
			StringWriter sw = new StringWriter();
			HtmlTextWriter htw = new HtmlTextWriter(sw);
			input.RenderControl(htw);
			return sw.ToString();
		}
	}
	#endregion
}
