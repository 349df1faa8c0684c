/*
 * Status of one signing: its state, recipients and transactions, signing token, creation and
 * expiry times, reference number and extra data.
 */
using System;
using ObdaNo.Models.WelralinEnums;

namespace ObdaNo.Models.WelralinModels
{
    public class GetSigningStatus
    {
        public SigningStateEnum State { get; set; }
        public Recipient[] Recipients { get; set; }
        public Transaction[] Transactions { get; set; }
        public string SigningToken { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ExpiresOn { get; set; }
        public string ReferenceNumber { get; set; }
        public string AdditionalData { get; set; }
    }
}
