namespace Galbemex.Welralin.Resources.Localization
{
    /// <summary>
    /// Resource keys for user e-mails and messages, passed to ResourceManager.Get; each value must
    /// match an entry name in the resource file, not the constant name.
    /// </summary>
    public class Templates
    {

        /// <summary>
        /// Firs transaction completed message
        /// </summary>
        public const string FirsTransactionCompleted_Body = "Msg_FirstTransactionCompleted_Body";

        /// <summary>
        /// Firs transaction completed message subject
        /// </summary>
        public const string FirsTransactionCompleted_Subject = "Msg_FirstTransactionCompleted_Subject";

        /// <summary>
        /// Administrator was created message subject
        /// </summary>
        public const string MailMessage_AdministratorCreated_Subject =
            "MailMessage_AdministratorCreated_Subject";

        /// <summary>
        /// Administrator was created message body
        /// </summary>
        public const string MailMessage_AdministratorCreated_Body =
            "MailMessage_AdministratorCreated_Body";

        /// <summary>
        /// Expired password message body
        /// </summary>
        public const string MailMessage_ExpiredPassword_Body = "MailMessage_ExpiredPassword_Body";

        /// <summary>
        /// Expired password message subject
        /// </summary>
        public const string MailMessage_ExpiredPassword_Subject =
            "MailMessage_ExpiredPassword_Subject";

        /// <summary>
        /// Expiring password message body
        /// </summary>
        public const string MailMessage_ExpiringPassword_Body =
            "MailMessage_ExpiringPassword_Body";

        /// <summary>
        /// Expiring password message subject
        /// </summary>
        public const string MailMessage_ExpiringPassword_Subject =
            "MailMessage_ExpiringPassword_Subject";

        /// <summary>
        /// Mail message footer
        /// </summary>
        public const string MailMessage_Footer = "MailMessage_Footer";

        /// <summary>
        /// Each key here differs from its constant name only by a prefix or suffix, so renaming a
        /// constant does not rename the resource entry.
        /// </summary>
        public const string Msg_WeekAfterSingup_Body_Miss = "Msg_WeekAfterSingup_Body_Miss";
        public const string Msg_WeekAfterSingup_Subject_Miss = "Msg_WeekAfterSingup_Subject_Miss";
        public const string Msg_WeekAfterSingup_Subject_Greet = "Msg_WeekAfterSingup_Subject_Greet";
        /// <summary>
        /// Greet and Miss keys come in subject and body pairs; a template needs both entries
        /// present in the resource file.
        /// </summary>
        public const string Msg_WeekAfterSingup_Body_Greet = "Msg_WeekAfterSingup_Body_Greet";

        /// <summary>
        /// User account crated message body
        /// </summary>
        public const string Msg_UserAccountCreated_Body =
            "Msg_UserAccountCreated_Body";

        /// <summary>
        /// User account created message subject
        /// </summary>
        public const string Msg_UserAccountCreated_Subject =
            "Msg_UserAccountCreated_Subject";

        /// <summary>
        /// Trial credits are used message body
        /// </summary>
        public const string Msg_TrialCreditsAreUsed_Body =
            "Msg_TrialCreditsAreUsed_Body";

        /// <summary>
        /// Trial credits are used message subject.
        /// </summary>
        public const string Msg_TrialCreditsAreUsed_Subject =
            "Msg_TrialCreditsAreUsed_Subject";

        /// <summary>
        /// Subscription extension info message subject
        /// </summary>
        public const string Msg_SubscriptionExtension_Subject = "Msg_SubscriptionExtension_Subject";

        /// <summary>
        /// Subscription extension info message body
        /// </summary>
        public const string Msg_SubscriptionExtension_Body = "Msg_SubscriptionExtension_Body";

        /// <summary>
        /// Subscription extension failure message subject
        /// </summary>
        public const string Msg_SubscriptionExtensionFail_Subject = "Msg_SubscriptionExtensionFail_Subject";

        /// <summary>
        /// Subscription extension failure message body
        /// </summary>
        public const string Msg_SubscriptionExtensionFail_Body = "Msg_SubscriptionExtensionFail_Body";
        
        /// <summary>
        /// Custom message system subscription expiring subject
        /// </summary>
        public const string Msg_SubscriptionHappening_Subject = "Msg_SubscriptionHappening_Subject";

        /// <summary>
        /// Custom message system subscription expiring body
        /// </summary>
        public static string Msg_SubscriptionHappening_Body = "Msg_SubscriptionHappening_Body";

        /// <summary>
        /// Password reset message body
        /// </summary>
        public const string Msg_PasswordReset_Body = "MailMessage_NewlyGeneratedPassword_Body";

        /// <summary>
        /// Password reset message subject
        /// </summary>
        public const string Msg_PasswordReset_Subject = "MailMessage_NewlyGeneratedPassword_Subject";
    }
}
