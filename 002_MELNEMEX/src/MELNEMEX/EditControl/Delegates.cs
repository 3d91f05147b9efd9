using System.Web.UI.WebControls;

namespace MELNEMEX.EditControl
{
    /// <summary>
    /// Called when the user presses Cancel.
    /// </summary>
    public delegate void CancelHandler();

    /// <summary>
    /// Called after Save has checked every field and written the values into the entity.
    /// </summary>
    public delegate void SaveDataHandler(object entity);

    /// <summary>
    /// Called when a drop-down's selection changes, to refill the target field's list for the
    /// selected value.
    /// </summary>
    public delegate void AddItemHandler(DropDownList target, string selectedValue);
}
