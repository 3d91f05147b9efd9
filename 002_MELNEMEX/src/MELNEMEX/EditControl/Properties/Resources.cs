namespace MELNEMEX.EditControl.Properties
{
    /// <summary>
    /// The control's default texts and CSS class names, read from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static readonly System.Resources.ResourceManager resourceManager =
            new System.Resources.ResourceManager("MELNEMEX.EditControl.Properties.Resources", typeof(Resources).Assembly);

        internal static string EditControl_SaveDefaultText
        {
            get { return resourceManager.GetString("EditControl_SaveDefaultText"); }
        }

        internal static string EditControl_CancelDefaultText
        {
            get { return resourceManager.GetString("EditControl_CancelDefaultText"); }
        }

        internal static string EditControl_ButtonCSSClassName
        {
            get { return resourceManager.GetString("EditControl_ButtonCSSClassName"); }
        }

        internal static string EditControl_DateTextBoxCSSClassName
        {
            get { return resourceManager.GetString("EditControl_DateTextBoxCSSClassName"); }
        }

        internal static string EditControl_DefaultTableTitleString
        {
            get { return resourceManager.GetString("EditControl_DefaultTableTitleString"); }
        }

        internal static string EditControl_ValidationResultString
        {
            get { return resourceManager.GetString("EditControl_ValidationResultString"); }
        }
    }
}
