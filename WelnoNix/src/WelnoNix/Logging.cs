/*
 * Sets up NLog in code so that Error and Fatal messages, with exception stack traces, go to
 * WelnoNix.log in the application base directory, and exposes that named logger statically.
 */
using NLog;
using NLog.Targets;

namespace WelnoNix {
	/// <summary>
	/// Класс для ленировки логирования
	/// </summary>
	public class Logging {
		/// <summary>
		/// Null until Init runs, so Init must be called before anything logs.
		/// </summary>
		public static Logger Logger { get; private set; }

		/// <summary>
		/// Инициализация Логгера
		/// </summary>
		public static void Init() {
			var config = new NLog.Config.LoggingConfiguration();

			var fileTarget = new FileTarget();
			config.AddTarget("file", fileTarget);
			fileTarget.FileName = "${basedir}/WelnoNix.log";
			fileTarget.Layout = "${date}: ${message} ${exception:format=ToString,StackTrace}";

			var rule = new NLog.Config.LoggingRule("*", LogLevel.Error, fileTarget);
			config.LoggingRules.Add(rule);

			LogManager.Configuration = config;
			Logger = NLog.LogManager.GetLogger("WelnoNix");
		}
	}
}
