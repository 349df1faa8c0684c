/*
 * Runs the sign-in steps on a worker thread when the page loads. It then either goes back to
 * UserCredentialsPage, which reads the CurrentFlow failure flags, or offers an update and opens
 * DocumentsPage. The page is meant to be passed through once per sign-in, which _started enforces.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using ObdaNo.Models;
using ObdaNo.Utility;
using ObdaNo.Utility.Logging;
using ObdaNo.ViewModels;
using LocalizedResources = Galbemex.Welralin.Resources.Localization.Resources.WelralinPrint.Resources;

namespace ObdaNo.Pages
{
    /// <summary>
    /// Signs in, loads the templates and the account, offers a new version, then opens the
    /// documents page; on failure it returns to the credentials page, which shows why.
    /// </summary>
    public partial class LoginPage
    {
        private readonly UserCredentialsModel _model;
        private bool _started;

        public LoginPage(UserCredentialsModel model)
        {
            _model = model;
            InitializeComponent();
        }

        private async void Page_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can be raised again, for example when the page is shown again, and the login
            // must not run twice.
            if (_started)
            {
                return;
            }
            _started = true;

            // The flag is cleared first so a failure from an earlier attempt does not show after
            // this one.
            CurrentFlow.InvalidCredentials = false;
            // The && chain short-circuits: templates are fetched only after a successful login,
            // and account info only after the templates load. The first step that fails gives
            // false.
            bool loggedIn = await Task.Run(() => _model.TryLogin() && _model.TryGetSigningTemplates() && RefreshAccountInfo());

            if (!loggedIn)
            {
                // Disabled account, expired password and unsynchronized time take precedence over
                // the generic message, in the same order UserCredentialsPage checks them.
                if (!CurrentFlow.AccountDisabled && !CurrentFlow.PasswordExpired && !CurrentFlow.TimeNotSynchronized)
                {
                    CurrentFlow.InvalidCredentials = true;
                }
                NavigationService.GoBack();
                return;
            }

            // Once the user declines, UpdateLater stays set, so later logins in the same run skip
            // the offer.
            if (!CurrentFlow.UpdateLater)
            {
                await OfferNewVersion();
            }

            NavigationService.Navigate(new DocumentsPage(), true);
        }

        private static bool RefreshAccountInfo()
        {
            try
            {
                // Its exception becomes false, so a failed account lookup sends the user back like
                // a failed login.
                CurrentFlow.RefreshAccountInfo();
                return true;
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to get account info.");
                return false;
            }
        }

        private static async Task OfferNewVersion()
        {
            try
            {
                // No print data is needed for the version check.
                if (!await new RequestModel(null).CheckVersion())
                {
                    return;
                }

                if (MessageBox.Show(LocalizedResources.NewVersionMessage, LocalizedResources.NewVersionTitle, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    CurrentFlow.UpdateLater = true;
                    return;
                }

                bool downloaded = await Task.Run(() => BinaryVersionHelper.DownloadNewVersion(
                    BinaryVersionHelper.DownloadPackage(CurrentFlow.VersionData.PackageDataUrl)));
                if (downloaded)
                {
                    // The update script runs only when the package download reports success.
                    BinaryVersionHelper.RunCmdScript(BinaryVersionHelper.CreateUpdateScript());
                }
            }
            catch (Exception e)
            {
                // Any error in checking, downloading or starting the update is only logged, and
                // the login still goes on to DocumentsPage.
                Logger.Error(e, "Failed to check for a new version.");
            }
        }
    }
}
