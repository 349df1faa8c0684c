/*
 * Holds one recipient's identity numbers, contact details and per-recipient signing,
 * authentication and notification options as settable properties with no behaviour of its own.
 */
namespace ObdaNo.Models.WelralinModels
{
    using ObdaNo.Models.WelralinEnums;
    using System;

    public class RecipientData
    {
        public Guid Id { get; set; }

        public string ExternalId { get; set; }

        /// <summary>
        /// Nullable, so a recipient can carry no number at all, unlike SequenceItem.SequenceNumber,
        /// which is a plain int.
        /// </summary>
        public int? SequenceNumber { get; set; }

        public string Cpr { get; set; }

        public string PID { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        /// <summary>
        /// Not nullable, so an instance that never sets it holds default(DateTimeOffset) rather
        /// than null.
        /// </summary>
        public DateTimeOffset SignedDate { get; set; }

        public string CVR { get; set; }

        public string SwedishSsn { get; set; }

        public string NorwegianSsn { get; set; }

        public string TupasSsn { get; set; }

        public TemplateDataContainer TemplateData { get; set; }

        public bool? SendWelcomeNotification { get; set; }

        public bool? SendDistributionNotification { get; set; }

        public bool? SendDistributionDocument { get; set; }

        public SigningMethodEnum? SigningMethod { get; set; }

        public AuthenticationMethodEnum? AuthenticationMethod { get; set; }

        public string Title { get; set; }

        public DistributionMethodEnum? DistributionMethod { get; set; }

        /// <summary>
        /// Plain bools read as false when never set, so unset and false look the same, unlike the
        /// bool? flags above.
        /// </summary>
        public bool AllowApproveAllAttachments { get; set; }

        public bool IsQuestionnaireEnabled { get; set; }

        public string Secret { get; set; }

        /// <summary>
        /// Nothing here checks this array, so it may be null or empty.
        /// </summary>
        public MessageTypeEnum[] NotificationMethods { get; set; }

        public string AdditionalData { get; set; }
    }
}
