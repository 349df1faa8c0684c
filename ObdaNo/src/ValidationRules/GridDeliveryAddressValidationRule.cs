/*
 * Row-level validation for a recipient in a data grid: the BindingGroup's first item is checked
 * against the template selected in CurrentFlow. Without a selected template, or for a value that
 * is not a BindingGroup, the row passes. Checks run in the order CPR, email, phone, and only the
 * first failure is reported.
 */
using ObdaNo.Models;
using ObdaNo.Models.WelralinEnums;
using ObdaNo.ViewModels;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace ObdaNo.ValidationRules
{
    public class GridDeliveryAddressValidationRule : ValidationRule
    {
        public string EmailErrorMessage { get; set; }
        public string PhoneErrorMessage { get; set; }
        public string CprErrorMessage { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (CurrentFlow.SelectedTemplate == null
                || !(value is BindingGroup))
            {
                return ValidationResult.ValidResult;
            }
            var recipientInfo = (value as BindingGroup).Items[0] as RecipientInfoModel;

            // A CPR is required when the template encrypts documents, or when the template or the
            // recipient uses Eboks.
            if ((CurrentFlow.SelectedTemplate.DocumentEncryption == DocumentEncryptionEnum.Encrypted
                            || CurrentFlow.SelectedTemplate.MessageType == MessageTypeEnum.Eboks || recipientInfo.DistributionMethod == DistributionMethodEnum.Eboks ) && string.IsNullOrEmpty(recipientInfo.CPR))
            {
                return new ValidationResult(false, CprErrorMessage);
            }
            // Two-factor verification needs both an email and a phone, so it can trigger either of
            // the next two errors.
            if ((CurrentFlow.SelectedTemplate.MessageType == MessageTypeEnum.Mail
                            || recipientInfo.AuthenticationMethod == AuthenticationMethodEnum.TwoFactorVerification)
                            && string.IsNullOrEmpty(recipientInfo.Email))
            {
                return new ValidationResult(false, EmailErrorMessage);
            }
            // The phone must have at least eight characters here; for example, "1234567" fails.
            if ((CurrentFlow.SelectedTemplate.MessageType == MessageTypeEnum.Sms
                            || recipientInfo.AuthenticationMethod == AuthenticationMethodEnum.TwoFactorVerification)
                            && (string.IsNullOrEmpty(recipientInfo.Phone) || recipientInfo.Phone.Length < 8))
            {
                return new ValidationResult(false, PhoneErrorMessage);
            }
            return ValidationResult.ValidResult;
        }

    }
}
