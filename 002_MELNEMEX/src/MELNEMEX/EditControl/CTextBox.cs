/*
 * A text box that fits the shared edit-control contract, with Value and Text reading and writing
 * the same string, plus the field name, type and error label.
 */
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace MELNEMEX.EditControl
{
	internal class CTextBox:TextBox,IControl
	{
		public CTextBox()
		{
		}

		/// <summary>
		/// Value has no separate state of its own: it forwards to the box's Text.
		/// </summary>
		public string Value
		{
			get
			{
				return this.Text;
			}
			set
			{
				this.Text = value;
			}
		}
		private string m_FieldName;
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
