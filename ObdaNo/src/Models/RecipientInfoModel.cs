/*
 * Holds one signing recipient's editable fields in a private struct, with a second copy of that
 * struct kept as the snapshot for IEditableObject editing. Every data property reads and writes
 * the current struct. The visibility flags are worked out from the chosen signing and
 * authentication methods and from Template. The method lists are read live from
 * ViewModels.CurrentFlow. CallSaveRecipient turns the fields into a Contact and sends it to the
 * signing service with a renewed token. RecipientInfoEventArgs carries one model to event
 * handlers.
 */
using ObdaNo.Models.WelralinModels;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObdaNo.Models.WelralinEnums;

namespace ObdaNo.Models
{
    public class RecipientInfoModel : IEditableObject
    {
        public SigningTemplate Template;

        /// <summary>
        /// A struct rather than a class, so assigning one RecipientData to another copies every
        /// field; BeginEdit and CancelEdit depend on this to keep a snapshot apart from later
        /// edits.
        /// </summary>
        private struct RecipientData
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
            public string CPR { get; set; }
            public string Phone { get; set; }
            public string Email { get; set; }
            public string CVR { get; set; }
            public string NorwegianSsn { get; set; }
            public string SwedishSsn { get; set; }
            public bool IsSender { get; set; }
            public AuthenticationMethodEnum AuthenticationMethod { get; set; }
            public SigningMethodEnum SigningMethod { get; set; }
            public DistributionMethodEnum? DistributionMethod { get; set; }
            public string Title { get; set; }
            public bool? SendDistributionNotification { get; set; }
            public bool SaveRecipient { get; set; }
            public bool IsQuestionnaireEnabled { get; set; }
            public bool AllowApproveAllAttachments { get; set; }
            public string SecretCode { get; set; }
        }

        /// <summary>
        /// Backs every data property; edits land here straight away.
        /// </summary>
        private RecipientData _currentData;
        /// <summary>
        /// The snapshot that CancelEdit restores; until BeginEdit or EndEdit runs, it is the
        /// default struct, with null strings, false flags and Guid.Empty.
        /// </summary>
        private RecipientData _backupData;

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

        public string CPR
        {
            get { return _currentData.CPR; }
            set { _currentData.CPR = value; }
        }

        public string NorwegianSsn
        {
            get { return _currentData.NorwegianSsn; }
            set { _currentData.NorwegianSsn = value; }
        }

        public string SwedishSsn
        {
            get { return _currentData.SwedishSsn; }
            set { _currentData.SwedishSsn = value; }
        }

        public string Email
        {
            get { return _currentData.Email; }
            set { _currentData.Email = value; }
        }

        public string Phone
        {
            get { return _currentData.Phone; }
            set { _currentData.Phone = value; }
        }

        public string CVR
        {
            get { return _currentData.CVR; }
            set { _currentData.CVR = value; }
        }

        public bool IsSender
        {
            get { return _currentData.IsSender; }
            set { _currentData.IsSender = value; }
        }

        /// <summary>
        /// Casts without a range check, so any int is stored, even one no enum member has; this int
        /// form matches the int keys of SigningMethods and SortedSigningMethods.
        /// </summary>
        public int SigningMethodAsInt
        {
            get { return (int)_currentData.SigningMethod; }
            set { _currentData.SigningMethod = (SigningMethodEnum)value; }
        }

        public SigningMethodEnum SigningMethod
        {
            get { return _currentData.SigningMethod; }
            set { _currentData.SigningMethod = value; }
        }

        /// <summary>
        /// Same unchecked cast as SigningMethodAsInt, matching the int keys of
        /// AuthenticationMethods.
        /// </summary>
        public int AuthenticationMethodAsInt
        {
            get { return (int)_currentData.AuthenticationMethod; }
            set { _currentData.AuthenticationMethod = (AuthenticationMethodEnum)value; }
        }

        public AuthenticationMethodEnum AuthenticationMethod
        {
            get { return _currentData.AuthenticationMethod; }
            set { _currentData.AuthenticationMethod = value; }
        }

        public string SecretCode
        {
            get { return _currentData.SecretCode; }
            set { _currentData.SecretCode = value; }
        }

        public string Title
        {
            get { return _currentData.Title; }
            set { _currentData.Title = value; }
        }

        public bool? SendDistributionNotification
        {
            get { return _currentData.SendDistributionNotification; }
            set { _currentData.SendDistributionNotification = value; }
        }

        public bool IsQuestionnaireEnabled
        {
            get { return _currentData.IsQuestionnaireEnabled; }
            set { _currentData.IsQuestionnaireEnabled = value; }
        }
        public bool AllowApproveAllAttachments
        {
            get { return _currentData.AllowApproveAllAttachments; }
            set { _currentData.AllowApproveAllAttachments = value; }
        }

        /// <summary>
        /// Reads Template, so Template must be assigned first; a sender never sees the
        /// questionnaire, even when the template enables it.
        /// </summary>
        public bool IsQuestionnaireVisible => Template.QuestionnaireEnabled && !IsSender;

        public DistributionMethodEnum? DistributionMethod
        {
            get { return _currentData.DistributionMethod; }
            set { _currentData.DistributionMethod = value; }
        }

        /// <summary>
        /// True when Swedish BankID is chosen for either signing or authentication.
        /// </summary>
        public bool IsSwedishSsnVisible => SigningMethod == SigningMethodEnum.SwedishBankID ||
                                           AuthenticationMethod == AuthenticationMethodEnum.SwedishBankId;

        /// <summary>
        /// True for any of the two Norwegian signing methods or the two Norwegian authentication
        /// methods.
        /// </summary>
        public bool IsNorwegianSsnVisible => SigningMethod == SigningMethodEnum.BankID ||
                                             SigningMethod == SigningMethodEnum.NoBankIDMobile ||
                                             AuthenticationMethod == AuthenticationMethodEnum.NorwegianBankId ||
                                             AuthenticationMethod == AuthenticationMethodEnum.NorwegianBankIdMobile;

        /// <summary>
        /// The value always comes from AuthenticationMethod; the empty setter discards any assigned
        /// value.
        /// </summary>
        public bool IsSecretCodeVisible
        {
            get => AuthenticationMethod == AuthenticationMethodEnum.SecretCode;
            set { }
        }

        public bool SaveRecipient
        {
            get { return _currentData.SaveRecipient; }
            set { _currentData.SaveRecipient = value; }
        }

        /// <summary>
        /// These lists are not stored on the model; each read returns whatever CurrentFlow holds at
        /// that moment.
        /// </summary>
        public IList<Contact> SuggestedRecipients => ViewModels.CurrentFlow.Contacts;
        public Dictionary<int, string> AuthenticationMethods => ViewModels.CurrentFlow.AuthenticationMethods;

        public List<KeyValuePair<int, string>> SortedAuthenticationMethods =>
            ViewModels.CurrentFlow.SortedAuthenticationMethods;

        public List<KeyValuePair<int, string>> SortedSigningMethods => ViewModels.CurrentFlow.SortedSigningMethods;
        public Dictionary<int, string> SigningMethods => ViewModels.CurrentFlow.SigningMethods;

        public Dictionary<int, string> DistributionMethods => ViewModels.CurrentFlow.DistributionMethods;


        /// <summary>
        /// One struct assignment copies all fields, so later edits to _currentData leave this
        /// snapshot untouched.
        /// </summary>
        public void BeginEdit()
        {
            _backupData = _currentData;
        }

        /// <summary>
        /// Commits by moving the snapshot up to the current values, so a later CancelEdit without a
        /// new BeginEdit restores these committed values.
        /// </summary>
        public void EndEdit()
        {
            _backupData = _currentData;
        }

        /// <summary>
        /// Puts back the snapshot; called before any BeginEdit or EndEdit, it resets every field to
        /// its default.
        /// </summary>
        public void CancelEdit()
        {
            _currentData = _backupData;
        }

        /// <summary>
        /// Async void: the caller cannot await it, so an exception from the token renewal or the
        /// save is logged here instead of being returned to it. The token is renewed first so the
        /// save runs with a fresh one.
        /// </summary>
        public async void CallSaveRecipient()
        {
            try
            {
                // Stores the renewed token in the shared TokenManager, where the save call below
                // reads it.
                Utility.TokenManager.Token = await Utility.TokenProvider.Renew();
                var signingService = ViewModels.CurrentFlow.getWelralinService();
                // A phone of four characters or fewer is sent as null; for example "1234" is
                // dropped and "12345" is kept.
                var contact = new Contact()
                {
                    Name = this.Name,
                    Title = this.Title,
                    Email = this.Email,
                    Phone = (this.Phone != null && this.Phone.Length > 4) ? this.Phone : null,
                    Cvr = this.CVR
                };
                await Task.Factory.StartNew(() => signingService.SaveRecipient(Utility.TokenManager.Token, contact));
            }
            catch (Exception e)
            {
                Utility.Logging.Logger.Error(e, "Failed to save the recipient.");
            }
        }
    }

    /// <summary>
    /// Event payload that carries one RecipientInfoModel, set in the constructor.
    /// </summary>
    public class RecipientInfoEventArgs : EventArgs
    {
        public RecipientInfoModel RecipientInfoModel { get; set; }

        public RecipientInfoEventArgs(RecipientInfoModel recipientInfoModel)
        {
            RecipientInfoModel = recipientInfoModel;
        }
    }
}
