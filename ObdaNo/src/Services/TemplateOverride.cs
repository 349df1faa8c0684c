/*
 * Optional overrides for a signing template's settings; every member is a nullable value type or
 * an array, so each can be left unset.
 */
using ObdaNo.Models.WelralinEnums;

namespace ObdaNo.Services
{
    public class TemplateOverride
    {
        public Models.WelralinEnums.MessageTypeEnum[] MessageTypes { get; set; }
        public NotificationIntervalEnum? NotificationInterval { get; set; }
        public LastReminderEnum? LastReminder { get; set; }
        public SigningMethodEnum? SigningMethod { get; set; }
        public DocumentEncryptionEnum? DocumentEncryption { get; set; }
        public bool? SmsVerification { get; set; }
        public bool? ShowSignerName { get; set; }
        public bool? ShowDate { get; set; }
        /// <summary>
        /// Newtonsoft writes this as a TimeSpan string, such as "1.00:00:00" for one day.
        /// </summary>
        public System.TimeSpan? Duration { get; set; }

        public MessageTemplate[] CustomMessageTemplates { get; set; }
    }
}
