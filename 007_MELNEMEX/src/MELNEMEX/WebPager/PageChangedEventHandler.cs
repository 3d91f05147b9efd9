namespace MELNEMEX.WebPager
{
    /// <summary>
    /// Raised when the pager moves to another page.
    /// </summary>
    public delegate void PageChangedEventHandler(object sender, Pager.PageChangedEventArgs e);
}
