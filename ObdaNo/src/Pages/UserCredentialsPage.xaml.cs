/*
 * Code-behind of the credentials page. It fills the form from UserCredentialsModel, saves the
 * language choice, and sends the model on to LoginPage, either at once when auto-login was
 * requested or when the user clicks Login. When LoginPage fails it navigates back here; Loaded
 * then turns the CurrentFlow failure flags into one message.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using ObdaNo.Models;
using ObdaNo.ViewModels;
using LocalizedResources = Galbemex.Welralin.Resources.Localization.Resources.WelralinPrint.Resources;

namespace ObdaNo.Pages
{
    /// <summary>
    /// The first page: the user's credentials, the language and the reason a login failed.
    /// </summary>
    public partial class UserCredentialsPage
    {
        /// <summary>
        /// Cleared on first use. Otherwise the return from a failed LoginPage would raise Loaded
        /// again and start another login, in a loop.
        /// </summary>
        private bool _autoLogin;

        public UserCredentialsModel Model { get; }

        public UserCredentialsPage(UserCredentialsModel model, bool autoLogin)
        {
            Model = model;
            _autoLogin = autoLogin;
            InitializeComponent();

            // PasswordBox.Password is not a dependency property and cannot be bound, so it is
            // filled by hand; a null password becomes empty.
            Password.Password = Model.LoginCredentials.Password ?? string.Empty;
            // Keys are locale codes saved by LocalizationModel; values are the localized language
            // names shown in the list.
            LanguageChoice.ItemsSource = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("en-US", LocalizedResources.ENGLISH),
                new KeyValuePair<string, string>("da-DK", LocalizedResources.DANISH),
                new KeyValuePair<string, string>("nb-NO", LocalizedResources.NORWEGIAN),
                new KeyValuePair<string, string>("sv", LocalizedResources.SWEDISH),
                new KeyValuePair<string, string>("fi", LocalizedResources.FINNISH),
                new KeyValuePair<string, string>("nl", LocalizedResources.DUTCH)
            };
            // Preselects the saved locale. A locale with no matching key leaves nothing selected.
            LanguageChoice.SelectedValue = new LocalizationModel().LocaleSettings.Locale;
        }

        private void Page_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_autoLogin)
            {
                _autoLogin = false;
                NavigationService.Navigate(new LoginPage(Model));
                return;
            }

            // Only the first set flag is shown, in this order; with none set, null hides the
            // message.
            ShowError(CurrentFlow.AccountDisabled ? LocalizedResources.AccountDisabled
                : CurrentFlow.PasswordExpired ? LocalizedResources.PasswordExpired
                : CurrentFlow.TimeNotSynchronized ? LocalizedResources.MachineTime
                : CurrentFlow.InvalidCredentials ? LocalizedResources.LoginFailed
                : null);
        }

        private void ShowError(string message)
        {
            ErrorMessage.Text = message;
            ErrorMessage.Visibility = message == null ? Visibility.Collapsed : Visibility.Visible;
        }

        private void LoginButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The typed values are stored before the check, so they are kept even when the error
            // is shown.
            Model.LoginCredentials.Username = Username.Text;
            Model.LoginCredentials.Password = Password.Password;

            if (string.IsNullOrEmpty(Username.Text) || string.IsNullOrEmpty(Password.Password))
            {
                ShowError(LocalizedResources.REQUIRED_FIELD);
                return;
            }

            // Credentials are saved only when the user asked to be remembered, and only after both
            // fields are filled.
            if (Model.RememberCredentials)
            {
                Model.SaveCredentials();
            }

            NavigationService.Navigate(new LoginPage(Model));
        }

        private void BackButton_OnClick(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }

        private void ForgotPassword_OnClick(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo(Model.ForgotPasswordUrl));
        }

        /// <summary>
        /// The chosen language is saved and used from the next start.
        /// </summary>
        private void LanguageChoice_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection is not a string and saves nothing.
            if (LanguageChoice.SelectedValue is string locale)
            {
                LocalizationModel.SaveLocalization(locale);
            }
        }
    }
}
