/*
 * A horizontal check box list whose checked items are read and written as one comma-separated
 * string, by display text through Text or by item value through Value, plus the field name, type
 * and error label the edit controls share.
 */
using System;
using System.Web.UI.WebControls;

namespace MELNEMEX.EditControl
{
	internal class CCheckBoxList:CheckBoxList,IControl
	{
		public CCheckBoxList()
		{
			this.RepeatDirection = RepeatDirection.Horizontal;
		}

		public string Text
		{
			get
			{
				// Each checked item is added with a trailing comma: with A and C checked the loop
				// builds "A,C," and the Trim below returns "A,C". With none checked the result is
				// empty.
				string result = "";
				for(int i=0;i<this.Items.Count;i++)
				{
					if (this.Items[i].Selected)
					{
						result+=String.Format("{0},", this.Items[i].Text);
					}
				}
				return result.Trim(',');
			}
			set
			{
				if (value==null)
				{
					value = "";
				}
				// Null becomes empty and each part is trimmed, so "A, C" checks A and C. Parts
				// matching no item are skipped, and checked items stay checked.
				string[] vals=value.Split(',');
				for(int i=0;i<vals.Length;i++)
				{
					string val=vals[i].Trim();
					ListItem li=this.Items.FindByText(val);
					if (li!=null)
					{
						li.Selected = true;
					}
				}
			}
		}

		public string Value
		{
			get
			{
				string result="";
				for(int i=0;i<this.Items.Count;i++)
				{
					if (this.Items[i].Selected)
					{
						result+=String.Format("{0},", this.Items[i].Value);
					}
				}
				return result.Trim(',');
			}
			set
			{
				if (value==null)
				{
					value = "";
				}
				// Same parsing as the Text setter, matched against item values instead of text.
				string[] vals=value.Split(',');
				for(int i=0;i<vals.Length;i++)
				{
					string val=vals[i].Trim();
					ListItem li=this.Items.FindByValue(val);
					if (li!=null)
					{
						li.Selected = true;
					}
				}
			}
		}

		private string m_FieldName;
		public string FieldName
		{
			get
			{
				return m_FieldName;
			}
			set
			{
				m_FieldName = value;
			}
		}
		private FieldType m_FieldType;
		public FieldType FieldType
		{
			get
			{
				return m_FieldType;
			}
			set
			{
				m_FieldType = value;
			}
		}

		private Label errorLabel = new Label();
		/// <summary>
		/// 錯誤提示
		/// </summary>
		public Label ErrorLabel
		{
			get
			{
				return errorLabel;
			}
			set
			{
				errorLabel = value;
			}
		}
	}
}
