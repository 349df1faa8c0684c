/*
 * Carries the sender's name, email and company name for a signing.
 */
namespace ObdaNo.Models.WelralinModels
{
    public class SenderData
    {
        public string Name { get; set; }

        public string Email { get; set; }

        public string CompanyName { get; set; }
    }
}
