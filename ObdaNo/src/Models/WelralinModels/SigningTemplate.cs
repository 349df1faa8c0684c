using System;
using ObdaNo.Models.WelralinEnums;

namespace ObdaNo.Models.WelralinModels
{
    /// <summary>
    /// A signing template of the account, as the service lists it.
    /// </summary>
    public class SigningTemplate
    {
        public Guid Id { get; set; }
        public string FriendlyName { get; set; }
        public BccRecipientData[] BccRecipients { get; set; }
        public bool QuestionnaireEnabled { get; set; }
        public SigningTemplateAction[] SigningTemplateActions { get; set; }
        public DocumentEncryptionEnum DocumentEncryption { get; set; }
        public MessageTypeEnum MessageType { get; set; }
    }

    /// <summary>
    /// An action the template runs; for a sender distribution, Method is a DeliveryMethod.
    /// </summary>
    public class SigningTemplateAction
    {
        public ActionTypeEnum MethodType { get; set; }
        public int Method { get; set; }
    }
}
