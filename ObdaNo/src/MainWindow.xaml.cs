/*
 * Hosts the navigation frame and a system tray icon, so the app keeps running in the tray between
 * uses. The constructor loads version data synchronously and starts the documents watcher.
 * Window_Initialized then builds the tray icon and its menu and navigates to the credentials page.
 * Closing only hides the window to the tray unless CurrentFlow.ShutDown was set by the Close menu
 * item; Closed stops the watcher. After every navigation the page-dependent properties are raised
 * again so bindings refresh.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Navigation;
using ObdaNo.Annotations;
using ObdaNo.Models;
using ObdaNo.Pages;
using ObdaNo.Utility;
using ObdaNo.ViewModels;
using GarmeNo;
using WelnoNix;
using WelralinEnums = ObdaNo.Models.WelralinEnums;
using LocalizedResources = Galbemex.Welralin.Resources.Localization.Resources.WelralinPrint.Resources;

namespace ObdaNo
{
    public partial class MainWindow : INotifyPropertyChanged
    {
        private Icon _icon;
        public System.Windows.Forms.NotifyIcon NotifyIcon { get; set; }
        public System.Windows.Forms.ContextMenu WelralinPrintContextMenu { get; set; }
        public bool IsStartPage => MainFrame?.NavigationService?.Content is DocumentsPage;
        /// <summary>
        /// False when there is no navigation service yet, or while the login or credentials page is
        /// showing.
        /// </summary>
        public bool IsLoggedInPage => MainFrame?.NavigationService != null &&
                                      !(MainFrame.NavigationService.Content is LoginPage ||
                                        MainFrame.NavigationService.Content is UserCredentialsPage);

        /// <summary>
        /// FiniteCredits and InfiniteCredits are opposites only while logged in; on login pages
        /// both are false. For example, an Enterprise account on the documents page gives
        /// InfiniteCredits true and FiniteCredits false.
        /// </summary>
        public bool FiniteCredits => IsLoggedInPage && (CurrentFlow.AccountLevel != WelralinEnums.AccountLevel.Enterprise
                                                        && CurrentFlow.AccountLevel != WelralinEnums.AccountLevel.Internal);
        public bool InfiniteCredits => IsLoggedInPage && (CurrentFlow.AccountLevel == WelralinEnums.AccountLevel.Enterprise
                                                          || CurrentFlow.AccountLevel == WelralinEnums.AccountLevel.Internal);

        public string BuyCreditsText => LocalizedResources.BuyCredits;
        /// <summary>
        /// ToLower uses the current culture, and both texts are read again on each change
        /// notification, so they follow the locale set in the constructor.
        /// </summary>
        public string CreditsText => LocalizedResources.Credits.ToLower();

        public MainWindow()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(new LocalizationModel().LocaleSettings.Locale);

            CurrentFlow.IsError = false;
            RegexOperations.Init();
            WelralinDocumentsWatcher.Start();
            WelralinDocumentsWatcher.NewWelralinDocument += WelralinDocumentsWatcherOnNewWelralinDocument;

            Task<VersionData> updateDataTask = new VersionControl().LoadVersionData();
            // Blocks the UI thread until the version data is loaded, so CurrentFlow.VersionData is
            // set before InitializeComponent runs.
            updateDataTask.Wait();
            CurrentFlow.VersionData = updateDataTask.Result;
            InitializeComponent();
            // MainFrame exists only after InitializeComponent, so the Navigated hook has to follow
            // it.
            MainFrame.NavigationService.Navigated += NavigationServiceOnNavigated;

            string[] args = Environment.GetCommandLineArgs();
            if (args.Contains("-minimized"))
            {
                Hide();
            }
        }

        private void NavigationServiceOnNavigated(object sender, NavigationEventArgs navigationEventArgs)
        {
            object extraData = navigationEventArgs.ExtraData;
            // A navigation whose extra data is true removes the page it came from from the back
            // stack, so Back cannot return to it.
            if (extraData is bool && (bool)extraData)
            {
                MainFrame.NavigationService.RemoveBackEntry();
            }

            NotifyOnPropertyChanged();
        }

        private void NotifyOnPropertyChanged()
        {
            OnPropertyChanged(nameof(IsStartPage));
            OnPropertyChanged(nameof(IsLoggedInPage));
            OnPropertyChanged(nameof(FiniteCredits));
            OnPropertyChanged(nameof(InfiniteCredits));
            OnPropertyChanged(nameof(BuyCreditsText));
            OnPropertyChanged(nameof(CreditsText));
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            // A relative path resolves against the current working directory, not the executable's
            // folder.
            _icon = new Icon("favicon.ico");
            NotifyIcon = new System.Windows.Forms.NotifyIcon
            {
                Icon = _icon,
                Visible = true,
                Text = LocalizedResources.Title
            };

            NotifyIcon.MouseUp += (o, args) =>
                {
                    // Only the left button restores the window; the right button is left to the
                    // context menu.
                    if (args.Button == System.Windows.Forms.MouseButtons.Left) 
                        ShowWindow(o, args);
                };

            // A MenuItem captioned "-" is drawn as a separator.
            WelralinPrintContextMenu = new System.Windows.Forms.ContextMenu(new[]   
            {
                new System.Windows.Forms.MenuItem(LocalizedResources.OpenWelralinPrint, ShowWindow),
                new System.Windows.Forms.MenuItem(LocalizedResources.AddDocument, InvokeAddDocument),
                new System.Windows.Forms.MenuItem(LocalizedResources.Configure, InvokeConfigure),
                new System.Windows.Forms.MenuItem("-"),
                new System.Windows.Forms.MenuItem(LocalizedResources.Close, (o, args) =>
                {
                    // The flag must be set before Close so that Window_Closing lets the close go
                    // through instead of hiding to the tray.
                    CurrentFlow.ShutDown = true;
                    Close();
                })
            });

            WelralinPrintContextMenu.Popup += (o, args) =>
            {
                // Indices follow the constructor order above: 1 is Add document and 2 is
                // Configure. Reordering the menu items means updating these.
                WelralinPrintContextMenu.MenuItems[2].Enabled = IsStartPage;
                // Add document is enabled only while the frame shows a DocumentsPage, and
                // InvokeAddDocument relies on this for its cast.
                WelralinPrintContextMenu.MenuItems[1].Enabled = MainFrame.Content is DocumentsPage;
            };

            NotifyIcon.ContextMenu = WelralinPrintContextMenu;
            NotifyIcon.BalloonTipClicked += ShowWindow;

            UserCredentialsModel credentialsModel = new UserCredentialsModel();
            // Both branches build the same page; only the flag differs, and it is the result of
            // loading the saved credentials.
            MainFrame.Navigate(credentialsModel.LoadCredentials()? 
                               new UserCredentialsPage(credentialsModel, true): 
                               new UserCredentialsPage(credentialsModel, false));
        }

        private void InvokeConfigure(object sender, EventArgs eventArgs)
        {
            ShowWindow(this, new EventArgs());
            SettingsButton_OnClick(this, new RoutedEventArgs());
        }

        private void InvokeAddDocument(object sender, EventArgs eventArgs)
        {
            // The page is read before the window is shown; the cast holds because the menu item is
            // enabled only on DocumentsPage.
            DocumentsPage dp = (DocumentsPage) MainFrame.Content ;
            ShowWindow(this, new EventArgs());
            dp.AddDocument_Click(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Tray handler: a visible, non-minimized window is only activated; otherwise it is shown
        /// and restored to Normal.
        /// </summary>
        private void ShowWindow(object sender, EventArgs eventArgs)
        {
            if (WindowState != WindowState.Minimized &&
                Visibility == Visibility.Visible )
            {
                Activate();
                Focus();
            }
            else
            {
                Show();
                Focus();
                this.WindowState = WindowState.Normal;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A normal close hides to the tray and shows a five-second balloon; only an explicit
            // shutdown removes the tray icon.
            if (!CurrentFlow.ShutDown)
            {
                Hide();
                e.Cancel = true;
                NotifyIcon.ShowBalloonTip(5000, "Welralin Print", LocalizedResources.TrayMessage, System.Windows.Forms.ToolTipIcon.Info);
            }
            else
            {
                NotifyIcon.Visible = false;
                NotifyIcon.Dispose();
            }
        }

        private void WelralinDocumentsWatcherOnNewWelralinDocument(object sender, WelralinDocumentsWatcherEventArgs welralinDocumentsWatcherEventArgs)
        {
            ShowWindow();
            NotifyIcon.ShowBalloonTip(3000, Title, string.Format(LocalizedResources.TrayMessageNewDocument, RegexOperations.ExtractDisplayFileName(welralinDocumentsWatcherEventArgs.FileName) + Environment.NewLine), System.Windows.Forms.ToolTipIcon.Info);
            // If the send page is showing, the frame steps back to the previous page.
            if (MainFrame?.NavigationService != null && MainFrame.NavigationService.Content is DocumentsSendPage)
            {
                MainFrame.NavigationService?.GoBack();
            }
        }

        public void ShowWindow()
        {
            if (!Window.IsVisible)
            {
                Window.Show();
            }

            if (Window.WindowState != WindowState.Normal)
            {
                Window.WindowState = WindowState.Normal;
            }

            Window.Activate();
            // Toggling Topmost brings the window in front of other windows without leaving it
            // always on top.
            Window.Topmost = true;
            Window.Topmost = false;
            Window.Focus();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // The watcher was started in the constructor and is stopped only once the window has
            // really closed.
            WelralinDocumentsWatcher.Stop();
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // Minimizing sends the window to the tray; both ShowWindow versions restore it to
            // Normal.
            if (WindowState == WindowState.Minimized)
            {
                Hide();
            }
        }

        #region Property changed
        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Menu item eventhandlers

        private void SettingsButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the credentials page in change mode with remembering turned on.
            MainFrame.NavigationService.Navigate(new UserCredentialsPage(new UserCredentialsModel
            {
                ChangeCredentials = true,
                RememberCredentials = true
            }, false));
        }

        private void OpenBuyCreditsLink(object sender, RoutedEventArgs e)
        {
            // The URL comes from the BuyCreditsUrl entry in the app config, and the shell opens it
            // in the default handler.
            string target            = ConfigurationManager.AppSettings["BuyCreditsUrl"];
            ProcessStartInfo startInfo = new ProcessStartInfo(target);
            Process.Start(startInfo);
            // Marking the event handled keeps it from bubbling further up the element tree.
            e.Handled = true;
        }

        private void PopupTest(object sender, RoutedEventArgs e)
        {
            // Setting Owner keeps the About dialog above the main window while it is open modally.
            AboutPage ap = new AboutPage
            {
                Owner = Application.Current.MainWindow
            };
            ap.ShowDialog();
        }

        #endregion
    }
}
