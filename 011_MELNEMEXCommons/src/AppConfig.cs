using System.Configuration;

namespace MELNEMEX.OrderWater.Commons
{
    /// <summary>
    /// Reads the application's appSettings.
    /// </summary>
    public static class AppConfig
    {
        public static string AppConfigGet(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
