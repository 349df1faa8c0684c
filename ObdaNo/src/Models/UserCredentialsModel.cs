/*
 * Keeps the sign-in credentials for the current flow and stores them per user in isolated storage
 * as UTF-8 JSON encrypted with DPAPI at CurrentUser scope. LoadCredentials decrypts the stored
 * file into CurrentFlow.LoginCredentials, and SaveCredentials serializes them back, replacing any
 * earlier file. TryLogin sends those credentials to the service and puts the returned token in
 * TokenManager, or sets fault flags on CurrentFlow. TryGetSigningTemplates depends on that token
 * to fill CurrentFlow.SigningTemplates. The two flag properties raise change notifications for
 * binding, and the rest read version and configuration values.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Policy;
using System.ServiceModel;
using System.Text;
using ObdaNo.Annotations;
using ObdaNo.Models.WelralinModels;
using ObdaNo.Utility;
using ObdaNo.Utility.Logging;
using ObdaNo.ViewModels;
using WelnoNix;
using Newtonsoft.Json;
using Galbemex.Welralin.Resources;

namespace ObdaNo.Models
{
    public class UserCredentialsModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Load and save both use this one file name, so renaming it leaves earlier saved
        /// credentials unread.
        /// </summary>
        private const string LoginDataFile = "LoginData";
        private bool _rememberCredentials = false;
        private bool _changeCredentials = false;

        /// <summary>
        /// Backed by CurrentFlow rather than this instance, so every model shares one object, and
        /// setting it raises no PropertyChanged.
        /// </summary>
        public LoginData LoginCredentials
        {
            get { return CurrentFlow.LoginCredentials; }
            set { CurrentFlow.LoginCredentials = value; }
        }

        public bool RememberCredentials
        {
            get { return _rememberCredentials; }
            set
            {
                _rememberCredentials = value;
                OnPropertyChanged();
            }
        }

        public bool ChangeCredentials
        {
            get { return _changeCredentials; }
            set
            {
                _changeCredentials = value;
                OnPropertyChanged();
            }
        }

        public UserCredentialsModel()
        {
            // Creates an empty LoginData only when none exists, so a new model keeps credentials
            // already set elsewhere in the flow.
            if (LoginCredentials == null)
                LoginCredentials = new LoginData();
        }

        /// <summary>
        /// Returns true only when the file exists, reads fully, decrypts, deserializes and has
        /// non-null username and password. Any exception is logged and gives false. The
        /// deserialized result replaces the shared credentials even when the check fails.
        /// </summary>
        public bool LoadCredentials()
        {
            try
            {
                using (var isolatedStorage = GetIsolatedStorage())
                {
                    if (!isolatedStorage.FileExists(LoginDataFile))
                    {
                        return false;
                    }

                    using (var fileStream = isolatedStorage.OpenFile(LoginDataFile, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        var numBytes = fileStream.Length;
                        var bytesFromFile = new byte[numBytes];
                        // The whole file is read in one call and the count is compared with its
                        // length; a short read throws into the catch below.
                        if (fileStream.Read(bytesFromFile, 0, (int)numBytes) != numBytes)
                        {
                            throw new Exception($"Cannot read {numBytes} bytes from {LoginDataFile}");
                        }

                        // Only the same Windows user who saved the file can decrypt it, because
                        // Protect used CurrentUser scope; other users hit the catch.
                        var unprotectedBytes = ProtectedData.Unprotect(bytesFromFile, null, DataProtectionScope.CurrentUser);
                        var loginDataJson = Encoding.UTF8.GetString(unprotectedBytes);
                        LoginCredentials = JsonConvert.DeserializeObject<LoginData>(loginDataJson);

                        return LoginCredentials?.Username != null && LoginCredentials.Password != null;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(@"Failed to load credentials: " + e.Message);
                Logger.Error(e.StackTrace ?? "");
            }

            return false;
        }

        private static IsolatedStorageFile GetIsolatedStorage()
        {
            // Without an activation context the store is scoped to the assembly, otherwise to the
            // application. Load and save both call this, so they open the same store.
            return AppDomain.CurrentDomain.ActivationContext == null
                ? IsolatedStorageFile.GetUserStoreForAssembly()
                : IsolatedStorageFile.GetUserStoreForApplication();
        }

        /// <summary>
        /// Returns whether TokenManager holds a valid token after the service call. Every exception
        /// gives false without logging. Fault codes AccountDisabled or PasswordExpired set the
        /// matching CurrentFlow flag, and nothing here clears the flags.
        /// </summary>
        public bool TryLogin()
        {
            try
            {
                var welralinService = CurrentFlow.getWelralinService();

                TokenManager.Token = welralinService.LogIn(LoginCredentials.Username, LoginCredentials.Password);

                return TokenManager.HasValidToken;
            }
            catch (Exception e)
            {
                if (e is FaultException)
                {
                    var fe = e as FaultException;
                    
                    if (fe.Code != null && fe.Code.Name == "AccountDisabled")
                    {
                        CurrentFlow.AccountDisabled = true;
                    }
                    else if (fe.Code != null && fe.Code.Name == "PasswordExpired")
                    {
                        CurrentFlow.PasswordExpired = true;
                    }
                }
                // Compares the exact type, so a class derived from MessageSecurityException does
                // not set TimeNotSynchronized.
                if (e.GetType() == typeof(System.ServiceModel.Security.MessageSecurityException))
                {
                    CurrentFlow.TimeNotSynchronized = true;
                }
                return false;
            }
        }

        /// <summary>
        /// Needs the token from TryLogin. Without a valid token it skips the call and returns false
        /// with no dialog. A null or empty template list is thrown, so it is logged, shown in the
        /// send-error dialog and returns false.
        /// </summary>
        public bool TryGetSigningTemplates()
        {
            try
            {
                var welralinService = CurrentFlow.getWelralinService();

                if (TokenManager.HasValidToken)
                {
                    var getSigningTemplatesResponse = welralinService.GetSigningTemplates(TokenManager.Token);

                    if (getSigningTemplatesResponse?.SigningTemplateItems == null ||
                        getSigningTemplatesResponse.SigningTemplateItems.Length == 0)
                    {
                        throw new Exception("Failed to get signing templates.");
                    }

                    CurrentFlow.SigningTemplates = getSigningTemplatesResponse.SigningTemplateItems.ToList();
                }

                return TokenManager.HasValidToken;
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to get signing templates.");
                ErrorModel.ShowSendErrorDialog(e, "Failed to get signing templates.");
                return false;
            }
        }

        public bool SaveCredentials()
        {
            // Does nothing and returns false unless both username and password are set.
            if (LoginCredentials?.Username == null || LoginCredentials.Password == null)
            {
                return false;
            }

            // Serialization runs before the try, so an exception here reaches the caller instead
            // of being logged.
            var loginDataJson = JsonConvert.SerializeObject(LoginCredentials);
            var unprotectedBytes = Encoding.UTF8.GetBytes(loginDataJson);

            try
            {
                // Encrypt the data using DataProtectionScope.CurrentUser. The result can be decrypted
                //  only by the same current user.
                var protectedBytes = ProtectedData.Protect(unprotectedBytes, null, DataProtectionScope.CurrentUser);

                using (var isolatedStorage = GetIsolatedStorage())
                {
                    // FileMode.Create truncates an existing file, so a shorter new payload leaves
                    // no old bytes behind to break decryption.
                    using (var fileStream = isolatedStorage.OpenFile(
                        LoginDataFile,
                        System.IO.FileMode.Create, System.IO.FileAccess.Write))
                    {
                        fileStream.Write(protectedBytes, 0, protectedBytes.Length);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Error(@"Failed to persist credentials: " + e.Message);
                Logger.Error(e.StackTrace ?? "");
            }

            return false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string CurrentVersion
        {
            get
            {
                GarmeNo.VersionData data = new VersionControl().LoadVersionData().Result;
                return $"{data.CurrentVersion.Major}.{data.CurrentVersion.Minor}.{data.CurrentVersion.Build}.{data.CurrentVersion.Revision}";
            }
        }

        /// <summary>
        /// Returns null when the Environment key is missing from app settings.
        /// </summary>
        public string CurrentEnvironment => ConfigurationManager.AppSettings["Environment"];

        /// <summary>
        /// Joins the base address and page by plain concatenation. A missing key adds nothing,
        /// because null joins as an empty string.
        /// </summary>
        public string ForgotPasswordUrl => ConfigurationManager.AppSettings["WebAdminUrl"] + ConfigurationManager.AppSettings["ForgotPasswordPage"];
    }
}
