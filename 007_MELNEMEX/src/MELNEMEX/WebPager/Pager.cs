/*
 * A paging control for ASP.NET Web Forms that runs a SQL query through a PagerDataAccess helper
 * and binds one page of rows to a sibling data control named by BindControlID. Setting SQL counts
 * the records and binds the first page to show. OnLoad rebuilds the info label, page-size list,
 * go-to box and navigation buttons on every request. Clicks on those controls reach linkPage_Click
 * or ddlPagerSize_SelectedIndexChanged, and these assign CurrentPage. That setter clamps the page,
 * writes it to a cookie and view state, rebinds the data, refreshes the button states and the
 * Session slot, and raises PageChanged. Page number and page size are kept in view state, in the
 * "CurrentPage" and "PageRecords" cookies and, when StartPageID is set, in Session.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Data;
using System.IO;
using App.Cookies;
using DataGridExport;
using PagerAccess;

namespace MELNEMEX.WebPager
{
    /// <summary>
    /// 表示自定义分页导航控件。
    /// </summary>
    [DefaultProperty("Text")]
    [ToolboxData("<{0}:Pager runat=server ></{0}:Pager>")]
    public partial class Pager : WebControl, INamingContainer
    {
        #region 定义公开事件
        /// <summary> 
        /// 当前页发生更改事件
        /// </summary> 
        public event PageChangedEventHandler PageChanged;
        #endregion

        #region 声明数据类型
        /// <summary>
        /// 为 PageChanged 事件提供数据
        /// </summary>
        public class PageChangedEventArgs : EventArgs
        {
            #region 声明变量

            private int pNewPage;

            #endregion

            #region 定义公开函数
            /// <summary> 
            /// 实例化页面改变事件参数
            /// </summary> 
            /// <param name="p_NewPage">新页号</param>
            public PageChangedEventArgs(int p_NewPage)
            {
                pNewPage = p_NewPage;
            }
            #endregion

            #region 定义公开属性
            /// <summary> 
            /// 当前新页号
            /// </summary> 
            public int NewPage
            {
                get { return pNewPage; }
            }
            #endregion
        }
        #endregion

        #region 定义公开属性

        /// <summary>
        /// 要绑定的数据显示控件的ID。
        /// </summary>
        [Category("分页")]
        [Description("要绑定的数据显示控件的ID。")]
        public string BindControlID
        {
            get
            {
                return (string)ViewState["BindControlID"];
            }
            set
            {
                ViewState["BindControlID"] = value;
                // Drop the cached control so that the next read of BindControl searches again
                // under the new ID.
                this._BindControl = null;
            }
        }

        /// <summary>
        /// 获取当前页的页号
        /// </summary>
        [Browsable(false)]
        public int CurrentPage
        {
            get
            {
                // View state comes first. If it holds no page, the "CurrentPage" cookie is used,
                // and if that is missing too the result is 0. A cookie value that is not an
                // integer makes Convert.ToInt32 throw.
                string paramCurrentPage = ViewState["CurrentPage"] != null ? ViewState["CurrentPage"].ToString() : "";
                int currentPage;
                if (string.IsNullOrEmpty(paramCurrentPage))
                {
                    paramCurrentPage = PageCookies.GetCookie(this.Page, "CurrentPage");
                }

                if (!string.IsNullOrEmpty(paramCurrentPage))
                {
                    currentPage = Convert.ToInt32(paramCurrentPage);
                }
                else
                {
                    currentPage = 0;
                }      
          
                return currentPage;
            }
            set
            {
                int pageCount = GetPageCount();
                // Clamps into 1..page count. With 3 pages, 0 becomes 1 and int.MaxValue becomes 3.
                // With no records the page count is 0, so any value becomes 0.
                int currentPage = Math.Min(Math.Max(value, 1), pageCount);
                PageCookies.SetCookie(this.Page, "CurrentPage", currentPage.ToString());
                // This must be written before UpdatePageBarInfo, which reads the CurrentPage
                // property for the info label.
                ViewState["CurrentPage"] = currentPage;

                // Rebinding, the button-state refresh, the Session update and the event all use
                // the clamped page, not the requested value.
                BindData(currentPage);
                this.UpdatePageBarInfo(currentPage);
                this.UpdateStartPageID(currentPage);
                OnPageChanged(this, new PageChangedEventArgs(currentPage));
            }
        }

        /// <summary>
        /// 按钮图片的基础路径
        /// </summary>
        [DefaultValue(null)]
        [Description("按钮图片的基础路径")]
        [Category("样式")]
        public string ImageBasePath
        {
            get
            {
                // An unset path reads as an empty string, so Path.Combine in OnLoad always gets a
                // non-null argument.
                string path = "";
                if (ViewState["ImageBasePath"] != null)
                {
                    path = (string)ViewState["ImageBasePath"];
                }
                return path;
            }
            set
            {
                ViewState["ImageBasePath"] = value;
            }
        }

        /// <summary>
        /// [首页]按钮图片的文件名
        /// </summary>
        [Category("样式")]
        [DefaultValue(null)]
        [Description("[首页]按钮图片的文件名")]
        public string FirstImagePath
        {
            get
            {
                string path = "";
                if (ViewState["FirstImagePath"] != null)
                {
                    path = (string)ViewState["FirstImagePath"];
                }
                return path;
            }
            set
            {
                ViewState["FirstImagePath"] = value;
            }
        }

        /// <summary>
        /// [下一页]按钮图片的文件名
        /// </summary>
        [Category("样式")]
        [DefaultValue(null)]
        [Description("[下一页]按钮图片的文件名")]
        public string NextImagePath
        {
            get
            {
                string path = "";
                if (ViewState["NextImagePath"] != null)
                {
                    path = (string)ViewState["NextImagePath"];
                }
                return path;
            }
            set
            {
                ViewState["NextImagePath"] = value;
            }
        }

        /// <summary>
        /// [上一页]按钮图片的文件名
        /// </summary>
        [Category("样式")]
        [DefaultValue(null)]
        [Description("[上一页]按钮图片的文件名")]
        public string PreviousImagePath
        {
            get
            {
                string path = "";
                if (ViewState["PreviousImagePath"] != null)
                {
                    path = (string)ViewState["PreviousImagePath"];
                }
                return path;
            }
            set
            {
                ViewState["PreviousImagePath"] = value;
            }
        }

        /// <summary>
        /// [尾页]按钮图片的文件名
        /// </summary>
        [Category("样式")]
        [DefaultValue(null)]
        [Description("[尾页]按钮图片的文件名")]
        public string LastImagePath
        {
            get
            {
                string path = "";
                if (ViewState["LastImagePath"] != null)
                {
                    path = (string)ViewState["LastImagePath"];
                }
                return path;
            }
            set
            {
                ViewState["LastImagePath"] = value;
            }
        }

        /// <summary>
        /// [GO]按钮图片的文件名
        /// </summary>
        [Category("样式")]
        [DefaultValue(null)]
        [Description("[GO]按钮图片的文件名")]
        public string GoImagePath
        {
            get
            {
                string path = "";
                if (ViewState["GoImagePath"] != null)
                {
                    path = (string)ViewState["GoImagePath"];
                }
                return path;
            }
            set
            {
                ViewState["GoImagePath"] = value;
            }
        }

        /// <summary>
        /// [导出]按钮图片的文件名
        /// </summary>
        [Category("样式")]
        [DefaultValue(null)]
        [Description("[导出]按钮图片的文件名")]
        public string ExportImagePath
        {
            get
            {
                string path = "";
                if (ViewState["ExportImagePath"] != null)
                {
                    path = (string)ViewState["ExportImagePath"];
                }
                return path;
            }
            set
            {
                ViewState["ExportImagePath"] = value;
            }
        }

        /// <summary>
        /// 是否显示 [导出到Excel] 按钮
        /// </summary>
        [Category("分页")]
        [DefaultValue(true)]
        [Description("是否显示 [导出到Excel] 按钮")]
        public bool ExportEnabled
        {
            get
            {
                // When nothing has been stored, the export button is shown.
                bool result = true;
                if (ViewState["ExportEnabled"] != null)
                {
                    result = (bool)ViewState["ExportEnabled"];
                }
                return result;
            }
            set
            {
                ViewState["ExportEnabled"] = value;
            }
        }

        /// <summary>
        /// 在页码列表中显示的页码总数。
        /// </summary>
        [Category("分页")]
        [DefaultValue(10)]
        [Description("在页码列表中显示的页码总数。")]
        public int PageBarPages
        {
            get
            {
                int barPageNum = 10;
                if (ViewState["PageBarPages"] != null)
                {
                    barPageNum = (int)ViewState["PageBarPages"];
                }
                return barPageNum;
            }
            set
            {
                ViewState["PageBarPages"] = value;
            }
        }

        /// <summary>
        /// 获取或设置一页中的记录总数。
        /// </summary>
        [Category("分页")]
        [DefaultValue(20)]
        [Description("一页中的记录总数。")]
        public int PageRecords
        {
            get
            {
                int pageSize = 20;
                // View state overrides the cookie, and the cookie overrides the default. For
                // example, cookie "30" with no view state gives 30, and a view state value of 10
                // gives 10 whatever the cookie holds.
                string paramPageSize = PageCookies.GetCookie(this.Page, "PageRecords");
                if (!string.IsNullOrEmpty(paramPageSize))
                {
                    pageSize = Convert.ToInt32(paramPageSize);
                }

                if (ViewState["PageRecords"] != null)
                {
                    pageSize = (int)ViewState["PageRecords"];
                }
                return pageSize;
            }
            set
            {
                ViewState["PageRecords"] = value;
            }
        }

        /// <summary>
        /// 是否使用图片作为分页按钮
        /// </summary>
        [Description("是否使用图片作为分页按钮")]
        [Category("样式")]
        [DefaultValue(true)]
        public bool ImageButtonEnabled
        {
            get
            {
                bool iMBtnEnabled = true;
                if (ViewState["ImageButtonEnabled"] != null)
                {
                    iMBtnEnabled = (bool)ViewState["ImageButtonEnabled"];
                }
                return iMBtnEnabled;
            }
            set
            {
                ViewState["ImageButtonEnabled"] = value;
            }
        }

        /// <summary>
        /// 分页控件所在的Table CSS样式
        /// </summary>
        [DefaultValue(null)]
        [Description("分页控件所在的Table CSS样式")]
        [Category("样式")]
        public string TableCss
        {
            get
            {
                string css = "";
                if (ViewState["TableCss"] != null)
                {
                    css = (string)ViewState["TableCss"];
                }
                return css;
            }
            set
            {
                ViewState["TableCss"] = value;
            }
        }

        /// <summary>
        /// 分页控件页面信息部分的 CSS样式
        /// </summary>
        [Description("分页控件页面信息部分的 CSS样式")]
        [Category("样式")]
        [DefaultValue(null)]
        public string PageInfoCss
        {
            get
            {
                string css = "";
                if (ViewState["PageInfoCss"] != null)
                {
                    css = (string)ViewState["PageInfoCss"];
                }
                return css;
            }
            set
            {
                ViewState["PageInfoCss"] = value;
            }
        }

        /// <summary>
        /// 分页控件按钮部分的 CSS样式
        /// </summary>
        [Description("分页控件按钮部分的 CSS样式")]
        [DefaultValue(null)]
        [Category("样式")]
        public string PageButtonCss
        {
            get
            {
                string css = "";
                if (ViewState["PageButtonCss"] != null)
                {
                    css = (string)ViewState["PageButtonCss"];
                }
                return css;
            }
            set
            {
                ViewState["PageButtonCss"] = value;
            }
        }

        /// <summary>
        /// 分页控件图片部分的 CSS样式
        /// </summary>
        [DefaultValue(null)]
        [Description("分页控件图片部分的 CSS样式")]
        [Category("样式")]
        public string PageImageCss
        {
            get
            {
                string css = "";
                if (ViewState["PageImageCss"] != null)
                {
                    css = (string)ViewState["PageImageCss"];
                }
                return css;
            }
            set
            {
                ViewState["PageImageCss"] = value;
            }
        }

        /// <summary>
        /// 分页控件的参数集合
        /// </summary>
        [Browsable(false)]
        public PagerParameter[] PagerParameters
        {
            get
            {
                // Gives null when nothing has been stored. Because the array lives in view state,
                // PagerParameter must be serializable for it to persist across postbacks.
                PagerParameter[] pp = (PagerParameter[])ViewState["PagerParameters"];
                return pp;
            }
            set
            {
                ViewState["PagerParameters"] = value;
            }
        }

        /// <summary>
        /// 获取数据查询对象
        /// </summary>
        private PagerDataAccess _DbfPager
        {
            get
            {
                // Created once per control instance and given this control, then reused by
                // counting and paging calls.
                if (_Pager == null)
                {
                    _Pager = new PagerDataAccess(this);
                }
                return _Pager;
            }
        }

        /// <summary>
        /// 初始显示第几页的数据，默认显示第一页。
        /// </summary>
        [Category("分页")]
        [Description("初始显示第几页的数据，默认显示第一页。")]
        public int StartPage
        {
            get
            {
                // A nonzero page stored in Session wins. Otherwise the stored StartPage is used,
                // and if there is none the start page is 1.
                int orgPage = SessionStartPage;
                if (orgPage == 0)
                {
                    if (ViewState["StartPage"] != null)
                    {
                        return (int)ViewState["StartPage"];
                    }
                    else
                        return 1;
                }
                else
                {
                    return orgPage;
                }
            }
            set { ViewState["StartPage"] = value; }
        }

        /// <summary>
        /// 记录当前选择的页号Session键名，用于当跳转到其它页后再返回此页时，自动选择上次选择的页，该属性为空表示不记录当前选择页。
        /// </summary>
        [Category("分页")]
        [Description("记录当前选择的页号Session键名，用于当跳转到其它页后再返回此页时，自动选择上次选择的页，该属性为空表示不记录当前选择页。")]
        public string StartPageID
        {
            get
            {
                // string.Concat turns a missing entry into "", which keeps the Length checks in
                // SessionStartPage and UpdateStartPageID from failing.
                return string.Concat(ViewState["StartPageID"]);
            }
            set
            {
                ViewState["StartPageID"] = value;
            }
        }

        /// <summary>
        /// Session 中记录的页号，未记录时为0
        /// </summary>
        private int SessionStartPage
        {
            get
            {
                int page = 0;
                string key = StartPageID;
                // An empty key turns off the Session lookup and gives 0, which StartPage treats as
                // "nothing recorded".
                if (key.Length > 0)
                {
                    object value = this.Page.Session[key];
                    if (value != null)
                    {
                        // The Session entry must hold a boxed int, as UpdateStartPageID writes it.
                        // Any other type fails the cast.
                        page = (int)value;
                    }
                }
                return page;
            }
        }

        /// <summary>
        /// 查询排序字段名称集合，多个使用逗号分隔
        /// </summary>
        [Category("分页")]
        [Description("查询排序字段名称集合，多个使用逗号分隔")]
        [DefaultValue("")]
        public string SortFieldNames
        {
            get
            {
                // Reads as "" when nothing has been set.
                return string.Concat(ViewState["SortFieldNames"]);
            }
            set
            {
                ViewState["SortFieldNames"] = value.Trim();
            }
        }

        /// <summary>
        /// 下拉选择排序字段的排序类型，默认为true（升序）
        /// </summary>
        [Category("分页")]
        [DefaultValue(true)]
        [Description("下拉选择排序字段的排序类型，默认为true（升序）")]
        public bool SortFieldAscend
        {
            get
            {
                //默认为升序
                bool sortFieldAscend = true;
                if (ViewState["SortFieldAscend"] != null)
                {
                    sortFieldAscend = (bool)ViewState["SortFieldAscend"];
                }
                return sortFieldAscend;
            }
            set
            {
                ViewState["SortFieldAscend"] = value;
            }
        }

        /// <summary>
        /// 查询语句
        /// </summary>
        [Category("分页")]
        [DefaultValue("")]
        [Description("查询语句")]
        public string SQL
        {
            get
            {
                // An unset or empty query throws here, so Refresh cannot run before SQL has been
                // assigned.
                string strSQL = string.Concat(ViewState["SQL"]);
                if (strSQL.Length == 0)
                {
                    throw new Exception("分页SQL不能为空");
                }
                return strSQL;
            }
            set
            {
                if (value.Length == 0)
                {
                    throw new Exception("分页SQL不能为空");
                }
                ViewState["SQL"] = value;
                // The total record count is stored in view state before any page count is derived,
                // because GetPageCount divides it by PageRecords.
                SetRecordCount(_DbfPager.CountRecords(value));
                int page = 1;
                // On postback the page comes from the cookie, clamped to the new page count so a
                // query with fewer rows does not land past its last page. On first load the page
                // is StartPage (the page kept in Session when StartPageID is set), at least 1 and
                // clamped to the page count, which gives 0 when there are no records.
                string paramCurrentPage = PageCookies.GetCookie(this.Page, "CurrentPage");
                if (!string.IsNullOrEmpty(paramCurrentPage))
                {
                    page = Convert.ToInt32(paramCurrentPage);
                }
                if (this.Page.IsPostBack)
                {
                    page = Math.Min(Math.Max(page, 1), GetPageCount());
                    this.UpdateStartPageID(page);
                    ViewState["CurrentPage"] = page;
                    BindData(page);
                    // OnLoad rebuilds the buttons and the info label for the new record count.
                    // UpdatePageBarInfo must come after it, because it writes into the controls
                    // OnLoad creates.
                    OnLoad(new EventArgs());
                    UpdatePageBarInfo(page);
                }
                else
                {
                    const int defaultPage = 1;
                    page = Math.Max(StartPage, defaultPage);
                    page = Math.Min(page, GetPageCount());
                    ViewState["CurrentPage"] = page;
                    BindData(page);
                }
                // Both branches raise PageChanged with the page that was bound, which can be 0
                // when the query returns no rows.
                OnPageChanged(this, new PageChangedEventArgs(page));
            }
        }

        #endregion

        #region 定义成员变量

        /// <summary>
        /// Navigation buttons and the page-size list, keyed by control ID. UpdatePageBarInfo looks
        /// them up by these keys and skips its work while the table is empty.
        /// </summary>
        private Hashtable _PageButtons = new Hashtable();
        /// <summary>
        /// Page-number links keyed by ID. UpdatePageBarInfo expects the keys "1" to PageBarPages
        /// and relabels them in place.
        /// </summary>
        private Hashtable _GoButtons = new Hashtable();
        private Hashtable _PageInfoLabels = new Hashtable();

        /// <summary>
        /// Cached result of the BindControl lookup. It is reset when BindControlID changes.
        /// </summary>
        private Control _BindControl;
        /// <summary>
        /// Re-created by each OnLoad. GotoButton reads it, and UpdatePageBarInfo writes the current
        /// page into it.
        /// </summary>
        private TextBox gotoPageText;
        private PagerDataAccess _Pager;
        private Label lblPageInfo;


        #endregion

        #region 定义成员方法
        /// <summary> 
        /// 绑定数据
        /// </summary> 
        /// <param name="CurrentPage">新页号</param>
        private void BindData(int CurrentPage)
        {
            // Fetches the rows of the given page from the query. The control's own paging settings
            // are not used.
            DataTable dtPager = _DbfPager.GetPage(CurrentPage);
            // Reflection lets any control with a public DataSource property be bound, whether a
            // DataGrid, a GridView or a Repeater. A control without that property makes
            // GetProperty return null and the call fails.
            System.Reflection.MethodInfo p_mi = BindControl.GetType().GetProperty("DataSource").GetSetMethod();
            p_mi.Invoke(BindControl, new object[] { dtPager });
            BindControl.DataBind();
        }

        /// <summary> 
        /// 当用户点击页码按钮的事件处理
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void linkPage_Click(object sender, EventArgs e)
        {
            // The sender's ID selects the action. Page-number links carry their target page in
            // their Text.
            string id = ((WebControl)sender).ID;
            if (id != null)
            {
                switch (id)
                {
                    case "FirstButton":
                        {
                            CurrentPage = 1;
                            break;
                        }

                    case "PreviousButton":
                        {
                            // Reads the current page, subtracts 1 and assigns it through the
                            // setter, which clamps. From page 1 the request is 0, which becomes 1
                            // again.
                            CurrentPage--;
                            break;
                        }

                    case "NextButton":
                        {
                            CurrentPage++;
                            break;
                        }

                    case "LastButton":
                        {
                            // int.MaxValue is clamped by the setter down to the last page.
                            CurrentPage = int.MaxValue;
                            break;
                        }

                    case "PrevBarButton":
                        {
                            // Jumps to the last page of the previous block. With 10 pages per
                            // block on page 23, the block index is 3 and the target is 20. On the
                            // first block the target is 0, which the setter clamps to 1.
                            CurrentPage = (GetPageBarIndex() - 1) * PageBarPages;
                            break;
                        }

                    case "NextBarButton":
                        {
                            // Jumps to the first page of the next block. Page 23 with 10 pages per
                            // block gives 31, which is clamped to the page count if that is
                            // smaller.
                            CurrentPage = GetPageBarIndex() * PageBarPages + 1;
                            break;
                        }

                    case "GotoButton":
                        {
                            try
                            {
                                // Text that is not a number is ignored and the page stays as it
                                // was. A number out of range is clamped by the setter; an error
                                // reading the page is not hidden.
                                CurrentPage = int.Parse(gotoPageText.Text);
                            }
                            catch (FormatException) { }
                            catch (OverflowException) { }
                            break;
                        }

                    case "ExportButton":
                        {
                            // Exports the grid returned by GetBindDataGrid. If no DataGrid is
                            // found, that is a new, empty grid.
                            DataGridExporter.ExportGrid(GetBindDataGrid());
                            // Reassigning the same page runs the setter again, so the data is
                            // rebound, the buttons are refreshed and PageChanged is raised after
                            // the export.
                            CurrentPage = CurrentPage;
                            break;
                        }
                    default:
                        {
                            // Any other ID is taken to be a page-number link whose Text is the
                            // page number. Text that is not a number makes int.Parse throw.
                            CurrentPage = int.Parse(((LinkButton)sender).Text);
                            break;
                        }
                }
            }
            else
            {
                CurrentPage = int.Parse(((LinkButton)sender).Text);
            }
        }

        /// <summary> 
        /// 生成一个按钮
        /// </summary> 
        /// <param name="ID">按钮的ID</param>
        /// <param name="Text">按钮上显示的文本</param>
        /// <returns></returns>
        private Button CreateButton(string ID, string Text)
        {
            Button button = new Button();
            button.ID = ID;
            button.Text = Text;

            button.Style.Add("color", "blue");
            button.Click += new EventHandler(linkPage_Click);
            // Hashtable.Add throws on a duplicate ID, which is why OnLoad clears the tables before
            // building the buttons again.
            _PageButtons.Add(ID, button);

            return button;
        }

        /// <summary>
        /// 创建一个分页按钮
        /// </summary>
        /// <param name="id">按钮ID</param>
        /// <param name="toolTip">按钮提示文本</param>
        /// <param name="imageUrl">按钮图片的URL。如果为null,则返回一个带文字的按钮</param>
        /// <returns></returns>
        private WebControl CreatePageButton(string id, string toolTip, string imageUrl)
        {
            // The path comes from Path.Combine of ImageBasePath and the file name, so when both
            // are empty it is empty and a text Button is created instead.
            if (ImageButtonEnabled && !string.IsNullOrEmpty(imageUrl))
            {
                ImageButton button = new ImageButton();
                button.ID = id;
                button.ToolTip = toolTip;
                button.ImageUrl = imageUrl;

                // A CSS class, when one is set, replaces the inline border reset.
                if (!string.IsNullOrEmpty(PageImageCss))
                {
                    button.CssClass = PageImageCss;
                }
                else
                {
                    button.Style.Add("border-style", "none");
                }
                // linkPage_Click takes a plain EventArgs, and delegate contravariance lets it
                // handle ImageClickEventArgs too.
                button.Click += new ImageClickEventHandler(linkPage_Click);
                _PageButtons.Add(id, button);
                return button;
            }
            else
            {
                return CreateButton(id, toolTip);
            }
        }

        /// <summary> 
        /// 生成一个链接按钮
        /// </summary> 
        /// <param name="ID">按钮的ID</param>
        /// <param name="Text">按钮上显示的文本</param>
        /// <returns></returns>
        private LinkButton CreateLinkButton(string ID, string Text)
        {
            LinkButton link = new LinkButton();
            link.ID = ID;
            link.Text = Text;

            link.Style.Add("color", "red");
            link.Click += new EventHandler(linkPage_Click);
            // The link goes into _GoButtons, the table that UpdatePageBarInfo relabels, and not
            // into _PageButtons.
            _GoButtons.Add(ID, link);

            return link;
        }

        /// <summary>
        /// 获取要绑定的数据显示控件
        /// </summary>
        private Control BindControl
        {
            get
            {
                if (_BindControl == null)
                {
                    // The lookup goes through the parent's naming container, so the data control
                    // has to sit in the same container as the pager.
                    _BindControl = this.Parent.FindControl(BindControlID);
                    if (_BindControl == null)
                    {
                        throw new NullReferenceException("未找到要绑定的数据显示控件");
                    }
                }
                return _BindControl;
            }
        }

        /// <summary>
        /// 获取要绑定的数据表格控件，找不到时返回一个新的表格
        /// </summary>
        private DataGrid GetBindDataGrid()
        {
            DataGrid datagrid=null;
            // Only the parent's direct children are searched. The search stops at the first ID
            // match, even when that control is not a DataGrid.
            foreach (Control bc in Parent.Controls)
            {
                if (bc.ID==BindControlID)
                {
                    if (bc is DataGrid)
                    {
                        datagrid = (DataGrid)bc;
                    }
                    break;
                }
            }
            // If nothing is found, an empty grid with a bold header is returned, so the export
            // call always receives a grid.
            if (datagrid==null)
            {
                datagrid = new DataGrid();
                datagrid.HeaderStyle.Font.Bold = true;
            }
            return datagrid;
        }

        /// <summary>
        /// 读取视图状态中的值
        /// </summary>
        internal object GetViewState(string key)
        {
            // Gives other types in the assembly read access to this control's view state.
            return ViewState[key];
        }

        /// <summary>
        /// 设置视图状态中的值
        /// </summary>
        internal void SetViewState(string key, object value)
        {
            ViewState[key] = value;
        }

        /// <summary>
        /// 获取记录总数
        /// </summary>
        internal int GetRecordCount()
        {
            int count = 0;
            if (ViewState["RecordCount"] != null)
            {
                // Returns 0 until SetRecordCount has been called, which gives a page count of 0.
                count = (int)ViewState["RecordCount"];
            }
            return count;
        }

        /// <summary>
        /// 设置记录总数
        /// </summary>
        internal void SetRecordCount(int value)
        {
            ViewState["RecordCount"] = value;
        }

        /// <summary>
        /// 获取当前页所在的页码列表序号
        /// </summary>
        private int GetPageBarIndex()
        {
            // Computes ceil(page / pages per block). Page 23 with 10 per block gives 3, and page
            // 20 gives 2.
            return Convert.ToInt32(Math.Ceiling((double)CurrentPage / (double)PageBarPages));
        }

        /// <summary>
        /// 获取总页数
        /// </summary>
        private int GetPageCount()
        {
            // Computes ceil(records / page size). 45 records at 20 per page gives 3. With the
            // "all" size of int.MaxValue, any nonzero count gives 1 page.
            return Convert.ToInt32(Math.Ceiling((double)GetRecordCount() / (double)PageRecords));
        }

        /// <summary> 
        /// 生成每页记录数的下拉列表控件
        /// </summary> 
        private DropDownList AddGoToDropDown()
        {
            DropDownList ddlPagerSize = new DropDownList();
            ddlPagerSize.AutoPostBack = true;
            ddlPagerSize.ID = "ddlPagerSize";
            ddlPagerSize.Items.Add("10");
            ddlPagerSize.Items.Add("20");
            ddlPagerSize.Items.Add("30");
            // "All" is stored as int.MaxValue, so every record fits on one page.
            ddlPagerSize.Items.Add(new ListItem("全部", int.MaxValue.ToString()));

            // The cookie is preferred. If it is missing, the current PageRecords is used, which
            // can itself come from view state.
            string paramPageSize = PageCookies.GetCookie(this.Page, "PageRecords");
            if (string.IsNullOrEmpty(paramPageSize))
            {
                paramPageSize = PageRecords.ToString();
            }

            if (!string.IsNullOrEmpty(paramPageSize))
            {
                ListItem li = ddlPagerSize.Items.FindByValue(paramPageSize);
                if (li != null)
                {
                    // All items are deselected first, because a DropDownList with more than one
                    // selected item throws when it renders.
                    ddlPagerSize.SelectedIndex = -1;
                    li.Selected = true;
                    // A cookie value that appears in the list is also saved to view state. A value
                    // not in the list, such as 25, changes neither the selection nor PageRecords.
                    PageRecords = Convert.ToInt32(paramPageSize);
                }
            }
            // The list posts back by itself through AutoPostBack, and this handler runs after
            // OnLoad has re-created it.
            ddlPagerSize.SelectedIndexChanged += new EventHandler(ddlPagerSize_SelectedIndexChanged);
            _PageButtons.Add("ddlPagerSize", ddlPagerSize);
            return ddlPagerSize;
        }

        private void ddlPagerSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            DropDownList dropDown = sender as DropDownList;
            string selectedValue = dropDown.SelectedValue;
            if (!string.IsNullOrEmpty(selectedValue))
            {
                // The new size is saved to the cookie so that the page size holds on later
                // requests.
                PageCookies.SetCookie(this.Page, "PageRecords", selectedValue);
                int pageSize = Convert.ToInt32(selectedValue);
                PageRecords = pageSize;
                // The page goes back to 1 because the old page number may not exist under the new
                // size. The setter computes the page count with the size just set.
                CurrentPage = 1;
            }
        }

        /// <summary> 
        /// 显示页面信息
        /// </summary> 
        protected override void OnLoad(EventArgs e)
        {

            // All child controls and lookup tables are rebuilt on every load. Their IDs stay the
            // same, so postback events still reach the re-created buttons.
            this.Controls.Clear();
            _PageButtons.Clear();
            _GoButtons.Clear();
            _PageInfoLabels.Clear();
            Table outTable = new Table();
            outTable.CssClass = TableCss;
            outTable.BorderWidth = Unit.Pixel(0);
            outTable.CellSpacing = 0;
            outTable.CellPadding = 0;
            outTable.Width = Unit.Percentage(100);
            this.Controls.Add(outTable);
            TableRow tableRow = new TableRow();
            outTable.Rows.Add(tableRow);

            TableCell tableCell = new TableCell();
            if (!string.IsNullOrEmpty(PageInfoCss))
            {
                tableCell.CssClass = PageInfoCss;
            }
            else
            {
                tableCell.Style.Add(HtmlTextWriterStyle.Width, "300px");
                tableCell.Style.Add(HtmlTextWriterStyle.PaddingLeft, "8px");

                tableCell.HorizontalAlign = HorizontalAlign.Left;
            }
            // The label shows the current page, the page count and the record count.
            // UpdatePageBarInfo rewrites it with the same format.
            int pageCount = GetPageCount();
            lblPageInfo = new Label();
            string info = string.Format("第{0}页/共{1}页/共{2}记录 &nbsp;", CurrentPage, pageCount, GetRecordCount());
            lblPageInfo.Text = info;
            tableCell.Controls.Add(lblPageInfo);
            tableRow.Cells.Add(tableCell);

            // A warning is added only when there are more than 50 pages.
            if (pageCount > 50)
            {
                Label warnLabel = new Label();
                warnLabel.ForeColor = Color.Red;
                warnLabel.Text = @" <FONT color='red'>页数过多，使用分页控件将导致页面缓慢，建议使用其它分页方式</FONT>";
                tableCell.Controls.Add(warnLabel);
            }

            tableCell = new TableCell();
            if (!string.IsNullOrEmpty(PageButtonCss))
            {
                tableCell.CssClass = PageButtonCss;
            }
            else
            {
                tableCell.Style.Add(HtmlTextWriterStyle.Width, "500px");
                tableCell.Style.Add(HtmlTextWriterStyle.PaddingRight, "6px");
                tableCell.Style.Add(HtmlTextWriterStyle.PaddingLeft, "6px");
                tableCell.HorizontalAlign = HorizontalAlign.Right;
            }

            Label label1 = new Label();
            label1.Text = @"转到";
            tableCell.Controls.Add(label1);
            // The page-size list is built here, and building it can write the cookie's size into
            // PageRecords.
            DropDownList dropDownList = AddGoToDropDown();
            tableCell.Controls.Add(dropDownList);
            label1 = new Label();
            label1.Text = @"页";
            tableCell.Controls.Add(label1);

            // The go-to box is kept in a field so that linkPage_Click and UpdatePageBarInfo can
            // reach the instance created in this load.
            gotoPageText = new TextBox();
            gotoPageText.ID = "gotoPageText";
            gotoPageText.MaxLength = 10;
            gotoPageText.Style.Add("width", "48px");
            tableCell.Controls.Add(gotoPageText);
            label1 = new Label();
            label1.Text = @"页 &nbsp;";
            tableCell.Controls.Add(label1);

            // Each button's ID is the key linkPage_Click switches on and the key UpdatePageBarInfo
            // uses to find it.
            tableCell.Controls.Add(CreatePageButton("GotoButton", @"GO", Path.Combine(ImageBasePath, GoImagePath)));
            tableCell.Controls.Add(new LiteralControl("&nbsp;"));
            tableCell.Controls.Add(CreatePageButton("FirstButton", @"首页", Path.Combine(ImageBasePath, FirstImagePath)));
            tableCell.Controls.Add(new LiteralControl("&nbsp;"));
            tableCell.Controls.Add(CreatePageButton("PreviousButton", @"上一页", Path.Combine(ImageBasePath, PreviousImagePath)));
            tableCell.Controls.Add(new LiteralControl("&nbsp;"));
            tableCell.Controls.Add(CreatePageButton("NextButton", @"下一页", Path.Combine(ImageBasePath, NextImagePath)));
            tableCell.Controls.Add(new LiteralControl("&nbsp;"));
            tableCell.Controls.Add(CreatePageButton("LastButton", @"尾页", Path.Combine(ImageBasePath, LastImagePath)));
            tableCell.Controls.Add(new LiteralControl("&nbsp;"));

            // No export button is created when exporting is disabled, so no click can reach the
            // export case.
            if (ExportEnabled) tableCell.Controls.Add(CreatePageButton("ExportButton", @"导出到Excel", Path.Combine(ImageBasePath, ExportImagePath)));
            tableRow.Cells.Add(tableCell);
            // On postbacks the button states are refreshed by whatever sets the page: the
            // CurrentPage setter, the SQL setter or Refresh.
            if (!Page.IsPostBack)
            {
                UpdatePageBarInfo(CurrentPage);
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// 触发 PageChanged 事件
        /// </summary> 
        private void OnPageChanged(object sender, PageChangedEventArgs e)
        {
            // The event is raised only when a handler is attached.
            if (PageChanged != null)
                PageChanged(sender, e);
        }

        /// <summary> 
        /// 刷新
        /// </summary> 
        public void Refresh()
        {
            int oldRecords = GetRecordCount();
            // Recounts the records with the stored query. The SQL getter throws if no query has
            // been set.
            SetRecordCount(_DbfPager.CountRecords(SQL));

            // This page count comes from the record count just stored. The current page is clamped
            // into it, so page 5 becomes 4 when 100 records at 20 per page shrink to 70.
            int oldPageCount = GetPageCount();
            int orgPage = CurrentPage;
            int currentPage = Math.Min(Math.Max(orgPage, 1), oldPageCount);
            ViewState["CurrentPage"] = currentPage;
            this.BindData(currentPage);

            // The layout is rebuilt only when the record count changed, because the info label and
            // the button states depend on it.
            if (oldRecords != GetRecordCount()) this.OnLoad(new EventArgs());

            this.UpdatePageBarInfo(currentPage);

            // The Session slot is updated and PageChanged raised only when clamping moved the
            // page. A same-page refresh rebinds without raising the event.
            if (orgPage != currentPage)
            {
                this.UpdateStartPageID(currentPage);
                this.OnPageChanged(this, new PageChangedEventArgs(currentPage));
            }
        }

        /// <summary>
        /// 更新页面信息栏
        /// </summary>
        /// <param name="currentPage"></param>
        private void UpdatePageBarInfo(int currentPage)
        {
            // Returns at once when OnLoad has not built the buttons yet, since the lookups below
            // would otherwise find nothing.
            if (_PageButtons.Count < 1)
                return;

            // First and Previous are enabled only above page 1.
            bool b = currentPage > 1;
            ((WebControl)_PageButtons["PreviousButton"]).Enabled = b;
            ((WebControl)_PageButtons["FirstButton"]).Enabled = b;

            int pageCount = GetPageCount();

            // Next and Last are enabled only below the last page. With no records, the page count
            // is 0 and they are disabled.
            b = currentPage < pageCount;

            ((WebControl)_PageButtons["NextButton"]).Enabled = b;
            ((WebControl)_PageButtons["LastButton"]).Enabled = b;

            string tempText = currentPage.ToString();
            gotoPageText.Text = tempText;

            // This reads the CurrentPage property, which every caller has already written to view
            // state, so it matches the parameter.
            string info = string.Format("第{0}页/共{1}页/共{2}记录 &nbsp;", CurrentPage, pageCount, GetRecordCount());
            lblPageInfo.Text = info;

            #region 页码列表控件
            //页码按钮列表

            if (_GoButtons.Count > 0)
            {
                int pageBarPages = PageBarPages;
                // Page 23, 10 per block and 25 pages give block 3, links labelled 21 to 30, an end
                // page of 25, and links 26 to 30 hidden.
                int pageBarIndex = Convert.ToInt32(Math.Ceiling((double)currentPage / (double)pageBarPages));
                int pRecno = (pageBarIndex - 1) * pageBarPages + 1;
                int endPage = Math.Min(pageBarIndex * pageBarPages, pageCount);
                for (int i = 1; i <= pageBarPages; i++)
                {
                    // The links are looked up by the keys "1" to PageBarPages, so every key in
                    // that range must be present in _GoButtons.
                    LinkButton link = (LinkButton)_GoButtons[i.ToString()];
                    link.Text = pRecno.ToString();
                    if (pRecno > endPage)
                    {
                        link.Visible = false;
                    }
                    else
                    {
                        link.Visible = true;
                    }
                    // The link whose label matches the current page is shown in bold.
                    if (link.Text == tempText)
                    {
                        link.Font.Bold = true;
                    }
                    else
                        link.Font.Bold = false;

                    pRecno++;
                }
            }
            #endregion
        }

        /// <summary>
        /// 更新记录起始ID Session 记录器
        /// </summary>
        /// <param name="value"></param>
        private void UpdateStartPageID(int value)
        {
            string key = StartPageID;
            // An empty StartPageID turns off the Session record, so StartPage falls back to view
            // state or 1.
            if (key.Length > 0)
            {
                this.Page.Session[key] = value;
            }
        }
        #endregion
    }



}
