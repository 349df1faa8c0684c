/*
 * Blind-copy recipient in a signing request, with only a name and an email.
 */
namespace ObdaNo.Models.WelralinModels
{
    public class BccRecipientData
    {
        public string Name { get; set; }
        public string Email { get; set; }
    }
}
