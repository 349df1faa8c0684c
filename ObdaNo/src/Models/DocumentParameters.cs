/*
 * Holds the reference number, signing template id and recipient name and email for one document.
 */
using System;

namespace ObdaNo.Models
{
    public class DocumentParameters
    {
        public string ReferenceNumber { get; set; }
        public Guid SigningTemplateId { get; set; }
        public string RecipientName { get; set; }
        public string RecipientEmail { get; set; }
        /// <summary>
        /// True when any of the three strings has non-whitespace text or the template id is
        /// non-empty; only ReferenceNumber "A1" set gives true, all blank with Guid.Empty gives
        /// false.
        /// </summary>
        public bool Filled => !(String.IsNullOrWhiteSpace(ReferenceNumber)
                              && String.IsNullOrWhiteSpace(RecipientEmail)
                              && String.IsNullOrWhiteSpace(RecipientName))
                              || SigningTemplateId != Guid.Empty;
    }
}
