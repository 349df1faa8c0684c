/*
 * Sets process-wide culture, crash handling, the default window style and TLS 1.2 before any
 * window exists, then decides at startup whether the app may run. Startup needs the "-launch"
 * argument unless a debugger is attached, and "-minimized" builds the main window but leaves it
 * hidden.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using ObdaNo.Models;
using ObdaNo.Utility;
using Galbemex.Welralin.Resources.Localization;
using WelnoNix;
using Galbemex.Welralin.Resources.Localization.Resources.WelralinPrint;

namespace ObdaNo
{
    public partial class App
    {
        public App()
        {
            LocalizationModel model = new LocalizationModel();
            CultureInfo newCulture = new CultureInfo(model.LocaleSettings.Locale);
            // Both cultures are set so that resource lookup and number or date formatting on this
            // thread follow the saved locale.
            Thread.CurrentThread.CurrentUICulture = newCulture;
            Thread.CurrentThread.CurrentCulture = newCulture;

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            // Implicit styles match only the exact type, so without this derived windows such as
            // MainWindow would not get the style keyed by typeof(Window).
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata { DefaultValue = FindResource(typeof(Window)) });

            // https://stackoverflow.com/questions/36228382/httpclient-fails-with-ssl-tls-secure-channel-if-ssl-tls-protocol-version-is-hi
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            Logging.Init();
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception exception = (Exception) e?.ExceptionObject;
            Logging.Logger.Fatal(exception, "UnhandledException");
            ErrorModel.ShowSendErrorDialog(exception, null);

            // Exits with code 1 once the dialog returns, so the process ends right after the
            // report.
            Environment.Exit(1);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
        private void App_OnStartup(object sender, StartupEventArgs e)
        {
            if (!e.Args.Contains("-launch") && !Debugger.IsAttached)
            {
                MessageBox.Show("Use ObdaNoLauncher.exe to start the application");
                Shutdown();
            }
            else
            {
                MainWindow mw = new MainWindow();
                // With "-minimized" the window is still constructed, but ShowDialog is skipped.
                if (!e.Args.Contains("-minimized"))
                {
                    mw.ShowDialog();
                }
            }
        }
    }
}
