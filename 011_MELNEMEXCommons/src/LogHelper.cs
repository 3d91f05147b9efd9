using System;
using log4net;

namespace MELNEMEX.OrderWater.Commons
{
    /// <summary>
    /// Writes to the application's log4net log.
    /// </summary>
    public static class LogHelper
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LogHelper));

        public static void Debug(object message)
        {
            log.Debug(message);
        }

        public static void Error(Exception e)
        {
            log.Error(e.Message, e);
        }
    }
}
