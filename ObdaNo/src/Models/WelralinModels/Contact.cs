/*
 * Contact record that RecipientInfoModel.CallSaveRecipient fills from a recipient's fields and
 * saves.
 */
namespace ObdaNo.Models.WelralinModels
{
    public class Contact
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Cvr { get; set; }
    }
}
