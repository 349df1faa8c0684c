/*
 * Holds a BCC recipient's id, name, email and save flag in a private struct, with edit-transaction
 * semantics. BeginEdit snapshots the current values, CancelEdit restores that snapshot, and
 * EndEdit makes the current values the new snapshot. Because the struct is a value type, assigning
 * it copies every field, so later property changes leave the backup untouched. CallSaveRecipient
 * renews the token and sends the name and email to the signing service on a worker task.
 */
using System;
using ObdaNo.Models.WelralinModels;
using ObdaNo.ViewModels;
using System.Threading.Tasks;
using GenericTypesGalbemex;
using ObdaNo.Utility.Logging;
using ObdaNo.Utility;

namespace ObdaNo.Models
{
    public class BccRecipientInfoModel
    {
        //Struct to manager current and backup data for undo on cancel
        private struct BccRecipientData
        {
            public Guid Id { get; set; }

            public string Name { get; set; }

            public string Email { get; set; }

            public bool SaveRecipient { get; set; }
        }

        /// <summary>
        /// Both start at default values (empty Guid, null strings, false), so CancelEdit before any
        /// BeginEdit resets everything to those defaults.
        /// </summary>
        private BccRecipientData _currentData, _backupData;

        public Guid Id
        {
            get { return _currentData.Id; }
            set { _currentData.Id = value; }
        }

        public string Name
        {
            get { return _currentData.Name; }
            set { _currentData.Name = value; }
        }

        public string Email {
            get { return _currentData.Email; }
            set { _currentData.Email = value; }
        }

        public bool SaveRecipient
        {
            get { return _currentData.SaveRecipient; }
            set { _currentData.SaveRecipient = value; }
        }

        public void BeginEdit()
        {
            _backupData = _currentData;
        }

        public void EndEdit()
        {
            _backupData = _currentData;
        }

        public void CancelEdit()
        {
            _currentData = _backupData;
        }

        /// <summary>
        /// async void: callers cannot await it, so a failure is logged here instead of escaping to
        /// the synchronization context.
        /// </summary>
        public async void CallSaveRecipient() {
            try
            {
                // The renewed token is stored in the shared TokenManager first, and the save call
                // below reads it from there.
                TokenManager.Token = await TokenProvider.Renew();
                var signingService = CurrentFlow.getWelralinService();
                // Only Name and Email reach the service; Id and SaveRecipient stay local to this
                // model.
                Contact contact = new Contact()
                {
                    Name = this.Name,
                    Email = this.Email
                };
                await Task.Factory.StartNew(() => signingService.SaveRecipient(TokenManager.Token, contact));
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to save the recipient.");
            }
        }
    }
}
