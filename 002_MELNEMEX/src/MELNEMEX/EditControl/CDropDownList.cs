/*
 * A drop-down list that selects an item by text or value, raises its selection-changed handling
 * after each such set, and carries the shared field name, type and error label.
 */
using System.Web.UI.WebControls;

namespace MELNEMEX.EditControl
{
	internal class CDropDownList:System.Web.UI.WebControls.DropDownList,IControl
	{
		public CDropDownList()
		{
		}
		private string m_FieldName;
		private FieldType m_FieldType;

                /// <summary>
                /// OnSelectedIndexChanged is protected, so this lets outside code run the
                /// selection-changed handling on demand.
                /// </summary>
                public void RaiseSelectedIndex()
                {
                    OnSelectedIndexChanged(null);
                }

		public string Text
		{
			get
			{
				return this.SelectedItem == null ? string.Empty : this.SelectedItem.Text;
			}
			set
			{
				ListItem li=this.Items.FindByText(value);
				if(li!=null)
				{
					// Clears the current selection first so only the matched item ends up
					// selected, because a DropDownList rejects several selected items.
					this.SelectedIndex=-1;
					li.Selected=true;
				}
				// Runs even when no item matched and the selection is unchanged.
				this.OnSelectedIndexChanged(null);
			}
		}

		public string Value
		{
			get
			{
				return this.SelectedValue;
			}
			set
			{
				ListItem li=this.Items.FindByValue(value);
				if(li!=null)
				{
					this.SelectedIndex=-1;
					li.Selected=true;
				}
				this.OnSelectedIndexChanged(null);
			}
		}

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
