/*
 * Holds the settings for one edited field: its name, the view it appears in, its type, its choice
 * items and default value, and input and layout options such as width, length limit, text box
 * mode, rows, columns and column span. Every property is a plain pair over a private field, except
 * Width and MaxLength, whose setters keep the old value when given an empty width or a length of
 * zero or less. Because the class is marked serializable, all of its fields take part in binary
 * serialization, including the item array, the attribute table and the fill-item delegate.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace MELNEMEX.EditControl
{
    /// <summary>
    /// 用于表示一个编辑项目的信息
    /// </summary>
    [Serializable]
    public class FieldInfo
    {
        /// <summary>
        /// 构造
        /// </summary>
        public FieldInfo()
        {
        }

        /// <summary>
        /// 构造并初始化域名、视图名和域类型
        /// </summary>
        public FieldInfo(string fieldName, string viewName, FieldType fieldType)
        {
            // Assigns through the properties rather than the fields. All other settings keep their
            // field defaults.
            this.FieldName = fieldName;
            this.ViewName = viewName;
            this.FieldType = fieldType;
        }

        private string fieldName;
        /// <summary>
        /// Stays null until assigned, so code that reads Items must allow for there being no list.
        /// </summary>
        private System.Web.UI.WebControls.ListItem[] items;
        private string defaultValue;
        /// <summary>
        /// Starts at the default value of ListControlType until a caller sets it.
        /// </summary>
        private ListControlType itemsType;
        /// <summary>
        /// 视图名，一条记录中的信息可能要分几个界面显示，则每个界面称为一
        /// 个视图，这个属性用于指明。这个属性也称为Category（分类）
        /// </summary>
        public string ViewName
        {
            get
            {
                string result = viewName;
                return result;
            }
            set
            {
                viewName = value;
            }
        }

        private string viewName;
        /// <summary>
        /// 域名
        /// </summary>
        public string FieldName
        {
            get
            {
                string result = fieldName;
                return result;
            }
            set
            {
                fieldName = value;
            }
        }

        private MELNEMEX.EditControl.FieldType fieldType;
        /// <summary>
        /// 域类型
        /// </summary>
        public FieldType FieldType
        {
            get
            {
                MELNEMEX.EditControl.FieldType result = fieldType;
                return result;
            }
            set
            {
                fieldType = value;
            }
        }

        /// <summary>
        /// 对于下拉框、列表框等元素，则指定其中的元素
        /// </summary>
        public System.Web.UI.WebControls.ListItem[] Items
        {
            get
            {
                System.Web.UI.WebControls.ListItem[] result = items;
                // Returns the same array object that was assigned, so changing its elements also
                // changes this field's items.
                return result;
            }
            set
            {
                items = value;
            }
        }
        /// <summary>
        /// 项目的类型
        /// </summary>
        public ListControlType ItemsType
        {
            get
            {
                ListControlType result = itemsType;
                return result;
            }
            set
            {
                itemsType = value;
            }
        }

        /// <summary>
        /// Held as a plain delegate rather than an event, so assigning OnFillItem replaces any
        /// handlers already set, and any code holding the FieldInfo can read and invoke it.
        /// </summary>
        private AddItemHandler onFillItem;
        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue
        {
            get
            {
                string result = defaultValue;
                return result;
            }
            set
            {
                defaultValue = value;
            }
        }

        /// <summary>
        /// TargetFieldName serves two roles according to its note, and this class does not check
        /// which one a caller meant.
        /// </summary>
        private string targetFieldName;
        /// <summary>
        /// Unit.Empty here means no width was given.
        /// </summary>
        private System.Web.UI.WebControls.Unit width = System.Web.UI.WebControls.Unit.Empty;
        /// <summary>
        /// 输入宽度
        /// </summary>
        public System.Web.UI.WebControls.Unit Width
        {
            get
            {
                System.Web.UI.WebControls.Unit result = width;
                return result;
            }
            set
            {
                // An empty Unit is ignored, so once a width is set it cannot be cleared through
                // this setter. For example, setting 100px and then Unit.Empty leaves 100px.
                if (!value.IsEmpty)
                {
                    width = value;
                }
            }
        }

        private string toolTip;
        private bool isRequired = false;
        /// <summary>
        /// New fields are enabled and optional by default.
        /// </summary>
        private bool enabled = true;
        /// <summary>
        /// Stored verbatim; nothing in this class checks or encodes the HTML.
        /// </summary>
        private string appendedHtml;
        private int maxLength = 0;
        /// <summary>
        /// Single-line by default. TextRows and TextColumns are stored whatever this mode is.
        /// </summary>
        private System.Web.UI.WebControls.TextBoxMode textBoxMode=System.Web.UI.WebControls.TextBoxMode.SingleLine;
        /// <summary>
        /// Zero rows, columns and span mean nothing was set, and none of their setters rejects
        /// negative numbers.
        /// </summary>
        private int textRows = 0;
        private int textColumns = 0;
        private int columnSpan = 0;
        /// <summary>
        /// Starts as an empty table, so attributes can be added without assigning a table first.
        /// </summary>
        private System.Collections.Hashtable attributes = new System.Collections.Hashtable();
        /// <summary>
        /// 多重输入时目标域的域名、多值时的分隔符
        /// </summary>
        public string TargetFieldName
        {
            get
            {
                string result = targetFieldName;
                return result;
            }
            set
            {
                targetFieldName = value;
            }
        }

        /// <summary>
        /// 需要绑定值时触发的事件，用于用户自定义域的值绑定，这个功能是为ComboBox设定的。
        /// 在ComboBox被绑定前触发，用户可以根据指定的域明晰插入备选项。
        /// </summary>
        public AddItemHandler OnFillItem
        {
            get
            {
                AddItemHandler result = onFillItem;
                return result;
            }
            set
            {
                onFillItem = value;
            }
        }
        /// <summary>
        /// 输入是否为必须的
        /// </summary>
        public bool IsRequired
        {
            get
            {
                bool result = isRequired;
                return result;
            }
            set
            {
                isRequired = value;
            }
        }
        /// <summary>
        /// 输入提示
        /// </summary>
        public string ToolTip
        {
            get
            {
                string result = toolTip;
                return result;
            }
            set
            {
                toolTip = value;
            }
        }
        /// <summary>
        /// 输入是否允许，当修改记录、查看记录时可以指定为不允许，那么域的内容将将会显示到一个禁止的控件中。
        /// 如果是添加记录，则不用设定这个属性
        /// </summary>
        public bool Enabled
        {
            get
            {
                bool result = enabled;
                return result;
            }
            set
            {
                enabled = value;
            }
        }
        /// <summary>
        /// 输入的长度限制，使用字符数目，如果是0则允许输入任意长度
        /// </summary>
        public int MaxLength
        {
            get
            {
                int result = maxLength;
                return result;
            }
            set
            {
                // Zero and negative inputs are dropped, so after MaxLength = 50, assigning 0 still
                // leaves 50. The no-limit state exists only until the first positive value is set.
                if (value > 0)
                {
                    maxLength = value;
                }
            }
        }
        /// <summary>
        /// 文本框类型
        /// </summary>
        public System.Web.UI.WebControls.TextBoxMode TextBoxMode
        {
            get
            {
                System.Web.UI.WebControls.TextBoxMode result = textBoxMode;
                return result;
            }
            set
            {
                textBoxMode = value;
            }
        }
        /// <summary>
        /// 文本框行数
        /// </summary>
        public int TextRows
        {
            get
            {
                int result = textRows;
                return result;
            }
            set
            {
                textRows = value;
            }
        }
        /// <summary>
        /// 文本框列数
        /// </summary>
        public int TextColumns
        {
            get
            {
                int result = textColumns;
                return result;
            }
            set
            {
                textColumns = value;
            }
        }
        /// <summary>
        /// 当前格子占据的列数数目
        /// </summary>
        public int ColumnSpan
        {
            get
            {
                int result = columnSpan;
                return result;
            }
            set
            {
                columnSpan = value;
            }
        }
        /// <summary>
        /// 对象的属性集合
        /// </summary>
        public System.Collections.Hashtable Attributes
        {
            get
            {
                System.Collections.Hashtable result = attributes;
                // Returns the live table, so entries added through the getter are stored on this
                // FieldInfo.
                return result;
            }
            set
            {
                // Replaces the whole table rather than merging into it, and accepts null, so code
                // that reads Attributes cannot assume a table is present.
                attributes = value;
            }
        }
        /// <summary>
        /// 附加在HTML展现代码后面的HTML，这里添加的HTML代码没有涉及控件的绑定
        /// 和工作，一般用于进行界面的装饰
        /// </summary>
        public string AppendedHtml
        {
            get
            {
                string result = appendedHtml;
                return result;
            }
            set
            {
                appendedHtml = value;
            }
        }
    }
}
