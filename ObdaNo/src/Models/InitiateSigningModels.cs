/*
 * Request and response shapes for starting a signing. The request carries signing data, a template
 * id, a start date, per-event callback URLs and a Callback array; the response returns only the
 * signing token Guid.
 */
using ObdaNo.Models.WelralinModels;
using System;

namespace ObdaNo.Models
{
    public class InitiateSigningRequest
    {
        public string Name { get; set; }
        public string StartDate { get; set; }
        public Signing SigningData { get; set; }
        public Guid SigningTemplateId { get; set; }
        public string DistributionUrl { get; set; }
        public string RejectionUrl { get; set; }
        public string ExpirationUrl { get; set; }
        public string DocumentSignedUrl { get; set; }
        public string DocumentOpenedUrl { get; set; }
        public string TransactionStateChangedUrl { get; set; }
        public Callback[] Callbacks { get; set; }
    }

    public class InitiateSigningResponse
    {
        public Guid SigningToken { get; set; }
    }
}
