using System.Configuration;

namespace MELNEMEX.OrderWater.Commons
{
    /// <summary>
    /// Reads the application's appSettings.
    /// </summary>
    public class AppConfig
    {
        public string AppConfigGet(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
