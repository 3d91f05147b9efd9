/*
 * Relative output folders for generated pages and the web project.
 */
namespace WebUIGenerator.Adapter
{
    public class Constants
    {
        public const string BaseWebPath = "UI/";
        public const string PagesPath = "UI/Pages/";
    }
}
