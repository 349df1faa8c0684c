/*
 * Recipient entry with name, title, email, external id, extra data, several identity numbers and
 * the transactions recorded for that recipient.
 */
namespace ObdaNo.Models.WelralinModels
{
    public class Recipient
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string Email { get; set; }
        public string ExternalId { get; set; }
        public string AdditionalData { get; set; }
        public string Cpr { get; set; }
        public string Cvr { get; set; }
        public string SwedishSsn { get; set; }
        public string NorwegianSsn { get; set; }

        public Transaction[] Transactions { get; set; }
    }
}
