/*
 * Declares what an editable input field exposes: enabled state, text, value, data kind, field
 * name, width, and a label for showing errors.
 */
using System.Web.UI.WebControls;

namespace FieldControls
{
    /// <summary>
    /// InputField 的接口描述
    /// </summary>
    internal interface IEditableField
    {
        bool Enabled
        { get; set; }
        string Text
        { get; set; }
        string Value
        { get; set; }
        MELNEMEX.EditControl.FieldType             FieldType
        { get; set; }
        string FieldName
        { get; set; }
        Unit Width
        { get; set; }

        Label ErrorLabel
        {get;set;}
      }
}
