using System;

namespace ObdaNo.Utility.Logging
{
    /// <summary>
    /// The program's log, written through NLog as App configures it with WelnoNix.Logging.Init().
    /// </summary>
    public static class Logger
    {
        private static readonly NLog.Logger Log = NLog.LogManager.GetLogger("ObdaNo");

        public static void Info(string message)
        {
            Log.Info(message);
        }

        public static void Error(string message)
        {
            Log.Error(message);
        }

        public static void Error(Exception exception, string message)
        {
            Log.Error(exception, message);
        }
    }
}
