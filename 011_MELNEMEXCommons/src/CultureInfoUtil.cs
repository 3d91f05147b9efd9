using System.Globalization;
using System.Threading;

namespace MELNEMEX.OrderWater.Commons
{
    /// <summary>
    /// Sets the thread's UI culture from the "Culture" setting (default zh-CN), so every text the
    /// generators read from resources comes in one language.
    /// </summary>
    public static class CultureInfoUtil
    {
        public static void InitializeCulture()
        {
            string name = new AppConfig().AppConfigGet("Culture");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(string.IsNullOrEmpty(name) ? "zh-CN" : name);
        }
    }
}
