/*
 * The common contract for edit controls. Enabled and Width come from the implementing web
 * controls' base classes.
 */
using System.Web.UI.WebControls;

namespace MELNEMEX.EditControl
{
	internal interface IControl
	{
        bool Enabled { get; set; }
		string Text
		{
			get;
			set;
		}

		string Value
		{
			get;
			set;
		}

		FieldType FieldType
		{
			get;
			set;
		}

		string FieldName
		{
			get;
			set;
		}

		Unit Width
		{
			get;
			set;
		}

		Label ErrorLabel
		{
			get;
			set;
		}
	}
}
