/*
 * Holds session state shared across the program's views as static members: the service instance,
 * recipient lists, login and error flags, account data and the localized method lists. The setters
 * of IsError, CreditCount, AccountLevel and DocumentParameters raise a matching static event with
 * a null sender so that views can refresh. RefreshAccountInfo fills the account fields from the
 * service and rebuilds the method dictionaries. It must run before anything reads
 * SortedAuthenticationMethods or SortedSigningMethods, which are null until then. Validation rules
 * such as the delivery check read SelectedTemplate from here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObdaNo.Models;
using ObdaNo.Models.WelralinEnums;
using ObdaNo.Models.WelralinModels;
using ObdaNo.Services;
using ObdaNo.Utility;
using GarmeNo;
using WelnoNix;

namespace ObdaNo.ViewModels
{

    public static class CurrentFlow
    {
        //Shared
        public static WelralinService _WelralinService = new WelralinService();

        /// <summary>
        /// These collection instances live for the whole process and are shared by every view that
        /// binds to them.
        /// </summary>
        public static ObservableCollection<RecipientInfoModel> Recipients = new ObservableCollection<RecipientInfoModel>();
        public static ObservableCollection<BccRecipientInfoModel> BccRecipients = new ObservableCollection<BccRecipientInfoModel>();

        private static bool _isError;

        public static event EventHandler<System.ComponentModel.PropertyChangedEventArgs> IsErrorChanged;
        public static event EventHandler<System.ComponentModel.PropertyChangedEventArgs> CreditCountChanged;
        public static event EventHandler<System.ComponentModel.PropertyChangedEventArgs> AccountLevelChanged;
        public static event EventHandler<System.ComponentModel.PropertyChangedEventArgs> DocumentParametersChanged;

        public static bool IsError
        {
            get
            {
                return _isError;
            }
            set
            {
                _isError = value;

                // Clearing the error also clears AccountDisabled, PasswordExpired and
                // TimeNotSynchronized before listeners are told.
                if (!value)
                {
                    AccountDisabled = false;
                    PasswordExpired = false;
                    TimeNotSynchronized = false;
                }

                IsErrorChanged?.Invoke(null, new System.ComponentModel.PropertyChangedEventArgs(nameof(IsError)));
            }
        }

        public static bool AccountDisabled { get; set; }
        public static bool PasswordExpired { get; set; }
        public static bool InvalidCredentials { get; set; }
        public static bool TimeNotSynchronized { get; set; }

        public static List<SigningTemplate> SigningTemplates { get; set; }

        internal static LoginData LoginCredentials { get; set; }

        public static SigningTemplate SelectedTemplate { get; set; }

        public static Dictionary<int, string> AuthenticationMethods { get; set; }
        /// <summary>
        /// The sorted copies are rebuilt only in RefreshAccountInfo, so later changes to the
        /// dictionaries do not show up in them.
        /// </summary>
        public static List<KeyValuePair<int, string>> SortedAuthenticationMethods { get; set; }

        public static Dictionary<int, string> SigningMethods { get; set; }
        public static List<KeyValuePair<int, string>> SortedSigningMethods { get; set; }

        public static Dictionary<int, string> DistributionMethods { get; set; }

        public static IList<Contact> Contacts { get; set; }

        /// <summary>
        /// Returns the same shared instance as _WelralinService.
        /// </summary>
        public static WelralinService getWelralinService()
        {
            return _WelralinService;
        }

        public static bool ShutDown { get; set; }

        public static VersionData VersionData { get; set; }

        public static bool UpdateLater { get; set; }

        static decimal _creditCount;
        /// <summary>
        /// Setting CreditCount raises CreditCountChanged even when the value is unchanged.
        /// </summary>
        public static decimal CreditCount
        {
            get
            {
                return _creditCount;
            }
            set
            {
                _creditCount = value;
                CreditCountChanged?.Invoke(null, new System.ComponentModel.PropertyChangedEventArgs(nameof(CreditCount)));
            }
        }

        static AccountLevel _accountLevel;
        public static AccountLevel AccountLevel
        {
            get
            {
                return _accountLevel;
            }
            set
            {
                _accountLevel = value;
                AccountLevelChanged?.Invoke(null, new System.ComponentModel.PropertyChangedEventArgs(nameof(AccountLevel)));
            }
        }

        private static DocumentParameters _documentParameters;
        public static DocumentParameters DocumentParameters
        {
            get
            {
                return _documentParameters;
            }
            set
            {
                _documentParameters = value;
                DocumentParametersChanged?.Invoke(null, new System.ComponentModel.PropertyChangedEventArgs(nameof(DocumentParameters)));
            }
        }
        public static string Name { get; set; }
        public static string Email { get; set; }
        public static string Phone { get; set; }

        /// <summary>
        /// Resets the error state through IsError, which also clears the related flags and raises
        /// IsErrorChanged.
        /// </summary>
        public static void Reset()
        {
            IsError = false;
        }

        public static void RefreshAccountInfo()
        {
            // Both cultures are set on the calling thread only, before the localized enum
            // descriptions below are requested.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(new LocalizationModel().LocaleSettings.Locale);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(new LocalizationModel().LocaleSettings.Locale);

            WelralinService service = getWelralinService();

            // Blocks the calling thread until the account call finishes; a failure surfaces as an
            // AggregateException from Result.
            var accountInfo = Task.Run(() => service.GetAccountInfo(TokenManager.Token)).Result;
            CurrentFlow.CreditCount = accountInfo.CreditsLeft;
            CurrentFlow.AccountLevel = accountInfo.AccountLevel;
            CurrentFlow.Name = accountInfo.Name;
            CurrentFlow.Email = accountInfo.Email;
            // A stored phone gets a leading plus if it lacks one; for example, "4512345678"
            // becomes "+4512345678". Without a stored phone, the locale's phone code is used.
            CurrentFlow.Phone = accountInfo.Phone != null ? accountInfo.Phone.StartsWith("+") ? accountInfo.Phone : "+" + accountInfo.Phone : new LocalizationModel().LocaleSettings.PhoneCode;

            CurrentFlow.AuthenticationMethods = EnumExtensions.GetEnumDescriptionsLocalized(typeof(AuthenticationMethodEnum));
            CurrentFlow.SigningMethods = EnumExtensions.GetEnumDescriptionsLocalized(typeof(SigningMethodEnum));
            CurrentFlow.DistributionMethods = EnumExtensions.GetEnumDescriptionsLocalized(typeof(DistributionMethodEnum));

            // The setting is a comma-separated list of enum values; for example, "2,3" removes
            // keys 2 and 3. An entry that is not an integer makes int.Parse throw, and a key that
            // is not present is ignored.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings.Get("Signing.Methods.Disabled")))
            {
                string[] disabledSigningMethods = ConfigurationManager.AppSettings.Get("Signing.Methods.Disabled").Split(',');
                foreach (var item in disabledSigningMethods)
                {
                    CurrentFlow.SigningMethods.Remove(int.Parse(item));
                }
            }

            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings.Get("Authentication.Methods.Disabled")))
            {
                string[] disabledAuthMethods = ConfigurationManager.AppSettings.Get("Authentication.Methods.Disabled").Split(',');
                foreach (var item in disabledAuthMethods)
                {
                    CurrentFlow.AuthenticationMethods.Remove(int.Parse(item));
                }
            }

            CurrentFlow.Contacts = accountInfo.Contacts;

            // Sorting runs after the removals, so disabled methods never reach the sorted lists,
            // which are ordered by display text.
            CurrentFlow.SortedAuthenticationMethods = CurrentFlow.AuthenticationMethods.ToList().OrderBy(kvp => kvp.Value).ToList();
            CurrentFlow.SortedSigningMethods = CurrentFlow.SigningMethods.ToList().OrderBy(kvp => kvp.Value).ToList();

        }

    }
}
