/*
 * Builds a grid of search inputs, one label cell and one input cell per configured field, and
 * turns the entered values into an SQL filter for a pager, mostly as named parameters. The field
 * list is read from the session and the input controls are rebuilt from it in CreateChildControls.
 * Remembered values are restored from cookie state right after the rebuild. Reading OutSQL walks
 * the built table and asks each filter control for its field, operator and value, collecting
 * PagerParameter objects alongside the condition text; PagerParameters exposes that list. Clicks
 * on the search or reset button raise OutSQLValueChanged with the text, then save the input values
 * through CookieStateStore.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Drawing;
using System.Reflection;
using System.IO;
using System.Data.Common;
using System.ComponentModel;
using MELNEMEX.WebPager;
using SearchFilterModels;
using StateCookies;
using SelectControls;
using RangeFilters;
using SearchHelpers;
using SearchControls;

namespace MELNEMEX.SearchControl
{
    /// <summary>
    /// 数据查询控件。
    /// </summary>
    [ToolboxData("<{0}:SearchControl runat=\"server\" width=\"80%\"></{0}:SearchControl>"),
    DefaultProperty("Text")]
    public class SearchControl : WebControl
    {
        //所有下拉的显示的初始值
        private const string ALL_VALUE = "--所有--";
        //动态创建的控件ID前缀
        public const string SEARCH_CONTROL_NAME_PRFFIX = "SCL_";
        //用于Session数据时的标记
        private const string SEARCH_CONTROL_NAME_KEY = "SearchControl";
        //添加时间控件的js的路径
        private const string DATE_JS = "MELNEMEX.SearchControl.WindowsCalendar.js";
        //按钮
        private WebControl[] _appendedButtons = null;
        //是否第一次加载
        private bool IsFirstLoad = false;
        //动态创建的控件列表
        private ArrayList _param_Controls = new ArrayList();
        //输出的SQL值
        private string _outSQL = string.Empty;
        //动态创建的存放所有控件的Table
        private Table topTable = new Table();
        //存储生成的Key值，防止重名
        private Dictionary<string, string> _keys = new Dictionary<string, string>();

        //增加按钮事件
        public event AddNewHandler OnAddNew;
        //删除按钮事件
        public event DeleteHandler OnDelete;
        //输出SQL值变化事件
        public event OutSQLChangedHandle OutSQLValueChanged;

        #region 后执行的事件
        /// <summary>
        /// 运行时生成的参数
        /// </summary>
        [Browsable(false)]
        public PagerParameter[] PagerParameters
        {
            get
            {
                // Reading OutSQL is what fills _param_Controls. Without this read, the array would
                // hold only what an earlier build left, or nothing at all.
                if (string.IsNullOrEmpty(_outSQL)) {
                    string sql = OutSQL;//显示调用OutSQL参数，生成PagerParameters数组
                }
                // ToArray with an element type gives a typed PagerParameter[]. addSearchParams
                // only ever adds PagerParameter objects to this list, so the conversion holds.
                PagerParameter[] _outParams = (PagerParameter[])_param_Controls.ToArray(typeof(PagerParameter));
                return _outParams;
            }
        }

        /// <summary>
        /// 输出的在适当查询中使用的SQL条件
        /// </summary>
        [Browsable(false)]
        public string OutSQL
        {
            get
            {
                // The first read forces the child controls to exist. That way the table walked by
                // get_Out_Search_Params is populated even when OutSQL is read before the page has
                // built it.
                if (string.IsNullOrEmpty(_outSQL))
                    CreateOutSQLByFormControls(false);
                // Once _outSQL holds text, it is returned unchanged for the rest of this
                // instance's life. Control values changed after that first build do not reach
                // later reads.
                if (string.IsNullOrEmpty(_outSQL))
                {
                    // Without an explicit sort column, the first configured field is used and then
                    // kept in view state. This indexes SearchFields[0], so at least one field must
                    // be configured.
                    if (string.IsNullOrEmpty(SortFieldNames))
                    {
                        SortFieldNames = this.SearchFields[0].FieldName;
                    }
                    StringBuilder outSQL = new StringBuilder();
                    try
                    {
                        // A fresh list is used for each build, so the list holds only the
                        // parameters created by this build.
                        _param_Controls = new ArrayList();
                        outSQL.Append(get_Out_Search_Params(_param_Controls));
                    }
                    catch (Exception ex)
                    {
                        // A value that cannot be parsed, such as an unreadable date on an upper
                        // bound, lands here. The message is shown in an alert by a startup script.
                        string errMsg = string.Format("构造查询语句有误！请检查查询字段的设置以及控件的值！错误原因：{0}", ex.Message);
                        // JavaScriptStringEncode with true adds the surrounding double quotes. The
                        // message therefore arrives in alert as one complete JavaScript string
                        // literal.
                        SearchHelper.RegisterStartupScript(this.Page, "alert(" + HttpUtility.JavaScriptStringEncode(errMsg, true) + ");");
                        _outSQL = InSQL;
                    }
                    //将各个SQL语句连接起来
                    _outSQL = SearchHelper.BuildFilterClause(outSQL.ToString(), InSQL, AppendedSQL, SortFieldNames, SortFieldAscend);
                }
                // On the error path the result still passes through BuildFilterClause, together
                // with whatever condition text was appended before the failure.
                return _outSQL;
            }
        }

        //读取Cookie中记录的值
        private string GetCookieValue(string name)
        {
            string value = "";
            // The cookie name joins the full request URL (query string included), the SCL_ prefix
            // and the given name. The same field on two different URLs therefore has separate
            // cookies.
            string key = this.Page.Request.Url.ToString() + SEARCH_CONTROL_NAME_PRFFIX + name;
            HttpCookie cookie = this.Page.Request.Cookies.Get(key);
            if (cookie != null)
            {
                // The value is URL-decoded as UTF-8, so non-ASCII text survives. When the cookie
                // is missing, the empty string is returned.
                value = HttpUtility.UrlDecode(cookie.Value, Encoding.UTF8);
            }
            return value;
        }

        /// <summary>
        ///  根据构造参数直接生成 InSQL 语句，此时返回的是参数化后的sql语句
        /// </summary>
        private string get_Out_Search_Params(ArrayList param_Controls)
        {
            StringBuilder outSQL = new StringBuilder();
            // Rows and cells are visited in the order they were built, so conditions come out in
            // on-screen order.
            foreach (TableRow item in topTable.Rows)
            {
                foreach (TableCell cellItem in item.Cells)
                {
                    // Labels, spacer literals and buttons reach addSearchParams as well; it
                    // ignores anything that is not an ISearchFilter.
                    foreach (Control controlItem in cellItem.Controls)
                    {
                        // Range and numeric filters are containers whose child controls carry the
                        // field and value. Their children are visited, and the container itself is
                        // never passed on.
                        RangeFilterControl dateCreater = controlItem as RangeFilterControl;
                        if (dateCreater != null)
                        {
                            foreach (Control subItem in dateCreater.Controls)
                            {
                                addSearchParams(outSQL, param_Controls, subItem);
                            }
                        }
                        else
                        {
                            NumericControl numberCreater = controlItem as NumericControl;
                            if (numberCreater != null)
                            {
                                foreach (Control subItem in numberCreater.Controls)
                                {
                                    addSearchParams(outSQL, param_Controls, subItem);
                                }
                            }
                            else
                                addSearchParams(outSQL, param_Controls, controlItem);
                        }
                    }
                }
            }
            return outSQL.ToString();
        }

        /// <summary>
        /// Returns a parameter name this instance has not handed out yet: the key itself the first
        /// time, then the key with 0 to 99 appended. For example, two filters on OrderDate get
        /// OrderDate and then OrderDate0. If all 100 suffixed names are taken, the empty string is
        /// returned. Names stay in _keys for the life of the instance.
        /// </summary>
        private string get_Unique_Key(string key)
        {
            string key_new = string.Empty;
            if (_keys.ContainsKey(key))
            {
                for (int i = 0; i < 100; i++)
                {
                    string key_find = key + i.ToString();
                    if (!_keys.ContainsKey(key_find))
                    {
                        _keys.Add(key_find, key_find);
                        key_new = key_find;
                        break;
                    }
                }
            }
            else
            {
                _keys.Add(key, key);
                key_new = key;
            }
            return key_new;
        }

        /// <summary>
        /// Appends one condition for a filter control, each followed by ' and ', and records its
        /// parameter. The combined text therefore ends with ' and ' when OutSQL hands it, with
        /// InSQL and AppendedSQL, to SearchHelper.BuildFilterClause.
        /// </summary>
        private void addSearchParams(StringBuilder outSQL, ArrayList param_Controls, Control controlItem)
        {
            string controlSQL = string.Empty;
            ISearchFilter item = controlItem as ISearchFilter;
            if (item != null)
            {
                // A condition is written only when the filter names a column and has a value. An
                // empty value falls through to the drop-down branch below.
                if (!string.IsNullOrEmpty(item.FieldName) && !string.IsNullOrEmpty(item.Value))
                {
                    //获取字段的值，是否需要进行格式转换
                    string formatValue = item.Value;
                    if (item.FieldType == FieldType.DateTime || item.FieldType == FieldType.DateTimeString)
                    {
                        // For upper bounds on date fields, the value is cut to its day and given
                        // the time 23:59:59, so the whole end day is included. Convert.ToDateTime
                        // throws on text it cannot read, and OutSQL catches that.
                        if (item.Operator == SqlOperator.LessThan || item.Operator == SqlOperator.LessThanOrEqual)
                            formatValue = Convert.ToDateTime(item.Value).ToString("yyyy-MM-dd") + " 23:59:59";
                    }
                    //生成参数名称
                    string id = get_Unique_Key(item.FieldName);
                    // The name comes from get_Unique_Key so two conditions on one column never
                    // share a parameter. A null result from BuildFieldValue adds no parameter,
                    // while the condition text is still written.
                    object paramValue = SearchHelper.BuildFieldValue(item.FieldType, formatValue, item.Operator);
                    if (paramValue != null) {
                        param_Controls.Add(new PagerParameter(id, paramValue));//形成SQL的参数集合
                    }
                    controlSQL = SearchHelper.BuildCondition(item.Operator, item.FieldName, id);//参数化的 输出SQL 语句
                    outSQL.Append(controlSQL);
                    outSQL.Append(" and ");
                }
                //如果都是为空的话，则添加Or语句
                if (string.IsNullOrEmpty(item.Value))
                {
                    // An empty value on a drop-down with more than the --所有-- entry, whose
                    // GetEnabled returns true, limits the column to the listed values. SetEnabled
                    // receives FieldInfo.UseInItems when the control is created. With items
                    // --所有--, 是=1 and 否=0 this gives ' (F in ('1','0') or F is null) '.
                    SearchDropDown DropDown = controlItem as SearchDropDown;
                    if (DropDown != null && DropDown.Items.Count > 1)
                    {
                        if (DropDown.GetEnabled())
                        {
                            foreach (ListItem subItem in DropDown.Items)
                            {
                                // Entries with an empty value are skipped, which leaves out the
                                // --所有-- entry.
                                if (!string.IsNullOrEmpty(subItem.Value))
                                {
                                    // Item values go into the text as quoted literals, not as
                                    // parameters.
                                    controlSQL += string.Format("'{0}',", subItem.Value);
                                }
                            }
                            controlSQL = string.Format(" ({0} in ({1}) or {0} is null) ", item.FieldName, controlSQL.Trim(','));
                            outSQL.Append(controlSQL);
                            outSQL.Append(" and ");
                        }
                    }
                }
            }
        }
        #endregion

        #region 控件布局
        /// <summary>
        /// 输入的查询语句
        /// </summary>
        [DefaultValue("")]
        [Category("数据")]
        [Description("输入的查询语句。")]
        public string InSQL
        {
            // Kept in view state like the other settings below, so a value set on first load
            // survives postbacks. An unset value reads as the empty string.
            get { return GetViewStateString("InSQL", string.Empty); }
            set { ViewState["InSQL"] = value; }
        }

        [Description("额外的条件语句。")]
        [Category("数据")]
        [DefaultValue("")]
        public string AppendedSQL
        {
            // Passed to BuildFilterClause alongside InSQL and the conditions built from the
            // inputs.
            get { return GetViewStateString("AppendedSQL", string.Empty); }
            set { ViewState["AppendedSQL"] = value; }
        }

        /// <summary>
        /// 查询字段集合
        /// </summary>
        [Browsable(false)]
        public FieldInfo[] SearchFields
        {
            get
            {
                // The list lives in the session under the fixed key SearchControl, so every
                // SearchControl in one session reads and writes the same list. A missing entry
                // reads as an empty array.
                FieldInfo[] keyFields = this.Page.Session[SEARCH_CONTROL_NAME_KEY] as FieldInfo[];
                if (keyFields != null)
                {
                    return keyFields;
                }
                else
                {
                    return new FieldInfo[] { };
                }
            }
            set
            {
                this.Page.Session[SEARCH_CONTROL_NAME_KEY] = value;
            }
        }

        /// <summary>
        /// 查询排序字段集合，多个使用,分隔
        /// </summary>
        [Category("数据")]
        [Description("查询排序字段名称集合，多个使用逗号分隔")]
        [DefaultValue("")]
        public string SortFieldNames
        {
            // Passed to BuildFilterClause as the sort. OutSQL fills it with the first field's name
            // when it is empty.
            get { return GetViewStateString("SortFieldNames", string.Empty); }
            set { ViewState["SortFieldNames"] = value; }
        }

        /// <summary>
        ///下拉选择排序字段的排序类型，默认为true（升序）
        /// </summary>
        [Description("下拉选择排序字段的排序类型，默认为true（升序）")]
        [DefaultValue(true)]
        [Category("数据")]
        public bool SortFieldAscend
        {
            // Passed to BuildFilterClause together with SortFieldNames.
            get { return GetViewStateBool("SortFieldAscend", true); }
            set { ViewState["SortFieldAscend"] = value; }
        }

        /// <summary>
        /// 每行放置多少控件
        /// </summary>
        [Description("每行放置多少控件")]
        [DefaultValue(4)]
        [Category("显示")]
        public int RowControls
        {
            // Field slots per row, each slot taking two columns (label and input). The layout
            // divides by this value, so it must be greater than zero.
            get { return GetViewStateInt("RowControls", 4); }
            set { ViewState["RowControls"] = value; }
        }

        /// <summary>
        /// 是否需要记录搜索时的值
        /// </summary>
        [Category("显示")]
        [DefaultValue(true)]
        [Description("是否记录查询的历史值，如果记录，则控件显示历史值")]
        public bool RememberValue
        {
            // Gates both saving in rememberValueToSession and restoring in RestoreControlValue.
            get { return GetViewStateBool("RememberValue", true); }
            set { ViewState["RememberValue"] = value; }
        }

        /// <summary>
        /// 是否显示增加按钮
        /// </summary>
        [Category("显示")]
        [Description("是否显示增加按钮")]
        [DefaultValue(false)]
        public bool ShowAddNew
        {
            get { return GetViewStateBool("ShowAddNew", false); }
            set { ViewState["ShowAddNew"] = value; }
        }

        /// <summary>
        /// 是否显示删除按钮
        /// </summary>
        [Category("显示")]
        [Description("是否显示删除按钮")]
        [DefaultValue(false)]
        public bool ShowDelete
        {
            get { return GetViewStateBool("ShowDelete", false); }
            set { ViewState["ShowDelete"] = value; }
        }

        /// <summary>
        /// 增加按钮的文本
        /// </summary>
        [DefaultValue("增加")]
        [Description("增加按钮文本")]
        [Category("显示")]
        public string AddNewButtonText
        {
            get { return GetViewStateString("AddNewButtonText", "增加"); }
            set { ViewState["AddNewButtonText"] = value; }
        }

        /// <summary>
        /// 增加按钮的图片
        /// </summary>
        [DefaultValue("")]
        [Category("显示")]
        [Description("增加按钮的图片地址")]
        public string AddNewButtonImage
        {
            get { return GetViewStateString("AddNewButtonImage", string.Empty); }
            set { ViewState["AddNewButtonImage"] = value; }
        }

        /// <summary>
        /// 删除按钮的文本
        /// </summary>
        [Description("删除按钮文本")]
        [DefaultValue("删除")]
        [Category("显示")]
        public string DeleteButtonText
        {
            get { return GetViewStateString("DeleteButtonText", "删除"); }
            set { ViewState["DeleteButtonText"] = value; }
        }

        /// <summary>
        /// 删除按钮的图片
        /// </summary>
        [Category("显示")]
        [DefaultValue("")]
        [Description("删除按钮的图片地址")]
        public string DeleteButtonImage
        {
            get { return GetViewStateString("DeleteButtonImage", string.Empty); }
            set { ViewState["DeleteButtonImage"] = value; }
        }

        /// <summary>
        /// 查询按钮的文本
        /// </summary>
        [Category("显示")]
        [Description("查询按钮的文本内容")]
        [DefaultValue("查询")]
        public string SearchButtonText
        {
            get { return GetViewStateString("SearchButtonText", "查询"); }
            set { ViewState["SearchButtonText"] = value; }
        }

        /// <summary>
        /// 查询按钮的图片
        /// </summary>
        [Category("显示")]
        [Description("查询按钮的图片地址")]
        [DefaultValue("")]
        public string SearchButtonImage
        {
            get { return GetViewStateString("SearchButtonImage", string.Empty); }
            set { ViewState["SearchButtonImage"] = value; }
        }

        /// <summary>
        /// 重置按钮的文本
        /// </summary>
        [DefaultValue("重置")]
        [Category("显示")]
        [Description("重置按钮的文本")]
        public string ResetButtonText
        {
            get { return GetViewStateString("ResetButtonText", "重置"); }
            set { ViewState["ResetButtonText"] = value; }
        }

        /// <summary>
        /// 重置按钮的图片
        /// </summary>
        [DefaultValue("")]
        [Category("显示")]
        [Description("重置按钮的图片地址")]
        public string ResetButtonImage
        {
            get { return GetViewStateString("ResetButtonImage", string.Empty); }
            set { ViewState["ResetButtonImage"] = value; }
        }


        /// <summary>
        /// 删除之前的提示
        /// </summary>
        [DefaultValue("此删除将不能恢复。请按确定继续，按取消撤消删除！")]
        [Description("删除前的确认提示")]
        [Category("显示")]
        public string DeleteConfirmText
        {
            // Inserted between single quotes in the delete button's window.confirm call.
            get { return GetViewStateString("DeleteConfirmText", "此删除将不能恢复。请按确定继续，按取消撤消删除！"); }
            set { ViewState["DeleteConfirmText"] = value; }
        }

        /// <summary>
        /// 标签的水平对齐方式
        /// </summary>
        [Category("样式")]
        [DefaultValue(HorizontalAlign.Left)]
        [Description("标签的水平对齐方式")]
        public HorizontalAlign LabelHorizontalAlign
        {
            get
            {
                // Only the horizontal layout in CreatedChildControlsByTable applies this to label
                // cells.
                return (ViewState["LabelHorizontalAlign"] != null) ? (HorizontalAlign)ViewState["LabelHorizontalAlign"] : HorizontalAlign.Left;
            }
            set
            {
                ViewState["LabelHorizontalAlign"] = value;
            }
        }

        /// <summary>
        /// 列宽的集合，使用Unit类型
        /// </summary>
        public Unit[] ColumnWidth
        {
            get
            {
                // Indexed by a cell's position within a row of label and input cells; see
                // SetWidthByCellIndex. An unset value reads as an empty array, so no widths are
                // applied.
                return (ViewState["ColumnWidth"] != null) ? (Unit[])ViewState["ColumnWidth"] : new Unit[] { };
            }
            set
            {
                ViewState["ColumnWidth"] = value;
            }
        }

        /// <summary>
        /// 行的高度集合，高度使用Unit类型
        /// </summary>
        [Category("样式")]
        [DefaultValue(typeof(Unit), "")]
        [Description("行的高度集合，高度使用Unit类型")]
        public Unit[] RowHeight
        {
            get
            {
                // Entry n sets the height of table row n. Rows beyond the end of the array keep
                // their default height.
                return (ViewState["RowHeight"] != null) ? (Unit[])ViewState["RowHeight"] : new Unit[] { };
            }
            set
            {
                ViewState["RowHeight"] = value;
            }
        }

        /// <summary>
        /// 按钮的样式
        /// </summary>
        [Description("所有按钮的样式")]
        [Category("样式")]
        [DefaultValue("bt")]
        public string ButtonCssClass
        {
            get
            {
                // Applied only to plain buttons; image buttons do not receive this class.
                return (ViewState["ButtonCssClass"] != null) ? (string)ViewState["ButtonCssClass"] : "bt";
            }

            set
            {
                ViewState["ButtonCssClass"] = value;
            }
        }

        /// <summary>
        /// 文本输入款或者下拉列表控件的统一的宽度
        /// </summary>
        [Category("样式")]
        [DefaultValue(typeof(System.Web.UI.WebControls.Unit), "")]
        [Description("文本输入款或者下拉列表控件的统一的宽度")]
        public Unit ContentControlWidth
        {
            get
            {
                // When set, this overrides each field's own FieldInfo.Width in
                // LoadSearchFieldProperties.
                return (ViewState["ContentControlWidth"] != null) ? (Unit)ViewState["ContentControlWidth"] : Unit.Empty;
            }
            set
            {
                ViewState["ContentControlWidth"] = value;
            }
        }

        /// <summary>
        /// 按钮的统一的宽度
        /// </summary>
        [DefaultValue(typeof(Unit), "")]
        [Description("所有按钮的宽度")]
        [Category("样式")]
        public Unit ButtonWidth
        {
            get
            {
                // When set, this replaces the text-length width that createButton computes.
                return (ViewState["ButtonWidth"] != null) ? (Unit)ViewState["ButtonWidth"] : Unit.Empty;
            }

            set
            {
                ViewState["ButtonWidth"] = value;
            }
        }

        /// <summary>
        /// 表格的背景色
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "168, 207, 235")]
        [Description("表格的背景色")]
        [Category("样式")]
        public Color TableBackColor
        {
            get
            {
                return ViewState["TableBackColor"] != null ? (Color)ViewState["TableBackColor"] : Color.FromArgb(168, 207, 235);
            }

            set
            {
                // Assigning Color.Empty stores the default color instead, so this setter cannot
                // clear the color.
                if (value.Equals(Color.Empty))
                    ViewState["TableBackColor"] = Color.FromArgb(168, 207, 235);
                else
                    ViewState["TableBackColor"] = value;
            }
        }

        /// <summary>
        /// 表格行的背景色
        /// </summary>
        [Description("表格行背景色")]
        [Category("样式")]
        [DefaultValue(typeof(Color), "232, 251, 247")]
        public Color TableRowBackColor
        {
            get
            {
                return ViewState["TableRowBackColor"] != null ? (Color)ViewState["TableRowBackColor"] : Color.FromArgb(232, 251, 247);
            }

            set
            {
                // Same rule as TableBackColor: Color.Empty falls back to the default.
                if (value.Equals(Color.Empty))
                    ViewState["TableRowBackColor"] = Color.FromArgb(232, 251, 247);
                else
                    ViewState["TableRowBackColor"] = value;
            }
        }

        /// <summary>
        /// 放置标签信息的单元格的背景色
        /// </summary>
        [Category("样式")]
        [Description("放置标签信息的单元格背景色")]
        [DefaultValue(typeof(Color), "241, 246, 255")]
        public Color LabelBackColor
        {
            get
            {
                return ViewState["LabelBackColor"] != null ? (Color)ViewState["LabelBackColor"] : Color.FromArgb(241, 246, 255);
            }

            set
            {
                // Same rule: Color.Empty falls back to the default.
                if (value.Equals(Color.Empty))
                    ViewState["LabelBackColor"] = Color.FromArgb(241, 246, 255);
                else
                    ViewState["LabelBackColor"] = value;
            }
        }

        /// <summary>
        /// 放置显示内容的单元格的背景色
        /// </summary>
        [Category("样式")]
        [Description("放置显示内容的单元格背景色")]
        [DefaultValue(typeof(Color), "168, 207, 235")]
        public Color ContentBackColor
        {
            get
            {
                return ViewState["ContentBackColor"] != null ? (Color)ViewState["ContentBackColor"] : Color.FromArgb(168, 207, 235);
            }

            set
            {
                // Same rule: Color.Empty falls back to the default.
                if (value.Equals(Color.Empty))
                    ViewState["ContentBackColor"] = Color.FromArgb(168, 207, 235);
                else
                    ViewState["ContentBackColor"] = value;
            }
        }

        /// <summary>
        /// 按钮的背景色
        /// </summary>
        [DefaultValue(typeof(Color), "")]
        [Description("所有按钮的背景颜色")]
        [Category("样式")]
        public Color ButtonBackColor
        {
            get
            {
                // Unlike the table colors, Color.Empty is kept here, and createButton then leaves
                // the button background unset.
                return ViewState["ButtonBackColor"] != null ? (Color)ViewState["ButtonBackColor"] : Color.Empty;
            }

            set
            {
                ViewState["ButtonBackColor"] = value;
            }
        }

        /// <summary>
        /// 附加的按钮
        /// </summary>
        [Browsable(false)]
        public WebControl[] AppendedButtons
        {
            // Not kept in view state, so it must be assigned on each request before the child
            // controls are built. The buttons are added as given and are not wired to
            // SearchControl_OnClicked.
            get { return _appendedButtons; }
            set { _appendedButtons = value; }
        }

        #endregion

        #region ViewState读取
        private string GetViewStateString(string key, string defaultValue)
        {
            // Returns the stored object's ToString, or the default when the key is absent.
            return ViewState[key] != null ? ViewState[key].ToString() : defaultValue;
        }

        private int GetViewStateInt(string key, int defaultValue)
        {
            // Direct unboxing cast, so the stored object must be a boxed int.
            return ViewState[key] != null ? (int)ViewState[key] : defaultValue;
        }

        private bool GetViewStateBool(string key, bool defaultValue)
        {
            return ViewState[key] != null ? (bool)ViewState[key] : defaultValue;
        }

        private Color GetViewStateColor(string key, Color defaultValue)
        {
            return ViewState[key] != null ? (Color)ViewState[key] : defaultValue;
        }
        #endregion

        #region 生命周期事件
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Builds the child controls during Load, so the buttons exist before postback click
            // events are raised. IsFirstLoad becomes true only through
            // CreateOutSQLByFormControls(true).
            if (IsFirstLoad == false)
            {
                this.CreateOutSQLByFormControls(false);
            }
        }

        public SearchControl()
        {
        }

        private void CreateOutSQLByFormControls(bool resetState)
        {
            // EnsureChildControls runs CreateChildControls only while ChildControlsCreated is
            // false, so repeated calls from OnLoad and OutSQL build the table once.
            this.EnsureChildControls();
            if (resetState) {
                IsFirstLoad = true;
            }
        }

        //恢复所有控件记录的查询值
        private void RestoreRememberedValues()
        {
            foreach (TableRow item in topTable.Rows)
            {
                foreach (TableCell cellItem in item.Cells)
                {
                    foreach (Control controlItem in cellItem.Controls)
                    {
                        RestoreControlValue(controlItem);
                    }
                }
            }
        }

        protected override void CreateChildControls()
        {
            // Clears old children and builds the rows into topTable before adding it. Remembered
            // values are restored last, into inputs that already hold their FieldInfo defaults.
            this.Controls.Clear();
            CreatedChildControlsByTable();
            this.Controls.Add(topTable);
            RestoreRememberedValues();
            base.CreateChildControls();
        }

        //重置所有控件的值
        private void otherEventInterface(object sender, EventArgs e)
        {
            // Clears every filter value, including the inner controls of range and numeric
            // filters. ResetControlValues skips disabled controls, so fixed selections survive a
            // reset.
            foreach (TableRow item in topTable.Rows)
            {
                foreach (TableCell cellItem in item.Cells)
                {
                    foreach (Control controlItem in cellItem.Controls)
                    {
                        ResetControlValues(controlItem);
                        RangeFilterControl dateCreater = controlItem as RangeFilterControl;
                        if (dateCreater != null)
                        {
                            foreach (Control subItem in dateCreater.Controls)
                            {
                                ResetControlValues(subItem);
                            }
                        }
                        else
                        {
                            NumericControl numberCreater = controlItem as NumericControl;
                            if (numberCreater != null)
                            {
                                foreach (Control subItem in numberCreater.Controls)
                                {
                                    ResetControlValues(subItem);
                                }
                            }
                        }
                    }
                }
            }
        }

        //记录查询的值，以便下次恢复
        private void rememberValueToSession(object sender, EventArgs e)
        {
            // Saves each top-level control, then the inner controls of range and numeric filters,
            // through CookieStateStore.
            if (!RememberValue) return;
            foreach (TableRow item in topTable.Rows)
            {
                foreach (TableCell cellItem in item.Cells)
                {
                    foreach (Control controlItem in cellItem.Controls)
                    {
                        CookieStateStore.SaveControlState(this.Page, controlItem);
                        RangeFilterControl dateCreater = controlItem as RangeFilterControl;
                        if (dateCreater != null)
                        {
                            foreach (Control subItem in dateCreater.Controls)
                            {
                                CookieStateStore.SaveControlState(this.Page, subItem);
                            }
                        }
                        else
                        {
                            NumericControl numberCreater = controlItem as NumericControl;
                            if (numberCreater != null)
                            {
                                foreach (Control subItem in numberCreater.Controls)
                                {
                                    CookieStateStore.SaveControlState(this.Page, subItem);
                                }
                            }
                        }
                    }
                }
            }
        }

        //控件中的每个字段变化时触发更改输出的SQL语句
        private void updateOutSQLChangedEvent(object sender, EventArgs e)
        {
            if (OutSQLValueChanged != null)
            {
                // Reading OutSQL here builds the filter if it has not yet been built on this
                // instance.
                OutSQLValueChanged(this, new OutSQLChangedEventArgs(this.OutSQL));
            }
        }

        /// <summary>
        /// 动态创建控件
        /// </summary>
        private void CreatedChildControlsByTable()
        {
            topTable.BorderWidth = 0;
            topTable.CellPadding = 0;
            topTable.CellSpacing = 0;
            // With table-layout:fixed, the browser sizes columns from the first row, so the widths
            // SetWidthByCellIndex puts on first-row cells shape the grid.
            topTable.Attributes.Add("style", "table-layout:fixed");
            topTable.BackColor = this.TableBackColor;
            topTable.HorizontalAlign = HorizontalAlign.Center;
            if (this.CssClass != null)
            {
                topTable.CssClass = this.CssClass;
            }
            // Slots needed: one per field, one for the buttons, plus the extra slots each spanning
            // field covers. With 5 non-spanning fields and RowControls 4, counts is 6 and rows is
            // 2.
            int counts = this.SearchFields.Length + 1;//额外一个位置放置按钮
            foreach (FieldInfo p in this.SearchFields)
            {
                if (p.ColumnSpan > 0)
                {
                    counts += (p.ColumnSpan - 1);//总数叠加控件占线
                }
            }
            int rows = counts / RowControls;
            // Rounds up, so a partly filled last row still gets built.
            if ((counts % RowControls) > 0) { rows++; }
            int labelCount = 0;
            bool isAddAlreadySpan = false;//是否已添加按钮所在的单元格
            int valForSpan = 0;//按钮及控件横向占位导致的索引偏移累积
            int controlSpanedCount = 0;//每行起始的控件索引
            for (int j = 0; j < rows; j++)
            {
                    TableRow itemRow = new TableRow();
                    TableRowSetHeight(itemRow, j);
                    this.topTable.Rows.Add(itemRow);
                    // This row's first field index is the slots of earlier rows minus the shift
                    // from the button cell and from spanning fields. In the 5-field example, row 0
                    // starts at 0; the buttons take slot 3, so row 1 starts at 4 - 1 = 3.
                    controlSpanedCount = j * RowControls - valForSpan;
                    int rowControlCount = 0;//本行已添加的控件占位数量
                    for (int i = controlSpanedCount; i < controlSpanedCount + RowControls; i++)
                    {
                        // The last slot of the first row holds the buttons in a cell two columns
                        // wide. valForSpan = 1 pushes the field that would sit there into the next
                        // row, and break ends the row.
                        if (j == 0 && i == RowControls - 1 && !isAddAlreadySpan)
                        {
                            TableCell cell = new TableCell();
                            cell.HorizontalAlign = HorizontalAlign.Right;
                            cell.BackColor = LabelBackColor;
                            cell.ColumnSpan = 2;
                            AddButtonsToCell(cell);
                            itemRow.Cells.Add(cell);

                            isAddAlreadySpan = true;
                            valForSpan = 1;
                            break;
                        }
                        else if (i == this.SearchFields.Length)
                        {
                            // Once every field is placed, a spacer cell fills the rest of the row
                            // and the row ends.
                            TableCell cell = CreateNewCell(itemRow, Unit.Empty);
                            cell.BackColor = LabelBackColor;
                            cell.ColumnSpan = (((j + 1) * RowControls) - i) * 2;
                            cell.Controls.Add(new LiteralControl("&nbsp;"));
                            break;
                        }
                        else if (i < this.SearchFields.Length)
                        {
                            FieldInfo row = this.SearchFields[i];
                            Label lbl = new Label();
                            int lblWidth = row.ViewName.Length * 30;
                            lbl.Text = row.ViewName + ":";
                            TableCell cell = CreateNewRowHeadCell(itemRow, Unit.Empty);//这样标签单元格的宽度由HeaderCell定义
                            cell.BackColor = LabelBackColor;
                            cell.HorizontalAlign = LabelHorizontalAlign;
                            // labelCount counts label and input cells across the whole table;
                            // SetWidthByCellIndex folds it back to a position within a row.
                            SetWidthByCellIndex(cell, labelCount++);
                            cell.Controls.Add(lbl);

                            // CreateNewControl returns one control for each supported field type
                            // and none for others, so this loop runs at most once.
                            ArrayList controls = CreateNewControl(row);
                            foreach (Control control in controls)
                            {
                                cell = CreateNewCell(itemRow, Unit.Empty);
                                cell.HorizontalAlign = HorizontalAlign.Left;
                                cell.BackColor = LabelBackColor;
                                //设置为一样的宽度
                                SetWidthByCellIndex(cell, labelCount++);
                                cell.Controls.Add(new LiteralControl("&nbsp;"));
                                cell.Controls.Add(control);

                                // A field with ColumnSpan n widens its input cell to 2n-1 columns:
                                // its own input column plus the label and input columns of the n-1
                                // slots it takes over. i and valForSpan advance by those slots.
                                // ColumnSpan 2 as a row's first field gives 3 columns and skips
                                // one slot.
                                if (row.ColumnSpan > 0)
                                {
                                    int cells = RowControls;//这矫正行宽
                                    // If other fields already sit in this row, the span is changed
                                    // to fill exactly the rest of the row. With RowControls 4
                                    // after one field, ColumnSpan becomes 3. The new value is
                                    // written onto the FieldInfo object itself.
                                    if (rowControlCount > 0)
                                    {
                                        cells -= rowControlCount;
                                        row.ColumnSpan = cells;
                                    }
                                    cell.ColumnSpan = 2 * row.ColumnSpan - 1;
                                    i += row.ColumnSpan - 1;
                                    valForSpan += row.ColumnSpan - 1;
                                }
                                // Counts slots used in this row, a spanning field counting as all
                                // of its slots.
                                rowControlCount++;
                                if (row.ColumnSpan > 0)
                                    rowControlCount += (row.ColumnSpan - 1);
                            }
                            // The trailing spacer goes into the last cell created for this field,
                            // or into its label cell when no input was created.
                            cell.Controls.Add(new LiteralControl("&nbsp;"));
                        }
                    }
            }
            TableRow temRow = new TableRow();
            topTable.Rows.Add(temRow);
        }

        //添加查询、重置等按钮
        private void AddButtonsToCell(TableCell cell)
        {
            // Search and reset are always added. Their IDs are the values SearchControl_OnClicked
            // switches on, so they must keep these exact strings.
            WebControl btnSearch = createButton("searchButton", SearchButtonText, SearchButtonImage);
            WebControl btnReset = createButton("resetButton", ResetButtonText, ResetButtonImage);
            cell.Controls.Add(btnSearch);
            cell.Controls.Add(new LiteralControl("&nbsp;"));
            cell.Controls.Add(btnReset);
            if (ShowAddNew)
            {
                cell.Controls.Add(new LiteralControl("&nbsp;"));
                WebControl btnAdd = createButton("addNewButton", AddNewButtonText, AddNewButtonImage);
                cell.Controls.Add(btnAdd);
            }
            if (ShowDelete)
            {
                cell.Controls.Add(new LiteralControl("&nbsp;"));
                WebControl btnDel = createButton("deleteButton", DeleteButtonText, DeleteButtonImage);
                // The onclick returns the confirm result, so choosing cancel stops the postback
                // and OnDelete is not raised.
                string confirmString = string.Format("javascript:return window.confirm('{0}')", DeleteConfirmText);
                btnDel.Attributes.Add("onclick", confirmString);
                cell.Controls.Add(btnDel);
            }
            if (AppendedButtons != null)
            {
                // Appended buttons follow with no spacer between them.
                foreach (WebControl item in _appendedButtons)
                {
                    cell.Controls.Add(item);
                }
            }
        }

        //另外的方向上（竖着的）的构造表格
        private void createTableVertical()
        {
            // Alternative layout: the buttons sit in the slot after the last field, and no reset
            // button is added. rows = ceil((fields + 1) / RowControls); 7 fields with RowControls
            // 4 give 2 rows, with the buttons in slot 7 of the second row.
            topTable.BorderWidth = 0;
            topTable.CellPadding = 0;
            topTable.CellSpacing = 1;

            topTable.BackColor = this.TableBackColor;
            topTable.HorizontalAlign = HorizontalAlign.Center;
            topTable.Width = Unit.Percentage(99);
            if (this.CssClass != null)
            {
                topTable.CssClass = this.CssClass;
            }
            int rows = (1 + SearchFields.Length) / RowControls;
            if (((SearchFields.Length + 1) % RowControls) > 0) { rows++; }
            int labelCount = 0;
            for (int j = 0; j < rows; j++)
            {
                    TableRow itemRow = new TableRow();
                    TableRowSetHeight(itemRow, j);
                    this.topTable.Rows.Add(itemRow);
                    int i = j * RowControls;
                    // Each pass places one field and advances i. The button slot instead fills the
                    // rest of the row and ends it.
                    while (i < (j + 1) * RowControls)
                    {
                        if (i == SearchFields.Length)
                        {
                            TableCell cell = CreateNewCell(itemRow, Unit.Empty);
                            cell.BackColor = ContentBackColor;
                            cell.ColumnSpan = (((j + 1) * RowControls) - i) * 2;
                            cell.Controls.Add(new LiteralControl("&nbsp;"));
                            WebControl btnSearch = createButton("searchButton", SearchButtonText, SearchButtonImage);
                            cell.Controls.Add(btnSearch);
                            if (ShowAddNew)
                            {
                                cell.Controls.Add(new LiteralControl("&nbsp;"));
                                WebControl btnAdd = createButton("addNewButton", AddNewButtonText, AddNewButtonImage);
                                cell.Controls.Add(btnAdd);
                            }
                            if (ShowDelete)
                            {
                                cell.Controls.Add(new LiteralControl("&nbsp;"));
                                WebControl btnDel = createButton("deleteButton", DeleteButtonText, DeleteButtonImage);
                                // Unlike AddButtonsToCell, this delete button gets no confirm
                                // prompt.
                                cell.Controls.Add(btnDel);
                            }
                            if (AppendedButtons != null)
                            {
                                foreach (WebControl item in _appendedButtons)
                                {
                                    cell.Controls.Add(item);
                                }
                            }
                            break;
                        }
                        else
                        {
                            FieldInfo row = this.SearchFields[i];
                            Label lbl = new Label();
                            int lblWidth = row.ViewName.Length * 30;
                            lbl.Text = row.ViewName + ":";
                            // Label width is 30 pixels per character plus 10, so a four-character
                            // name gives 130 pixels. A ColumnWidth entry for that position
                            // replaces it on the next line.
                            TableCell cell = CreateNewCell(itemRow, new Unit(lblWidth + 10));
                            cell.BackColor = LabelBackColor;
                            SetWidthByCellIndex(cell, labelCount++);
                            cell.Controls.Add(lbl);

                            ArrayList controls = CreateNewControl(row);
                            foreach (Control control in controls)
                            {
                                cell = CreateNewCell(itemRow, Unit.Empty);
                                cell.BackColor = ContentBackColor;
                                SetWidthByCellIndex(cell, labelCount++);
                                cell.Controls.Add(new LiteralControl("&nbsp;"));
                                cell.Controls.Add(control);
                            }
                            cell.Controls.Add(new LiteralControl("&nbsp;"));
                            i++;
                        }
                    }
            }
        }

        #endregion

        #region 动态创建控件
        //创建按钮
        private WebControl createButton(string id, string text, string imageUrl)
        {
            WebControl control;
            // A non-empty image URL gives an ImageButton that shows the text as its tooltip;
            // otherwise a plain Button is built. Both route clicks to SearchControl_OnClicked.
            if (!string.IsNullOrEmpty(imageUrl))
            {
                ImageButton imageButton = new ImageButton();
                imageButton.ID = id;
                imageButton.ToolTip = text;
                imageButton.ImageUrl = imageUrl;
                // ImageClickEventHandler can target a method taking EventArgs because
                // ImageClickEventArgs derives from EventArgs.
                imageButton.Click += new ImageClickEventHandler(SearchControl_OnClicked);
                control = imageButton;
            }
            else
            {
                control = createButton(id, text);
            }
            return control;
        }

        //创建没有图片的按钮
        private WebControl createButton(string id, string text)
        {
            Button button = new Button();
            button.ID = id;
            button.Text = (string)text;
			button.Style.Add("cursor", "pointer");
            button.CssClass = ButtonCssClass;
            if (ButtonBackColor != Color.Empty)
            {
                button.BackColor = ButtonBackColor;
            }
            // The default width grows with the text: 40 pixels plus 20 per character, so the
            // two-character 查询 gives 80 pixels. A set ButtonWidth replaces it.
            button.Width = Unit.Pixel(40 + 20 * text.Length);
            if (ButtonWidth != Unit.Empty)
            {
                button.Width = ButtonWidth;
            }
            button.Click += new EventHandler(SearchControl_OnClicked);
            return button;
        }

        private TableCell CreateNewCell(TableRow row, Unit width)
        {
            TableCell cell = new TableCell();
            cell.Width = width;
            row.Cells.Add((TableCell)cell);
            return cell;
        }

        private TableCell CreateNewRowHeadCell(TableRow row, Unit width)
        {
            // Renders as a th cell and is returned as its TableCell base type.
            TableHeaderCell cell = new TableHeaderCell();
            cell.Width = width;
            row.Cells.Add((TableCell)cell);
            return cell;
        }

        //动态创建控件
        private ArrayList CreateNewControl(FieldInfo row)
        {
            ArrayList Controls = new ArrayList();
            SearchTextBox textbox = null;
            SearchDropDown dropDown = null;
            RangeFilterControl dateCreater = null;
            NumericControl numberCreater = null;
            switch (row.FieldType)
            {
                // Boolean fields become a drop-down whose first entry, --所有--, has an empty value
                // and means no filter. Exactly two supplied items replace the default pair 是=1 and
                // 否=0; any other count keeps the defaults.
                case FieldType.Boolean:
                    dropDown = new SearchDropDown();
                    dropDown.Items.Add(new ListItem(SearchControl.ALL_VALUE, ""));
                    if (row.Items != null && row.Items.Length == 2)
                    {
                        dropDown.Items.AddRange(row.Items);
                    }
                    else
                    {
                        dropDown.Items.Add(new ListItem("是", "1"));
                        dropDown.Items.Add(new ListItem("否", "0"));
                    }
                    dropDown.SelectedIndex = 0;
                    dropDown.SetEnabled(row.UseInItems);//是否使用传入的值来作为查询值
                    // The ID is SCL_ plus the field name. GetFieldByPropertyName and the cascading
                    // lookup rely on this form.
                    dropDown.ID = SEARCH_CONTROL_NAME_PRFFIX + row.FieldName;
                    // A DefaultValue is preselected, so it must equal one of the item values.
                    if (!string.IsNullOrEmpty(row.DefaultValue)) { dropDown.SelectedValue = row.DefaultValue; }
                    dropDown.Enabled = row.Enabled;
                    LoadSearchFieldProperties(dropDown, row);
                    Controls.Add(dropDown);
                    break;
                // Date and numeric fields get composite controls built from the FieldInfo. This
                // method sets no ID or width on them.
                case FieldType.DateTime:
                    dateCreater = new RangeFilterControl(row);
                    Controls.Add(dateCreater);
                    break;
                case FieldType.Numeric:
                    numberCreater = new NumericControl(row);
                    Controls.Add(numberCreater);
                    break;
                // String fields with an item list become drop-downs; without a list they become a
                // text box. FieldType values with no case here, DateTimeString among them, get no
                // input control.
                case FieldType.String:
                    if (row.Items != null)
                    {
                        dropDown = new SearchDropDown();
                        dropDown.Items.Add(new ListItem(SearchControl.ALL_VALUE, ""));
                        dropDown.SelectedIndex = 0;
                        dropDown.Items.AddRange(row.Items);
                        dropDown.SetEnabled(row.UseInItems);//是否使用传入的值来作为查询值
                        dropDown.ID = SEARCH_CONTROL_NAME_PRFFIX + row.FieldName;
                        if (!string.IsNullOrEmpty(row.DefaultValue)) { dropDown.SelectedValue = row.DefaultValue; }
                        dropDown.Enabled = row.Enabled;
                        LoadSearchFieldProperties(dropDown, row);
                        Controls.Add(dropDown);
                        // A field with OnFillItem posts back on each selection change, so
                        // DropDowm_SelectedIndexChanged can refill the dependent drop-down.
                        if (row.OnFillItem != null)
                        {
                            dropDown.AutoPostBack = true;
                            dropDown.SelectedIndexChanged += new EventHandler(DropDowm_SelectedIndexChanged);
                        }
                    }
                    else
                    {
                        textbox = new SearchTextBox();
                        textbox.ID = SEARCH_CONTROL_NAME_PRFFIX + row.FieldName;
                        if (!string.IsNullOrEmpty(row.DefaultValue)) 
                            textbox.Text = row.DefaultValue;
                        // A disabled field makes the text box read-only rather than disabled, so
                        // ResetControlValues still clears it.
                        textbox.ReadOnly = !row.Enabled;
                        LoadSearchFieldProperties(textbox, row);
                        Controls.Add(textbox);
                    }
                    break;
            }

            //增加控件的属性设置
            foreach (DictionaryEntry keyVal in row.Attributes)
            {
                // Each entry of FieldInfo.Attributes is copied onto the created text box,
                // drop-down or numeric control; date range controls get none. The attribute is
                // blanked first, then added with its value.
                if (textbox != null)
                {
                    if (IsHashtableContainKey(keyVal.Key.ToString(), row.Attributes))
                    {
                        textbox.Attributes[keyVal.Key.ToString()] = "";
                    }
                    textbox.Attributes.Add(keyVal.Key.ToString(), keyVal.Value.ToString());
                }
                if (dropDown != null)
                {
                    if (IsHashtableContainKey(keyVal.Key.ToString(), row.Attributes))
                    {
                        dropDown.Attributes[keyVal.Key.ToString()] = "";
                    }
                    dropDown.Attributes.Add(keyVal.Key.ToString(), keyVal.Value.ToString());
                }
                if (numberCreater != null)
                {
                    if (IsHashtableContainKey(keyVal.Key.ToString(), row.Attributes))
                    {
                        numberCreater.Attributes[keyVal.Key.ToString()] = "";
                    }
                    numberCreater.Attributes.Add(keyVal.Key.ToString(), keyVal.Value.ToString());
                }
            }
            return Controls;
        }

        private bool IsHashtableContainKey(string key, Hashtable table)
        {
            // Linear search that compares keys as strings. Each key is cast to string, so a
            // non-string key throws InvalidCastException.
            bool found = false;
            foreach (string tableKey in table.Keys)
            {
                if (tableKey == key)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        private void LoadSearchFieldProperties(ISearchFilter baseControl, FieldInfo fieldInfo)
        {
            if (baseControl != null)
            {
                // Column name and type are what addSearchParams later reads back through
                // ISearchFilter.
                baseControl.FieldName = fieldInfo.FieldName;
                baseControl.FieldType = fieldInfo.FieldType;
                // FieldInfo.Width is taken as pixels, so 120 gives 120px. A set
                // ContentControlWidth then overrides it for every field.
                if (fieldInfo.Width > 0) { baseControl.Width = Unit.Pixel(fieldInfo.Width); }
                if (ContentControlWidth != Unit.Empty) { baseControl.Width = ContentControlWidth; }
            }
        }

        #endregion

        #region 对功能性事件的响应
        /// <summary>
        /// 重置返回的控件值
        /// </summary>
        private void ResetControlValues(Control control)
        {
            WebControl webControl = control as WebControl;
            // Disabled controls keep their value through a reset.
            if (webControl != null && !webControl.Enabled)
                return;
            ISearchFilter searchControl = control as ISearchFilter;
            if (searchControl != null)
                searchControl.Value = string.Empty;
        }

        /// <summary>
        /// 恢复控件记录的查询值
        /// </summary>
        private void RestoreControlValue(Control control)
        {
            // Nothing is restored unless RememberValue is true.
            if (!RememberValue) return;
            ISearchFilter searchControl = control as ISearchFilter;
            // A top-level filter is restored only while its Value is empty, so a value it already
            // holds takes priority. Inner controls of range and numeric filters are restored
            // whenever they are ISearchFilter.
            if (searchControl != null && string.IsNullOrEmpty(searchControl.Value))
            {
                CookieStateStore.RestoreControlState(this.Page, control);
            }
            RangeFilterControl dateCreater = control as RangeFilterControl;
            if (dateCreater != null)
            {
                foreach (Control subItem in dateCreater.Controls)
                {
                    if (subItem is ISearchFilter)
                    {
                        CookieStateStore.RestoreControlState(this.Page, subItem);
                    }
                }
            }
            NumericControl numberCreater = control as NumericControl;
            if (numberCreater != null)
            {
                foreach (Control subItem in numberCreater.Controls)
                {
                    if (subItem is ISearchFilter)
                    {
                        CookieStateStore.RestoreControlState(this.Page, subItem);
                    }
                }
            }
        }

        /// <summary>
        /// 所有的相应事件的出发条件
        /// </summary>
        private void SearchControl_OnClicked(object sender, EventArgs e)
        {
            // Dispatches on the ID given in createButton. Any other sender ID does nothing.
            string id = ((WebControl)sender).ID;
            switch (id)
            {
                case "addNewButton":
                    if (OnAddNew != null)
                    {
                        OnAddNew();
                    }
                    break;
                case "deleteButton":
                    if (OnDelete != null)
                    {
                        OnDelete();
                    }
                    break;
                case "searchButton":
                    // Search raises the change event first, then saves the inputs.
                    updateOutSQLChangedEvent(sender, e);
                    rememberValueToSession(sender, e);
                    break;
                case "resetButton":
                    // Reset clears the inputs before raising the event and saving, so the saved
                    // state is the cleared one.
                    otherEventInterface(sender, e);
                    updateOutSQLChangedEvent(sender, e);
                    rememberValueToSession(sender, e);
                    break;
                default:
                    break;
            }
        }

        //执行添加脚本
        private void RegisterResourceScript(string file, string key)
        {
            // Reads an embedded resource of this assembly by full name, such as DATE_JS, and
            // decodes it with the system default code page. The text is registered as a startup
            // script under key unless that key is already registered. Page.RegisterStartupScript
            // emits the text as is, so it must carry its own script tags.
            Assembly asmb = Assembly.GetExecutingAssembly();
            using (Stream res = asmb.GetManifestResourceStream(file))
            {
                res.Position = 0;
                using (StreamReader reader = new StreamReader(res, System.Text.Encoding.Default))
                {
                    string str_date = reader.ReadToEnd();
                    if (!this.Page.IsStartupScriptRegistered(key))
                    {
                        this.Page.RegisterStartupScript(key, str_date);
                    }
                }
            }
        }

        private void DropDowm_SelectedIndexChanged(object sender, EventArgs e)
        {
            DropDownList drop = (DropDownList)sender;
            // Cascading drop-downs: the source field is looked up from the changed drop-down's ID.
            FieldInfo fieldInfo = GetFieldByPropertyName(drop.ID);
            if (fieldInfo != null)
            {
                // The target drop-down is found by SCL_ plus TargetFieldName. OnFillItem receives
                // it together with the newly selected value.
                SearchDropDown targetDropDown = this.FindControl(SEARCH_CONTROL_NAME_PRFFIX + fieldInfo.TargetFieldName) as SearchDropDown;
                if (targetDropDown != null)
                {
                    fieldInfo.OnFillItem(targetDropDown, drop.SelectedValue);
                }
            }
        }

        private FieldInfo GetFieldByPropertyName(string ctlId)
        {
            FieldInfo myFielInfo = null;
            // Strips the SCL_ prefix from the ID and returns the first field whose name matches,
            // or null.
            string fieldName = ctlId.Replace(SEARCH_CONTROL_NAME_PRFFIX, string.Empty);
            foreach (FieldInfo info in this.SearchFields)
            {
                if (info.FieldName == fieldName)
                {
                    myFielInfo = info;
                    break;
                }
            }
            return myFielInfo;
        }
        #endregion

        #region 样式调整
        /// <summary>
        /// 按照控件的个数来调节控件的宽度
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="diff"></param>
        private void SetWidthByCellIndex(TableCell cell, int diff)
        {
            // Positions repeat every RowControls * 2 cells, so with RowControls 4 cell 9 uses
            // ColumnWidth[1]. Positions beyond the array keep their current width.
            int setDiff = diff % (RowControls * 2);
            if (ColumnWidth != null && setDiff < ColumnWidth.Length)
            {
                cell.Width = ColumnWidth[setDiff];
            }
        }

        /// <summary>
        /// 调整行高
        /// </summary>
        /// <param name="row"></param>
        /// <param name="index"></param>
        private void TableRowSetHeight(TableRow row, int index)
        {
            // Only rows that have an entry in RowHeight get a height.
            if (RowHeight != null && index < RowHeight.Length)
            {
                row.Height = RowHeight[index];
            }
        }
        #endregion
    }
}
