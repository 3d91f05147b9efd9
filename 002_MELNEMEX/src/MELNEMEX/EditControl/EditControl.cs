/*
 * Builds an ASP.NET edit form for one object: the FieldInfo list and the object itself are kept in
 * Session, while display and style settings live in ViewState. CreateChildControls lays the fields
 * out as RowControls label/input pairs per table row, asks GetControl(FieldInfo) for an input
 * suited to each field type, and appends a table with Save and Cancel buttons. On the first
 * request OnLoad copies property values from the object into the inputs, unless the mode is Add. A
 * Save click checks each input, converts its text with ConvertToType and writes it onto the object
 * by reflection. OnSaveData is called only when no field failed; otherwise errors go to per-input
 * labels and/or a script alert.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Reflection;
using System.ComponentModel;
using MELNEMEX.EditControl.Properties;
using FieldControls;
using InputControls;
using DropDownFieldControls;
using CheckBoxListFieldControls;

namespace MELNEMEX.EditControl
{
    /// <summary>
    /// 一个简单的编辑数据的控件，可以根据业务对象生成相应的编辑界面，没错，只有界面，不包括保存到数据库的代码，你需要使用反射、CodeSmith模版等工具自己生成
    /// 可以处理全部基本类型的编辑，自动生成编辑界面。
    /// 数据保存的代码，需要自己生成
    /// </summary>
    [DefaultProperty("Text")]
    [ToolboxData("<{0}:EditControl runat=server width=\"80%\"></{0}:EditControl>")]
    public class EditControl : WebControl
    {
        /// <summary>
        /// 表格控件
        /// </summary>
        Table mainTable = new Table();

        /// <summary>
        /// 是否已经创建过子控件
        /// </summary>
        private bool m_HasCreateChild = false;

        /// <summary>
        /// 一个常量，每个控件对应控件ID前面都加这个，用于区分整个追加的下拉列表控件和其他控件
        /// </summary>
        private const string CONTROL_CLIENT_PREFIX = "ECL_";

        /// <summary>
        /// 放置在Page.Session里面的信息的头部，用于区分当前Session是不是该控件的编辑表单的
        /// </summary>
        private const string SESSIONNAME = "EditControl";

        /// <summary>
        /// 日历控件的脚本文件名
        /// </summary>
        private const string CALENDAR_SCRIPT = "MELNEMEX.EditControl.WindowsCalendar.js";

        /// <summary>
        /// 公用的基本脚本文件名称
        /// </summary>
        private const string COMMONS_SCRIPT = "MELNEMEX.EditControl.Commons.js";

        /// <summary>
        /// 获取和设置字段信息。
        /// </summary>
        [Browsable(false)]
        public FieldInfo[] EidtFields
        {
            get
            {
                // The session key does not include the control ID, so every EditControl in the
                // same session reads and writes the same array. When nothing is stored, or the
                // stored object is not a FieldInfo[], an empty array is returned instead of null,
                // and the form then has no field rows.
                FieldInfo[] infos = Page.Session[SESSIONNAME + "FieldInfo"] as FieldInfo[];
                if (infos != null)
                {
                    return infos;
                }
                return new FieldInfo[0];
            }
            set
            {
                // Fields must be assigned before child controls are created, because
                // CreateChildControls reads this list once to build the layout.
                Page.Session[SESSIONNAME + "FieldInfo"] = value;
            }
        }

        /// <summary>
        /// 获取和设置实体对象，用于获取和设置显示的信息。
        /// </summary>
        [Browsable(false)]
        public object EntityObject
        {
            get
            {
                // Returns null when nothing is stored. OnLoad reads properties from this object
                // outside Add mode, and SaveData writes onto it in every mode, so it must be set
                // before either runs.
                if (Page.Session[SESSIONNAME + "ObjectInfo"] != null)
                {
                    return Page.Session[SESSIONNAME + "ObjectInfo"];
                }
                return null;
            }
            set
            {
                // This uses the same constant session key, so it is shared by all instances in the
                // session, as with EidtFields.
                Page.Session[SESSIONNAME + "ObjectInfo"] = value;
            }
        }

        /// <summary>
        /// 获取和设置控件的编辑状态。
        /// </summary>
        [Browsable(false)]
        public ControlType ControlType
        {
            get
            {
                // When nothing is stored, the mode is Add. Add skips copying entity values in
                // OnLoad. View hides the Save button, makes text inputs read-only, disables
                // drop-downs and adds no password confirmation box.
                if (this.ViewState["ControlType"] != null)
                {
                    return (ControlType)this.ViewState["ControlType"];
                }
                return ControlType.Add;
            }
            set
            {
                // The mode is kept in ViewState, so it survives postbacks of the same page. It
                // should be set before child controls are built, since CreateChildControls,
                // SetCellContent and GetControl all read it.
                this.ViewState["ControlType"] = value;
            }
        }

        /// <summary>
        /// 获取点击取消按钮时候执行的操作
        /// </summary>
        [Browsable(false)]
        public CancelHandler OnCancel
        {
            get
            {
                return m_OnCancel;
            }
            set
            {
                m_OnCancel = value;
            }
        }
        /// <summary>
        /// Called by ButtonClick when the Cancel button is pressed; while null, a Cancel click does
        /// nothing.
        /// </summary>
        private CancelHandler m_OnCancel;

        /// <summary>
        /// 获取保存数据的时候需要执行的操作
        /// </summary>
        [Browsable(false)]
        public SaveDataHandler OnSaveData
        {
            get
            {
                return m_OnSaveData;
            }
            set
            {
                m_OnSaveData = value;
            }
        }
        /// <summary>
        /// Receives EntityObject only after every field has been converted and written. While null,
        /// a Save click does not run SaveData at all.
        /// </summary>
        private SaveDataHandler m_OnSaveData;

        #region 显示相关属性
       /// <summary>
        /// 获取和设置是否显示生成的表格标题。
        /// </summary>
        [Category("显示"), Description("是否显示表格的Caption属性"), DefaultValue(false)]
        public bool ShowTableCaption
        {
            get
            {
                // This only switches the caption on; its text comes from the resource string read
                // in CreateChildControls.
                return this.ValueOfBooblean("ShowTableCaption", false);
            }
            set
            {
                this.ViewState["ShowTableCaption"] = value;
            }
        }


        /// <summary>
        /// 获取和设置设定数据的时侯，验证值是否通过，如果不通过的话，是否显示提示框
        /// </summary>
        [Category("显示"), Description("转换错误的时候，是否显示对话框"), DefaultValue(true)]
        public bool ShowMessageBox
        {
            get
            {
                // Read by SaveData after a failed save: when true, all collected messages are
                // shown in one alert and focus moves to the last failing input.
                return this.ValueOfBooblean("ShowMessageBox", true);
            }
            set
            {
                this.ViewState["ShowMessageBox"] = value;
            }
        }
        /// <summary>
        /// 获取和设置当设定数据的时侯验证失败时是否在输入控件的后面追加显示错误信息。
        /// </summary>
        [Category("显示"), Description("转换错误的时候,错误信息是否放在控件的后面"), DefaultValue(false)]
        public bool ShowErrorAfter
        {
            get
            {
                // When true, SaveData writes each failing field's HTML-encoded message into that
                // input's ErrorLabel.
                return this.ValueOfBooblean("ShowErrorAfter", false);
            }
            set
            {
                this.ViewState["ShowErrorAfter"] = value;
            }
        }

        /// <summary>
        /// 获取和设置一行显示的控制数目
        /// </summary>
        [Category("显示"), Description("每行放置的控件组数目，默认为2个"), DefaultValue(2)]
        public int RowControls
        {
            get
            {
                return this.ValueOfInt("RowControls", 2);
            }
            set
            {
                // Zero or negative values are ignored and the previous value (2 by default) stays.
                // CreateChildControls divides by this value, so it must stay positive.
                if (value > 0)
                {
                    this.ViewState["RowControls"] = value;
                }
            }
        }

        /// <summary>
        /// 获取和设置保存按钮的文本
        /// </summary>
        [Category("显示"), Description("保存按钮的文本"), DefaultValue("保存")]
        public string SaveButtonText
        {
            get
            {
                // When ViewState holds no entry, the text comes from the resource, not from the
                // DefaultValue attribute.
                return System.Convert.ToString(this.ValueOfString("SaveButtonText", Resources.EditControl_SaveDefaultText));
            }
            set
            {
                this.ViewState["SaveButtonText"] = value;
            }
        }

        /// <summary>
        /// 获取和设置保存按钮上面的图片
        /// </summary>
        [Category("显示"), Description("保存按钮的图片"), DefaultValue(null)]
        public string SaveButtonImage
        {
            get
            {
                // Null by default. A non-empty URL makes CreateButton render an ImageButton that
                // uses the button text as its tooltip.
                return System.Convert.ToString( this.ValueOfString("SaveButtonImage" ,null));
            }
            set
            {
                this.ViewState["SaveButtonImage"] = value;
            }
        }
       
        /// <summary>
        /// 取消按钮的文本
        /// </summary>
        [Category("显示"), Description("取消按钮的文本"), DefaultValue("取消")]
        public string CancelButtonText
        {
            get
            {
                return System.Convert.ToString( this.ValueOfString("CancelButtonText", Resources.EditControl_CancelDefaultText));
            }
            set
            {
                this.ViewState["CancelButtonText"] = value;
            }
        }

        /// <summary>
        /// 取消按钮的图片
        /// </summary>
        [Category("显示"), Description("取消按钮的图片"), DefaultValue(null)]

        public string CancelButtonImage
        {
            get
            {
                return Convert.ToString( this.ValueOfString("CancelButtonImage",null));
            }
            set
            {
                this.ViewState["CancelButtonImage"] = value;
            }
        }
        #endregion

        #region 样式相关属性
        /// <summary>
        /// 标签的水平对齐方式
        /// </summary>
        [Category("样式"), Description("标签的水平对齐方式"), DefaultValue(typeof(HorizontalAlign), "Left")]
        public HorizontalAlign LabelHorizontalAlign
        {
            get
            {
                // Applied to every label cell as it is created.
                if (this.ViewState["LabelHorizontalAlign"] != null)
                {
                    return (HorizontalAlign)this.ViewState["LabelHorizontalAlign"];
                }
                return HorizontalAlign.Left;
            }
            set
            {
                this.ViewState["LabelHorizontalAlign"] = value;
            }
        }

        /// <summary>
        /// 列的宽度
        /// </summary>
        [Category("样式"), Description("列的宽度集合，宽度使用Unit类型"), DefaultValue(typeof(Unit), "")]
        public Unit[] ColumnWidth
        {
            get
            {
                if (this.ViewState["ColumnWidth"] != null)
                {
                    // SetCellWidth picks an entry by the cell's position among the label and
                    // content cells, modulo twice RowControls; positions with no entry keep the
                    // width set when the cell was added.
                    return (Unit[])this.ViewState["ColumnWidth"];
                }
                return new Unit[0];
            }
            set
            {
                this.ViewState["ColumnWidth"] = value;
            }
        }

        /// <summary>
        /// 行的高度
        /// </summary>
        [Category("样式"), Description("行的高度集合，高度使用Unit类型"), DefaultValue(typeof(Unit), "")]
        public Unit[] RowHeight
        {
            get
            {
                if (this.ViewState["RowHeight"] != null)
                {
                    // Entry r sets the height of table row r; rows past the end of the array keep
                    // their default height.
                    return (Unit[])this.ViewState["RowHeight"];
                }
                return new Unit[0];
            }
            set
            {
                this.ViewState["RowHeight"] = value;
            }
        }

        /// <summary>
        /// 设置控件宽度
        /// </summary>
        [Category("样式"), Description("文本输入款或者下拉列表控件的统一的宽度")]
        public Unit ContentControlWidth
        {
            get
            {
                if (this.ViewState["ContentControlWidth"] != null)
                {
                    // When not empty, GetControl applies it after FieldInfo.Width, so it wins. It
                    // also sizes the password confirmation box.
                    return (Unit)this.ViewState["ContentControlWidth"];
                }
                return Unit.Empty;
            }
            set
            {
                this.ViewState["ContentControlWidth"] = value;
            }
        }

        /// <summary>
        /// 所有按钮的宽度
        /// </summary>
        [Category("样式"), Description("所有按钮的宽度"), DefaultValue(typeof(Unit), "")]
        public Unit ButtonWidth
        {
            get
            {
                if (this.ViewState["ButtonWidth"] != null)
                {
                    // When not empty, it replaces the width CreateButton derives from the text
                    // length.
                    return (Unit)this.ViewState["ButtonWidth"];
                }
                return Unit.Empty;
            }
            set
            {
                this.ViewState["ButtonWidth"] = value;
            }
        }

        /// <summary>
        /// 设置或者获取的表格的背景色，如果为空颜色，它被设置为浅色
        /// </summary>
        [Category("样式"), Description("表格的背景色"), DefaultValue(typeof(Color), "127, 150, 190")]
        public Color TableBackColor
        {
            get
            {
                if (this.ViewState["TableBackColor"] != null)
                {
                    return (Color)this.ViewState["TableBackColor"];
                }
                return Color.FromArgb(127, 150, 190);
            }
            set
            {
                // Color.Empty is never stored; assigning it stores the default color, so this
                // getter never returns Empty.
                if (value.Equals(Color.Empty))
                {
                    this.ViewState["TableBackColor"] = Color.FromArgb(127, 150, 190);

                }
                else
                {
                    this.ViewState["TableBackColor"] = value;
                }
            }
        }

        /// <summary>
        /// 设置或者获取的表格行背景色，如果为空颜色，它被设置为浅色
        /// </summary>
        [Category("样式"), Description("表格行背景色"), DefaultValue(typeof(Color), "232, 251, 247")]
        public Color TableRowBackColor
        {
            get
            {
                if (this.ViewState["TableRowBackColor"] != null)
                {
                    return (Color)this.ViewState["TableRowBackColor"];
                }
                return Color.FromArgb(232, 251, 247);
            }
            set
            {
                // Color.Empty is replaced by the default color before storing, as for
                // TableBackColor.
                if (value.Equals(Color.Empty))
                {
                    this.ViewState["TableRowBackColor"] = Color.FromArgb(232, 251, 247);

                }
                else
                {
                    this.ViewState["TableRowBackColor"] = value;
                }
            }
        }
        /// <summary>
        /// 设置或者获取的标签这一个的背景色，如果为空颜色，它被设置为浅色
        /// </summary>
        [Category("样式"), Description("放置标签信息的单元格背景色"), DefaultValue(typeof(Color), "241, 246, 255")]
        public Color LabelBackColor
        {
            get
            {
                if (this.ViewState["LabelBackColor"] != null)
                {
                    return (Color)this.ViewState["LabelBackColor"];
                }
                return Color.FromArgb(241, 246, 255);
            }
            set
            {
                // Color.Empty is replaced by the default color before storing; the value is
                // applied to every label cell.
                if (value.Equals(Color.Empty))
                {
                    this.ViewState["LabelBackColor"] = Color.FromArgb(241, 246, 255);

                }
                else
                {
                    this.ViewState["LabelBackColor"] = value;
                }
            }
        }

        /// <summary>
        /// 设置或者获取的内容单元格的背景色，如果为空颜色，它被设置为浅色
        /// </summary>
        [Category("样式"), Description("放置显示内容的单元格背景色"), DefaultValue(typeof(Color), "250, 252, 255")]
        public Color ContentBackColor
        {
            get
            {
                if (this.ViewState["ContentBackColor"] != null)
                {
                    return (Color)this.ViewState["ContentBackColor"];
                }
                return Color.FromArgb(250, 252, 255);
            }
            set
            {
                // Color.Empty is replaced by the default color before storing. SetCellContent also
                // copies this color onto disabled or View-mode inputs placed in these cells.
                if (value.Equals(Color.Empty))
                {
                    this.ViewState["ContentBackColor"] = Color.FromArgb(250, 252, 255);

                }
                else
                {
                    this.ViewState["ContentBackColor"] = value;
                }
            }
        }

        /// <summary>
        /// 设置按钮的背景颜色
        /// </summary>
        [Category("样式"), Description("所有按钮的背景颜色"), DefaultValue(typeof(Color), "")]
        public Color ButtonBackColor
        {
            get
            {
                // Unlike the other colors, Empty is kept here, and CreateButton then leaves the
                // button background unset.
                if (this.ViewState["ButtonBackColor"] != null)
                {
                    return (Color)this.ViewState["ButtonBackColor"];
                }
                return Color.Empty;
            }
            set
            {
                this.ViewState["ButtonBackColor"] = value;
            }
        }
        /// <summary>
        /// 设置按钮的样式
        /// </summary>
        [Category("样式"), Description("所有按钮的样式"), DefaultValue("bt")]
        public string ButtonCssClass
        {
            get
            {
                // The default comes from the resource and is applied only to text buttons, not to
                // ImageButtons.
                return this.ValueOfString("ButtonCssClass", Resources.EditControl_ButtonCSSClassName);
            }
            set
            {
                this.ViewState["ButtonCssClass"] = value;
            }
        }
        /// <summary>
        /// 设置日期输入框的样式
        /// </summary>
        [Category("样式"), Description("日期文本框的CSS样式"), DefaultValue("txt_calendar")]
        public string DateCssClass
        {
            get
            {
                // GetControl applies this class to date inputs unless the field's Attributes
                // contain a CssClass key; View mode clears it again.
                return this.ValueOfString("DateCssClass", Resources.EditControl_DateTextBoxCSSClassName);
            }
            set
            {
                this.ViewState["DateCssClass"] = value;
            }
        }
        #endregion

        /// <summary>
        /// 读取ViewState的值，如果值为Null，则返回默认值
        /// </summary>
        /// <param name="name">要读取的ViewState的名称</param>
        /// <param name="defValue">默认值</param>
        /// <returns>ViewState的值</returns>
        private string ValueOfString(string name, string defValue)
        {
            if (this.ViewState[name] != null)
            {
                // Any stored object is turned into text with ToString.
                return this.ViewState[name].ToString();
            }
            return defValue;
        }

        /// <summary>
        /// 读取ViewState的值，如果值为Null，则返回默认值
        /// </summary>
        /// <param name="name">要读取的ViewState的名称</param>
        /// <param name="defValue">默认值</param>
        /// <returns>ViewState的值</returns>
        private int ValueOfInt(string name, int defValue)
        {
            if (this.ViewState[name] != null)
            {
                // The cast assumes the entry was stored as an int; any other boxed type throws
                // InvalidCastException.
                return (int)this.ViewState[name];
            }
            return defValue;
        }
        /// <summary>
        /// 读取ViewState的值，如果值为Null，则返回默认值
        /// </summary>
        /// <param name="name">要读取的ViewState的名称</param>
        /// <param name="defValue">默认值</param>
        /// <returns>ViewState的值</returns>
        private bool ValueOfBooblean(string name, bool defValue)
        {
            if (this.ViewState[name] != null)
            {
                // The cast assumes a boxed bool; another type throws InvalidCastException.
                return (bool)this.ViewState[name];
            }
            return defValue;
        }
        /// <summary>
        /// 读取ViewState的值，如果值为Null，则返回defValue参数指定的Color
        /// </summary>
        /// <param name="name">要读取的ViewState的名称</param>
        /// <param name="defValue">默认值</param>
        /// <returns>ViewState的值</returns>
        private Color ValueOfColor(string name, Color defValue)
        {
            if (this.ViewState[name] != null)
            {
                return (Color)this.ViewState[name];
            }
            return defValue;
        }

        /// <summary>
        /// 当控件加载的时候执行
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnLoad(EventArgs e)
        {
            // EnsureChildren(false) does not set the flag, so this check always passes here;
            // EnsureChildControls itself runs CreateChildControls only once per request.
            if (!this.m_HasCreateChild)
            {
                this.EnsureChildren(false);
            }
            base.OnLoad(e);

            // Values are loaded from the entity only on the first request. Postbacks do not
            // overwrite the inputs from the session object.
            if (!this.Page.IsPostBack)
            {
                string defValue = string.Empty;
                // Only direct children of each cell are visited, which is where SetCellContent
                // places the inputs.
                foreach (TableRow tr in this.mainTable.Rows)
                {
                    foreach (TableCell cell in tr.Cells)
                    {
                        foreach (Control c in cell.Controls)
                        {
                            // RaiseSelectionChanged is called on every DropDownFieldControl on the
                            // first request, in every mode, before that control's value is set.
                            if (c is DropDownFieldControl)
                            {
                                ((DropDownFieldControl)c).RaiseSelectionChanged();
                            }
                            IEditableField tt = c as IEditableField;
                            if (this.ControlType != ControlType.Add && tt != null)
                            {
                                // The control's FieldName has the prefix removed so that it
                                // matches the entity property name. string.Concat turns a null
                                // property value into an empty string, and any other value into
                                // its default ToString text.
                                defValue = string.Concat(ReflectionUtil.GetProperty(this.EntityObject, tt.FieldName.Replace(CONTROL_CLIENT_PREFIX, "")));
                                tt.Value = defValue;
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// 确保子控件已经创建
        /// </summary>
        /// <param name="markCreated">是否标记为已创建</param>
        private void EnsureChildren(bool markCreated)
        {
            // EnsureChildControls calls CreateChildControls only while ChildControlsCreated is
            // false.
            this.EnsureChildControls();
            if (markCreated)
            {
                this.m_HasCreateChild = true;
            }
        }

        /// <summary>
        /// 创建子控件
        /// </summary>
        protected override void CreateChildControls()
        {
            string caption = Resources.EditControl_DefaultTableTitleString;
            // After clearing, mainTable becomes the first child and the button table, added at the
            // end, becomes the second.
            this.Controls.Clear();
            this.Controls.Add(mainTable);
            // The common script is registered under the key kys.js; RegisterScript skips it when
            // that key is already registered on the page.
            this.RegisterScript(EditControl.COMMONS_SCRIPT, "kys.js");
            if (this.ShowTableCaption)
            {
                mainTable.Caption = caption;
            }
            mainTable.BorderWidth = 0;
            mainTable.CellPadding = 0;
            mainTable.CellSpacing = 1;
            mainTable.BackColor = TableBackColor;
            mainTable.HorizontalAlign = HorizontalAlign.Center;
            mainTable.Width = Unit.Percentage(98d);
            mainTable.CssClass = "table_edit";

            // 计算列的总数
            int fieldCount = this.EidtFields.Length;
            foreach (FieldInfo f in this.EidtFields)
            {
                if (f.ColumnSpan > 0)
                {
                    fieldCount = fieldCount + f.ColumnSpan - 1;
                }

            }

            // 计算总行数
            int totalRows = fieldCount / this.RowControls;
            // This is ceiling division. With RowControls 2, 4 slots give 2 rows and 5 slots give 2
            // rows plus 1 for the remainder, so 3.
            if (fieldCount % this.RowControls > 0) totalRows++;

            int index = 0;

            string title = string.Empty;

            //控制宽度属性
            int cindex = 0;
            // fi counts the extra slots taken so far by spanning fields. Subtracting it from the
            // row's first slot number gives the index of the row's first field.
            int fi = 0;
            for (int r = 0; r < totalRows; r++)
            {

                TableRow tr = new TableRow();
                tr.Width = Unit.Percentage(100d);
                this.SetRowHeight(tr, r);
                this.mainTable.Rows.Add(tr);

                // Trace with RowControls 2 and fields A (span 2), B, C. In row 0, cindex is 0 and
                // A fills the row, so fi becomes 1. In row 1, cindex is 2 - 1 = 1, so B and C are
                // placed.
                cindex = r * this.RowControls - fi;
                // placed counts the slots used in this row so far, including a span's extra slots.
                // A later spanning field in the same row uses it to shrink its span.
                int placed = 0;

                //	控制宽度标准
                Unit w1 = Unit.Percentage(30 / this.RowControls);
                Unit w2 = Unit.Percentage(60 / this.RowControls);

                for (int c = cindex; c < cindex + this.RowControls; c++)
                {
                    if (c < this.EidtFields.Length)
                    {
                        FieldInfo f = this.EidtFields[c];
                        //控制label的宽度
                        Unit w = Unit.Pixel(f.ViewName.Length * 30);

                        TableCell labelCell = AddHeadCell(tr, w1);
                        labelCell.HorizontalAlign = this.LabelHorizontalAlign;
                        labelCell.BackColor = this.LabelBackColor;
                        // index counts every label and content cell across all rows, but not the
                        // filler cells. SetCellWidth reduces it modulo twice RowControls.
                        this.SetCellWidth(labelCell, index++);
                        Label viewLabel = new Label();
                        title = f.ViewName;
                        if (f.IsRequired)
                        {
                            // Required fields get a red asterisk in the label; the label Text is
                            // rendered as HTML, and a full-width colon is appended.
                            title += "<font color='red'>*</font>";
                        }
                        viewLabel.Text = title+"：";
                        labelCell.Controls.Add(viewLabel);
                        TableCell controlCell = AddCell(tr, w2);
                        controlCell.BackColor = this.ContentBackColor;
                        this.SetCellWidth(controlCell, index++);
                        // When a spanning field is not first in its row and is wider than the slots
                        // left in the row, its span is cut to them. This changes the FieldInfo held
                        // in session, so the reduced span persists into later requests.
                        if (f.ColumnSpan > 0)
                        {
                            int surCol = this.RowControls;
                            if (placed > 0)
                            {
                                surCol = surCol - placed;
                                f.ColumnSpan = Math.Min(f.ColumnSpan, surCol);
                            }
                            // A span of n covers its own content cell plus n-1 further
                            // label/content pairs, hence 2n-1 table cells: span 2 gives 3 and span
                            // 3 gives 5.
                            controlCell.ColumnSpan = 2 * (f.ColumnSpan) - 1; //批次控制单元格列合并
                            c = c + f.ColumnSpan - 1;
                            // Adding n-1 to fi pulls the next row's starting field index back by
                            // the slots this field used beyond its own.
                            fi = fi + f.ColumnSpan - 1;
                        }
                        placed++;

                        if (f.ColumnSpan > 0)
                        {
                            placed = placed + f.ColumnSpan - 1;
                        }
                        // Builds the input, the optional password confirmation box, the error
                        // label and any appended HTML inside the content cell.
                        this.SetCellContent(controlCell, f);
                    }
                    else if (c < (r + 1) * this.RowControls)
                    {
                        // When fields run out before the row is full, each remaining slot gets an
                        // empty cell spanning two columns, standing in for a label/content pair.
                        TableCell cell = AddCell(tr, w1);
                        cell.Controls.Add(new LiteralControl("&nbsp;"));
                        cell.ColumnSpan = 2;
                    }
                    else
                    {
                        break;
                    }

                }
            }

            //	添加按钮单元格
            Table t = new Table();
            t.CellPadding = 0;
            t.CellSpacing = 0;
            t.Width = Unit.Percentage(100d);
            t.CssClass = "table_bottombtn";

            TableRow bottomRow = new TableRow();
            t.Rows.Add(bottomRow);
            TableCell buttonCell = AddCell(bottomRow, Unit.Percentage(100d));
            buttonCell.Height = Unit.Pixel(30);
            buttonCell.CssClass = "td_bottombtn";
            buttonCell.HorizontalAlign = HorizontalAlign.Right;
            // View mode shows only the Cancel button.
            if (this.ControlType != ControlType.View)
            {
                buttonCell.Controls.Add(CreateButton("btSave", this.SaveButtonText, this.SaveButtonImage));
            }
            buttonCell.Controls.Add(new LiteralControl("&nbsp;&nbsp;&nbsp;"));
            buttonCell.Controls.Add(CreateButton("btnCancel", this.CancelButtonText, this.CancelButtonImage));
            buttonCell.Controls.Add(new LiteralControl("&nbsp;&nbsp;&nbsp;"));

            this.Controls.Add(t);
            // Called after the table and buttons are added to Controls.
            base.CreateChildControls();
        }

        /// <summary>
        /// 当选择下拉列表触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FillInSelectValue(object sender, EventArgs e)
        {
            // The sender must be a DropDownList. GetControl attaches this handler only to
            // string-field drop-downs whose FieldInfo has OnFillItem set.
            DropDownList combo = (DropDownList)sender;
            // The combo's ID is the prefix plus FieldName; GetEidtFieldByFieldName strips the
            // prefix to find the matching FieldInfo.
            FieldInfo fieldInfo = GetEidtFieldByFieldName(combo.ID);
            if (fieldInfo != null)
            {
                // The target is looked up by the same prefixed ID scheme that GetControl uses. The
                // as-cast yields null for any control that is not a DropDownFieldControl, and then
                // nothing is filled.
                DropDownFieldControl stringBox = this.FindControl("ECL_" + fieldInfo.TargetFieldName) as DropDownFieldControl;
                if (stringBox != null)
                {
                    // OnFillItem gets the target list together with the source list's selected
                    // value, so it can fill the target from the current selection.
                    fieldInfo.OnFillItem(stringBox, combo.SelectedValue);
                }
            }
        }


        /// <summary>
        /// 处理按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonClick(object sender, EventArgs e)
        {
            Control c = sender as Control;
            string id =c.ID;
            // Both Button and ImageButton clicks route here, and the IDs given in CreateButton
            // choose the action.
            switch (id)
            {
                case "btnCancel":
                    if (this.OnCancel != null)
                    {
                        this.OnCancel();
                    }
                    break;
                case "btSave":
                    // Without a save delegate the click is ignored, so no checks run and the
                    // entity is left unchanged.
                    if (this.OnSaveData != null)
                    {
                        SaveData();
                    }
                    break;
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        private void SaveData()
        {
            // Gathers one line per failing field, in the form ViewName：message followed by a
            // newline.
            string conversionError = string.Empty;

            IEditableField errorControl = null;
            System.Web.UI.Control lastErrorControl = null;
            if (this.OnSaveData != null)
            {
                // Fields are handled in EidtFields order, and each one that passes is written onto
                // the session entity at once. When a later field fails, the earlier properties are
                // already changed even though OnSaveData is not called.
                foreach (FieldInfo f in this.EidtFields)
                {
                    try
                    {
                        //如果修改的是密码，判断两次是否一致。
                        //修改了密码，但是与确认密码不符合
                        errorControl = GetControl(f.FieldName);
                        if (errorControl != null)
                        {
                            if (f.TextBoxMode == TextBoxMode.Password)
                            {
                                // SetCellContent names the confirmation box FieldName plus the
                                // prefix. In View mode no such box exists, so the comparison is
                                // skipped; otherwise the texts must match exactly.
                                IEditableField passwordConfirmBox = GetControl(f.FieldName + CONTROL_CLIENT_PREFIX);
                                if (passwordConfirmBox != null && passwordConfirmBox.Value != errorControl.Value)
                                {
                                    throw new Exception("密码和确认密码不一致！");
                                }
                            }
                            // Whitespace-only input counts as empty for required fields.
                            if (f.IsRequired && errorControl.Value.Trim() == string.Empty)
                            {
                                throw new Exception("该控件的值不允许为空，请输入700字以内的字符串。");
                            }
                            //测试类型是否可以转换
                             object value= ConvertToType(f.FieldType,errorControl.Value);
                           
                            // The entity property name is FieldName. A failure inside SetProperty
                            // is also caught and reported as this field's error.
                            ReflectionUtil.SetProperty(this.EntityObject, f.FieldName, value);
                            // A field that succeeds has any earlier error text cleared from its
                            // label.
                            errorControl.ErrorLabel.Text = string.Empty;
                        }
                    }
                    catch (Exception ex)
                    {
                        // errorControl is assigned first inside try, so here it is the current
                        // field's input, or null when none was found.
                        if (errorControl != null && this.ShowErrorAfter)
                        {
                            // The exception message is HTML-encoded before it goes into the label.
                            errorControl.ErrorLabel.Text = "<font color='red'>" + HttpUtility.HtmlEncode(ex.Message);
                        }
                        // Example: for a field shown as Age with a format error, the line is
                        // Age：message followed by a newline.
                        conversionError += string.Format("{0}：{1}\n", f.ViewName, ex.Message);
                        // Only the last failing input is kept, and that is the one the alert
                        // script focuses.
                        lastErrorControl = errorControl as System.Web.UI.Control;
                    }
                }
                if (conversionError != string.Empty)
                {
                    if (this.ShowMessageBox)
                    {
                        // Both values go through EncodeScriptString because they are placed inside
                        // quoted JavaScript string literals. The script shows every collected
                        // message in one alert and then calls setFocus with the last failing
                        // control's client ID.
                        string str = string.Format("<script type=\"text/javascript\">alert(\"{0}\");setFocus('{1}');</script>", EncodeScriptString(conversionError), EncodeScriptString(lastErrorControl.ClientID));
                        base.Page.RegisterStartupScript("", str);
                    }
                    // No save happens after an error, although fields converted earlier in the
                    // loop are already set on the entity.
                    return;
                }
                // The delegate receives the same session object that the loop just updated.
                this.OnSaveData(this.EntityObject);
            }
        }

        /// <summary>
        /// 将文本转换为可放入脚本字符串常量中的形式
        /// </summary>
        /// <param name="value">原始文本</param>
        /// <returns>转义后的文本</returns>
        private static string EncodeScriptString(string value)
        {
            // Escapes text for use inside a single- or double-quoted JavaScript literal. Example:
            // say "hi" followed by a newline becomes say \"hi\"\n, with a literal backslash-n.
            StringBuilder sb = new StringBuilder();
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\'': sb.Append("\\'"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    default:
                        if (ch < 0x20 || ch == '<' || ch == '>' || ch == '&' || ch == '\u2028' || ch == '\u2029')
                        {
                            sb.AppendFormat("\\u{0:x4}", (int)ch);
                        }
                        else
                        {
                            sb.Append(ch);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 设置单元格的宽度
        /// </summary>
        /// <param name="cell">目标单元格</param>
        /// <param name="index">索引</param>
        private void SetCellWidth(TableCell cell, int index)
        {
            // With RowControls 2 the modulus is 4. For index 5, ci is 1, so ColumnWidth[1], the
            // first content position, is used.
            int ci = index % (this.RowControls * 2);
            if (this.ColumnWidth != null && ci < this.ColumnWidth.Length)
            {
                cell.Width = this.ColumnWidth[ci];
            }
        }

        /// <summary>
        /// 设置行的高度
        /// </summary>
        /// <param name="r">目标行</param>
        /// <param name="index">索引</param>
        private void SetRowHeight(TableRow r, int index)
        {
            // Row r uses RowHeight[r] when the array is that long; otherwise the row keeps its
            // default height.
            if (this.RowHeight != null && index < this.RowHeight.Length)
            {
                r.Height = this.RowHeight[index];
            }
        }

        /// <summary>
        /// 添加单元格
        /// </summary>
        /// <returns>新添加的单元格对象</returns>
        private TableCell AddCell(TableRow tr, Unit w)
        {
            TableCell td = new TableCell();
            td.Width = w;
            tr.Cells.Add(td);
            return td;
        }

        /// <summary>
        /// 添加Th单元格
        /// </summary>
        /// <returns>新添加的Th单元格对象</returns>
        private TableCell AddHeadCell(TableRow tr, Unit w)
        {
            // Label cells are header cells, so they render as th elements rather than td.
            TableHeaderCell thc = new TableHeaderCell();
            thc.Width = w;
            tr.Cells.Add(thc);
            return thc;
        }
        
        /// <summary>
        /// 创建按钮
        /// </summary>
        /// <param name="id">控件ID</param>
        /// <param name="text">追加的文本</param>
        /// <returns>生成的按钮</returns>
        private WebControl CreateButton(string id, string text, string imageUrl)
        {
            // A non-empty image URL gives an ImageButton. The text then only becomes its tooltip,
            // and it always gets the btn_save class instead of ButtonCssClass.
            if (!string.IsNullOrEmpty(imageUrl))
            {
                ImageButton ib = new ImageButton();
                ib.ID = id;
                ib.ToolTip = text;
                ib.ImageUrl = imageUrl;
                ib.CssClass = "btn_save";
                ib.Style.Add("cursor", "hand");
                ib.Click += new ImageClickEventHandler(ButtonClick);
                return ib;
            }
            else
            {
                Button b = new Button();
                b.ID = id;
                b.Text = text;
                b.Style.Add("cursor", "hand");
                b.CssClass = this.ButtonCssClass;
                if (this.ButtonBackColor != Color.Empty)
                {
                    b.BackColor = this.ButtonBackColor;
                }
                // The width grows with the text: two characters give 40 + 20 * 2 = 80 pixels. A
                // non-empty ButtonWidth replaces this value.
                b.Width = Unit.Pixel(40 + 20 * text.Length);
                if (this.ButtonWidth != Unit.Empty)
                {
                    b.Width = this.ButtonWidth;
                }
                // Both button kinds share ButtonClick, which tells them apart by ID.
                b.Click += new EventHandler(ButtonClick);
                return b;
            }
        }

        /// <summary>
        /// 设置单元格的内容
        /// </summary>
        /// <param name="f">字段</param>
        private void SetCellContent(TableCell tc, FieldInfo f)
        {
            //	控制html标签类型
            IEditableField c = this.GetControl(f);
            WebControl wc = c as WebControl;
            // Disabled fields and View mode take on the cell's background, or white when the cell
            // has none, and lose their border, so the value looks like plain text.
            if (!f.Enabled || this.ControlType == ControlType.View)
            {
                wc.BackColor = tc.BackColor != Color.Empty ? tc.BackColor : Color.White;
                wc.BorderStyle = BorderStyle.None;
            }
            tc.Controls.Add(new LiteralControl("&nbsp;"));

            //密码需要确认文本框
            if (f.FieldType == FieldType.String
                && f.TextBoxMode == TextBoxMode.Password
                && this.ControlType != ControlType.View)
            {
                TextFieldControl passwordConfrimBox = new TextFieldControl();
                passwordConfrimBox.ReadOnly = !f.Enabled;
                // The prefix is appended as a suffix: a field named Password gets a confirmation
                // box whose FieldName is PasswordECL_, the name SaveData looks up.
                passwordConfrimBox.FieldName = f.FieldName + CONTROL_CLIENT_PREFIX ;
                passwordConfrimBox.FieldType = f.FieldType;
                passwordConfrimBox.TextMode = f.TextBoxMode;
                if (!this.ContentControlWidth.IsEmpty)
                {
                    passwordConfrimBox.Width = this.ContentControlWidth;
                }
                tc.Controls.Add(new LiteralControl("确认密码："));
                tc.Controls.Add(wc);

                //此处多个空格针对IE
                tc.Controls.Add(new LiteralControl(string.Format("&nbsp;&nbsp;{0}", Resources.EditControl_ValidationResultString)));
                tc.Controls.Add(passwordConfrimBox);
                tc.Controls.Add(c.ErrorLabel);
            }
            else
            {
                tc.Controls.Add(wc);
                tc.Controls.Add(c.ErrorLabel);
            }

            if (!string.IsNullOrEmpty(f.AppendedHtml))
            {
                // AppendedHtml is inserted as a raw literal, without encoding.
                tc.Controls.Add(new LiteralControl(f.AppendedHtml));
            }
        }

        /// <summary>
        /// 根据字段信息生成不同的编辑控件
        /// </summary>
        /// <param name="f">字段信息</param>
        /// <returns>生成的编辑控件</returns>
        private IEditableField GetControl(FieldInfo f)
        {
            // Exactly one of dtc, sc and chk gets set for the known field types. Which one it is
            // decides the read-only handling and where the attributes are copied.
            IEditableField c = null;
            TextFieldControl dtc = null;
            DropDownFieldControl sc = null;
            CheckBoxListFieldControl chk = null;

            switch (f.FieldType)
            {
                case FieldType.Boolean:
                    sc = new DropDownFieldControl();
                    // Custom items replace the default pair. The default values True and False
                    // match what Convert.ToBoolean accepts in ConvertToType.
                    if (f.Items != null)
                    {
                        foreach (ListItem li in f.Items)
                        {
                            sc.Items.Add(li);
                        }
                    }
                    else
                    {
                        sc.Items.Add(new ListItem("真", "True"));
                        sc.Items.Add(new ListItem("假", "False"));
                    }
                    // The first item is selected unless a non-blank DefaultValue selects another
                    // one.
                    sc.SelectedIndex = 0;
                    sc.ID = CONTROL_CLIENT_PREFIX + f.FieldName;
                    if (!IsNullOrEmpty(f.DefaultValue))
                    {
                        sc.SelectedValue = f.DefaultValue;
                    }
                    c = sc;
                    break;
                case FieldType.DateTime:
                    dtc = new TextFieldControl();
                    // When the field supplies a CssClass attribute, the date class is not set here
                    // and the attribute is copied later.
                    if (f.Attributes["CssClass"]==null)
                    {
                        dtc.CssClass = this.DateCssClass;
                    }
                    if (!IsNullOrEmpty(f.DefaultValue))
                    {
                        dtc.Value = f.DefaultValue;
                    }
                    c = dtc;
                    break;
                case FieldType.Numeric:
                    dtc = new TextFieldControl();
                    if (!IsNullOrEmpty(f.DefaultValue))
                    {
                        dtc.Value = f.DefaultValue;
                    }
                    c = dtc;
                    break;
                case FieldType.String:
                    if (f.Items != null)
                    {
                        // A string field with Items becomes a check-box list or a drop-down,
                        // depending on ItemsType.
                        if (f.ItemsType == ListControlType.CheckBoxList)
                        {
                            chk = new CheckBoxListFieldControl();
                            foreach (ListItem li in f.Items)
                            {
                                chk.Items.Add(li);
                            }
                            chk.ID = CONTROL_CLIENT_PREFIX + f.FieldName;
                            if (!IsNullOrEmpty(f.DefaultValue))
                            {
                                chk.Value = f.DefaultValue;
                            }
                            c = chk;
                        }
                        else
                        {
                            sc = new DropDownFieldControl();
                            sc.SelectedIndex = 0;
                            foreach (ListItem li in f.Items)
                            {
                                sc.Items.Add(li);
                            }
                            sc.ID = CONTROL_CLIENT_PREFIX + f.FieldName;
                            if (f.OnFillItem != null)
                            {
                                // AutoPostBack makes each selection change post back, so
                                // FillInSelectValue can refill the list named by TargetFieldName.
                                sc.AutoPostBack = true;
                                sc.SelectedIndexChanged += new EventHandler(FillInSelectValue);
                            }
                            if (!IsNullOrEmpty(f.DefaultValue))
                            {
                                sc.Value = f.DefaultValue;
                            }
                            c = sc;
                        }
                    }
                    else
                    {
                        // A string field without Items gets a plain text input.
                        dtc = new TextFieldControl();
                        if (!IsNullOrEmpty(f.DefaultValue))
                        {
                            dtc.Value = f.DefaultValue;
                        }
                        c = dtc;

                    }
                    break;
            }

            //设置输入框
            if (dtc != null)
            {
                dtc.ToolTip = f.ToolTip;
                if (f.MaxLength > 0)
                {
                    // The maxlength attribute limits typing. The onkeyup handler calls the client
                    // function checkInputLength with the limit, and the tooltip states the range;
                    // for MaxLength 50 it reads up to 50.
                    dtc.Attributes.Add("maxlength", string.Format("{0}", f.MaxLength));
                    dtc.Attributes.Add("onkeyup",string.Format("checkInputLength(this,{0},this.value.length)", f.MaxLength));
                    dtc.ToolTip += string.Format("\n输入长度范围：\n\t大于0，且小于或等于{0}", f.MaxLength);
                }
                // TextMode, Rows and Columns come straight from the FieldInfo, so a password or
                // multi-line mode set there applies here.
                dtc.TextMode = f.TextBoxMode;
                dtc.Rows = f.TextRows;
                dtc.Columns = f.TextColumns;

                // Text inputs become read-only rather than disabled. View mode also clears
                // CssClass, which removes the date styling.
                dtc.ReadOnly = !f.Enabled;
                if (this.ControlType == ControlType.View)
                {
                    dtc.ReadOnly = true;
                    dtc.CssClass = "";
                }
            }
            else
            {
                // Lists use Enabled instead. In View mode drop-downs are disabled, while a
                // check-box list keeps FieldInfo.Enabled.
                c.Enabled = f.Enabled;
                if (this.ControlType == ControlType.View && chk == null)
                {
                    c.Enabled = false;
                }

            }

            if (!f.Width.IsEmpty)
            {
                c.Width = f.Width;
            }
            // Assigned after the field's own width, so a non-empty ContentControlWidth always
            // wins.
            if (!this.ContentControlWidth.IsEmpty)
            {
                c.Width = this.ContentControlWidth;
            }

            // FieldName is stored without the prefix. GetControl(string), OnLoad and SaveData all
            // match on this plain name.
            c.FieldName = f.FieldName;
            c.FieldType = f.FieldType;
            c.ErrorLabel.ForeColor = Color.Red;

            // Every entry of the field's Attributes is copied onto whichever concrete control was
            // created.
            foreach (System.Collections.DictionaryEntry entry in f.Attributes)
            {
                if (dtc != null)
                {
                    if (this.isExist(entry.Key.ToString(), f.Attributes))
                    {
                        dtc.Attributes[entry.Key.ToString()] = "";
                    }
                    dtc.Attributes.Add(entry.Key.ToString(), entry.Value.ToString());
                }
                if (sc != null)
                {
                    if (this.isExist(entry.Key.ToString(), f.Attributes))
                    {
                        sc.Attributes[entry.Key.ToString()] = "";
                    }
                    sc.Attributes.Add(entry.Key.ToString(), entry.Value.ToString());
                }
                if (chk != null)
                {
                    if (this.isExist(entry.Key.ToString(), f.Attributes))
                    {
                        chk.Attributes[entry.Key.ToString()] = "";
                    }
                    chk.Attributes.Add(entry.Key.ToString(), entry.Value.ToString());
                }
            }
            return c;
        }

        /// <summary>
        /// 判断某个属性是否已经存在
        /// </summary>
        /// <param name="s"></param>
        /// <param name="htable"></param>
        /// <returns></returns>
        private bool isExist(string s, Hashtable htable)
        {
            bool flag = false;
            // The keys are cast to string as they are enumerated, so a non-string key throws
            // InvalidCastException. The match is exact and case-sensitive.
            foreach (string s2 in htable.Keys)
            {
                if (s2 == s)
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }
        /// <summary>
        /// 判断字符窜是否为空
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool IsNullOrEmpty(string str)
        {
            bool result = true;
            // Whitespace-only text counts as empty here, unlike string.IsNullOrEmpty, so a
            // DefaultValue of spaces is ignored.
            if (!(str == null || (str.Trim() == string.Empty)))
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 根据字段名称获取字段定义
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private FieldInfo GetEidtFieldByFieldName(string name)
        {
            FieldInfo result = null;
            // Replace removes every occurrence of the prefix, not only a leading one: ECL_A_ECL_
            // becomes A_.
            string fname = name.Replace(CONTROL_CLIENT_PREFIX, string.Empty);
            foreach (FieldInfo f in this.EidtFields)
            {
                // The first FieldInfo with a matching name is returned; null means no match.
                if (f.FieldName == fname)
                {
                    result = f;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// 将正确的脚本文件添加到页面
        /// </summary>
        /// <param name="scriptName"></param>
        /// <param name="key"></param>
        private void RegisterScript(string scriptName, string key)
        {
            // Scripts are read from resources embedded in this assembly. The name must match the
            // embedded name exactly, or GetManifestResourceStream returns null and the Position
            // assignment throws.
            Assembly asm = Assembly.GetExecutingAssembly();
            using (Stream scriptFile = asm.GetManifestResourceStream(scriptName))
            {
                scriptFile.Position = 0;

                // Encoding.Default is the system's default encoding, so the embedded script's
                // bytes are read in that encoding.
                using (StreamReader sr = new StreamReader(scriptFile, Encoding.Default))
                {
                    string scriptText = sr.ReadToEnd();
                    // Each key is registered once per page, so several instances add the script
                    // only once.
                    if (!base.Page.IsStartupScriptRegistered(key))
                    {
                        base.Page.RegisterStartupScript(key, scriptText);
                    }
                }
            }
        }

        /// <summary>
        /// 根据字段名称获取字段的类型
        /// 用于字符串和枚举
        /// </summary>
        /// <param name="e"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        private object ConvertToType(FieldType e, string v)
        {
            object ret = null;
            // The result is a boxed value matching FieldType, ready for
            // ReflectionUtil.SetProperty.
            switch (e)
            {
                case FieldType.String:
                    ret = v; break;
                case FieldType.Numeric:
                    if (v != null && v.Trim() != string.Empty)
                    {
                        ret = Convert.ToDecimal(v);
                    }
                    else
                    {
                        // Empty numeric input gives a boxed int 0 rather than a decimal.
                        ret = 0;
                    }
                    break;
                case FieldType.DateTime:
                    if (v != null && v.Trim() != string.Empty)
                    {
                        ret = Convert.ToDateTime(v);
                    }
                    else
                    {
                        // Empty date input becomes 1900-01-01.
                        ret = Convert.ToDateTime("1900-01-01");
                    }
                    break;
                case FieldType.Boolean:
                    if (v != null && v.Trim() != string.Empty)
                    {
                        // The labels 真 and 假 map directly. The default list values True and False
                        // go to Convert.ToBoolean, which accepts them in any case and throws
                        // FormatException for other text.
                        if (v == "真")
                        {
                            ret = true;
                        }
                        else if (v == "假")
                        {
                            ret = false;
                        }
                        else
                        {
                            ret = Convert.ToBoolean(v);
                        }
                    }
                    else
                    {
                        ret = false;
                    }
                    break;
            }
            // Any FieldType not handled above returns null.
            return ret;
        }
        /// <summary>
        /// 根据名称获取控件
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private IEditableField GetControl(string name)
        {
            // Only direct children of the table cells are searched. The break leaves only the
            // innermost loop, so when several controls share a name, the last one in table order
            // is returned.
            IEditableField cc = null;
            foreach (TableRow tr in this.mainTable.Rows)
            {
                foreach (TableCell cell in tr.Cells)
                {
                    foreach (Control c in cell.Controls)
                    {
                        if (c is IEditableField && ((IEditableField)c).FieldName == name)
                        {
                            cc = (IEditableField)c;
                            break;
                        }
                    }
                }
            }

            return cc;
        }
    }
}
