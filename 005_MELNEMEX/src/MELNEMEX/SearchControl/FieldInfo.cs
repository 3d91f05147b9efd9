/*
 * Describes one search field as plain, serializable settings: the column it filters on, the label
 * shown, the value type, an optional list of choices and layout hints such as width and column
 * span. The object only stores values, and other code reads them to build and lay out the filter
 * controls. Instances can be built empty and filled through the properties, which XML
 * serialization needs, or made with the three-argument constructor.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Configuration;

using System.Xml.Serialization;
using MELNEMEX.OrderWater.Commons;
using System.Web.UI.HtmlControls;

namespace MELNEMEX.SearchControl
{
    [Serializable]
    public class FieldInfo
    {
        private string fieldName;
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while reading
        /// XML.
        /// </summary>
        public FieldInfo()
        {
        }

        /// <summary>
        /// All other properties keep their field defaults: Enabled and UseInItems are true, Width
        /// and ColumnSpan are 0, and Attributes is an empty table.
        /// </summary>
        public FieldInfo(string fieldName, string viewName, FieldType fieldType)
        {
            this.FieldName = fieldName;
            this.ViewName = viewName;
            this.FieldType = fieldType;
        }

        private string viewName;
        ///<summary>
        /// ViewName
        ///</summary>
        public string ViewName
        {
            get { return viewName; }
            set { viewName = value; }
        }

        ///<summary>
        /// FieldName
        ///</summary>
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        private FieldType fieldType;
        ///<summary>
        /// FieldType
        ///</summary>
        [XmlElement(typeof(FieldType))]
        public FieldType FieldType
        {
            get { return this.fieldType; }
            set { this.fieldType = value; }
        }

        /// <summary>
        /// With XmlElement on the array, XmlSerializer writes each ListItem as a sibling element
        /// rather than nesting them all under one wrapper element.
        /// </summary>
        private ListItem[] items;
        ///<summary>
        /// Items
        ///</summary>
        [XmlElement(typeof(ListItem))]
        public ListItem[] Items
        {
            get { return this.items; }
            set { this.items = value; }
        }

        private bool _useInItems = true;
        public bool UseInItems
        {
            get { return _useInItems; }
            set { _useInItems = value; }
        }

        private string defaultValue;
        public string DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        private bool enabled = true;
        public bool Enabled
        {
            set { this.enabled = value; }
            get { return this.enabled; }
        }

        private int width = 0;
        public int Width
        {
            // Zero or negative widths are ignored and the previous width stays, so the width
            // remains 0 until a positive value is set. ColumnSpan below takes any value without a
            // check.
            set
            {
                if (value > 0)
                {
                    this.width = value;
                }
            }
            get { return this.width; }
        }

        private int columnSpan = 0;
        public int ColumnSpan
        {
            set
            {
                this.columnSpan = value;
            }
            get { return this.columnSpan; }
        }

        private string targetFieldName;
        public string TargetFieldName
        {
            get { return targetFieldName; }
            set { targetFieldName = value; }
        }

        private AddItemHandler onFillItem = null;
        [XmlElement(typeof(AddItemHandler))]
        public AddItemHandler OnFillItem
        {
            get { return onFillItem; }
            set { onFillItem = value; }
        }

        /// <summary>
        /// Starts as an empty table so callers can add entries without creating one. The setter can
        /// still replace it, including with null.
        /// </summary>
        private Hashtable _attributes = new Hashtable();
        public Hashtable Attributes
        {
            get { return _attributes; }
            set { _attributes = value; }
        }
    }
}
