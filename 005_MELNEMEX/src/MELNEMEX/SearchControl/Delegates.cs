using System.Web.UI.WebControls;

namespace MELNEMEX.SearchControl
{
    /// <summary>
    /// Raised by the Add button.
    /// </summary>
    public delegate void AddNewHandler();

    /// <summary>
    /// Raised by the Delete button.
    /// </summary>
    public delegate void DeleteHandler();

    /// <summary>
    /// Raised by Search with the new query.
    /// </summary>
    public delegate void OutSQLChangedHandle(object sender, OutSQLChangedEventArgs e);

    /// <summary>
    /// Called when a list's selection changes, to refill the target field's list for the
    /// selected value.
    /// </summary>
    public delegate void AddItemHandler(DropDownList target, string selectedValue);
}
