/*
 * Gathers one signing request: recipients, main and enclosure documents, an optional sequence
 * order, sender data, flags and distribution settings, all as settable properties with no
 * validation.
 */
namespace ObdaNo.Models.WelralinModels
{
    public class Signing
    {
        public RecipientData[] Recipients { get; set; }

        public Document[] Documents { get; set; }

        public Document[] EnclosureDocuments { get; set; }

        /// <summary>
        /// RecipientId entries here are Guids, the same type as RecipientData.Id in Recipients.
        /// </summary>
        public SequenceOrder SigningSequence { get; set; }

        public string ReferenceNumber { get; set; }

        public SenderData Sender { get; set; }

        public string SenderComment { get; set; }

        public bool AllowInboundEnclosures { get; set; }

        public bool AllowRecipientComment { get; set; }

        public string ExternalReferenceId { get; set; }

        public BccRecipientData[] BccRecipients { get; set; }

        public SigningDistributionModel SigningDistribution { get; set; }
    }

    /// <summary>
    /// Groups two separate config objects; nothing here requires either to be set.
    /// </summary>
    public class SigningDistributionModel
    {
        public GalbemexHrConfigModel GalbemexHrConfig { get; set; }

        public GalbemexHrmConfigModel GalbemexHrmConfig { get; set; }
    }
}
