/*
 * Builds a signing request from a PrintModel and sends it to the signing service. Each file is
 * read from the documents directory and base64-encoded. Files are split by IsSignatureRequired
 * into documents to sign and enclosures, and each gets a new id. Recipients and blind-copy
 * recipients are mapped to service types, and a signing order is worked out from recipient
 * positions. The request goes out with a renewed token. The class also compares the installed
 * version with a downloaded package and can reset the print data.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WelnoNix;
using ObdaNo.Models.WelralinModels;
using ObdaNo.Services;
using ObdaNo.ValidationRules;
using ObdaNo.Models.WelralinEnums;

namespace ObdaNo.Models
{
    public class RequestModel
    {
        /// <summary>
        /// Stays null until InitiateSigning fetches the service from CurrentFlow.
        /// </summary>
        private WelralinService _signingService = null;
        public PrintModel PrintData { get; set; }

        /// <summary>
        /// Used only to send null in place of a phone number that fails validation.
        /// </summary>
        private readonly PhoneValidationRule _phoneValidation = new PhoneValidationRule();

        public RequestModel(PrintModel printModel)
        {
            PrintData = printModel;
        }
        /// <summary>
        /// Returns false when no package comes back; true only when the package version is strictly
        /// greater than CurrentVersion.
        /// </summary>
        public async Task<bool> CheckVersion()
        {
            var versionControl = new VersionControl();
            var packageData = await versionControl.DownloadPackage(ViewModels.CurrentFlow.VersionData);
            return packageData != null && packageData.Version > ViewModels.CurrentFlow.VersionData.CurrentVersion;
        }

        public async Task<InitiateSigningResponse> InitiateSigning()
        {
            // Clears any error left by an earlier attempt before the new one starts.
            ViewModels.CurrentFlow.IsError = false;
            _signingService = ViewModels.CurrentFlow.getWelralinService();
            Utility.TokenManager.Token = await Utility.TokenProvider.Renew();

            // File.ReadAllBytes throws if a named file is missing from the documents directory;
            // the MIME type is always PDF, and every call gives each document a fresh Guid.
            var documentsData = PrintData.Files.Where(f => f.IsSignatureRequired).Select(f => new SigningDocument
            {
                Data = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(WelralinDocumentsWatcher.WelralinDocumentsDirectory, f.FileName))),
                Name = f.DisplayName,
                MimeType = "application/pdf",
                Id = Guid.NewGuid()
            }).ToArray();
            // Keeps the order of PrintData.Recipients, which GetSigningSequence depends on; the
            // sender gets no welcome notification, and an invalid phone is sent as null.
            var recipients = PrintData.Recipients.Select(r => new RecipientData
            {
                Cpr = r.CPR,
                Email = r.Email,
                Name = r.Name,
                Phone = _phoneValidation.Validate(r.Phone, null).IsValid ? r.Phone : null,
                Id = r.Id,
                SendWelcomeNotification = !r.IsSender,
                DistributionMethod = r.DistributionMethod,
                SendDistributionNotification = r.SendDistributionNotification,
                AuthenticationMethod = r.AuthenticationMethod,
                SigningMethod = r.SigningMethod,
                CVR = r.CVR,
                NorwegianSsn = r.NorwegianSsn,
                SwedishSsn = r.SwedishSsn,
                Title = r.Title,
                IsQuestionnaireEnabled = r.IsQuestionnaireEnabled,
                AllowApproveAllAttachments = r.AllowApproveAllAttachments,
                Secret = r.SecretCode
            }).ToArray();
            // Blind-copy recipients carry only a name and an email.
            var bccRecipients = PrintData.BccRecipients.Select(r => new BccRecipientData
            {
                Name = r.Name,
                Email = r.Email,
            }).ToArray();
            // Files that need no signature go as enclosures, encoded the same way as signing
            // documents.
            var enclosures = PrintData.Files.Where(f => !f.IsSignatureRequired).Select(f => new SigningDocument
            {
                Data = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(WelralinDocumentsWatcher.WelralinDocumentsDirectory, f.FileName))),
                Name = f.DisplayName,
                MimeType = "application/pdf",
                Id = Guid.NewGuid()
            }).ToArray();

            // Stays null unless a Galbemex HR config is present; PrintData.SigningDistribution
            // itself must not be null, since it is read here.
            SigningDistributionModel signingDistribution = null;
            if (PrintData.SigningDistribution.GalbemexHrConfigModel != null)
            {
                var employeeNumber = PrintData.SigningDistribution.GalbemexHrConfigModel.EmployeeNumber;
                signingDistribution = new SigningDistributionModel
                {
                    GalbemexHrConfig = new GalbemexHrConfigModel
                    {
                        EmployeeNumber = employeeNumber.ToString()
                    }
                };
            }

            // Trimming uses ?. so a null reference number or message stays null instead of
            // throwing.
            var signingRequest = new InitiateSigningRequest()
            {
                StartDate = Utility.DateTimeConverter.convertDateTime(DateTime.Now),
                Name = ViewModels.CurrentFlow.SelectedTemplate.FriendlyName,
                SigningData = new Signing
                {
                    Recipients = recipients,
                    BccRecipients = bccRecipients,    
                    Documents = documentsData,
                    EnclosureDocuments = enclosures,
                    ReferenceNumber = PrintData.ReferenceNumber?.Trim(),
                    SigningSequence = GetSigningSequence(recipients),
                    SenderComment = PrintData.Message?.Trim(),
                    SigningDistribution = signingDistribution
                },
                SigningTemplateId = PrintData.SelectedTemplateId,
            };
            // .Result blocks until the worker task has started the service call and handed back
            // its task; the await then waits for the response itself.
            return await Task.Factory.StartNew(() => _signingService.InitiateSigning(Utility.TokenManager.Token, signingRequest, null)).Result;
        }

        /// <summary>
        /// Needs at least one recipient, since index 0 is read, and recipients in the same order as
        /// PrintData.Recipients. With three recipients and the sender first, the order is 0,1,2 in
        /// sequence and 0,1,1 otherwise. With no sender first and sequence on, it is 0,1,2. In
        /// every other case it returns null and sends no order.
        /// </summary>
        private SequenceOrder GetSigningSequence(RecipientData[] recipients)
        {
            if (PrintData.Recipients[0].IsSender)
            {
                var signingSequenceItems = new SequenceItem[recipients.Length];

                // PrintData.Recipients[0] should always be sender.
                signingSequenceItems[0] =
                    new SequenceItem
                    {
                        RecipientId = recipients[0].Id,
                        SequenceNumber = 0
                    };


                // SignInSequence == true:  Sequence number should be the same as index for all recipients (except for sender)
                if (PrintData.SignInSequence && recipients.Length > 1)
                {
                    // Each later recipient gets its own index as its step, so they sign one after
                    // another after the sender.
                    for (int i = 1; i < recipients.Length; i++)
                    {
                        signingSequenceItems[i] =
                            new SequenceItem
                            {
                                RecipientId = recipients[i].Id,
                                SequenceNumber = i
                            };
                    }
                }

                // SignInSequence == false:  Sequence number should be 1 for all recipients (except for sender)
                else
                {
                    // All non-sender recipients share step 1, so they can sign at the same time
                    // once the sender has.
                    for (int i = 1; i < recipients.Length; i++)
                    {
                        signingSequenceItems[i] =
                            new SequenceItem
                            {
                                RecipientId = recipients[i].Id,
                                SequenceNumber = 1
                            };
                    }
                }

                return new SequenceOrder
                {
                    SigningSequenceItems = signingSequenceItems
                };
            }

            // PrintData.SignInSequence == true && PrintData.Recipients[0].IsSender == false
            else if (PrintData.SignInSequence && recipients.Length > 1)
            {
                // Numbering starts at 0 with the first recipient, because no sender holds step 0.
                var signingSequenceItems = recipients
                    .Select((recipient, i) => new SequenceItem
                    {
                        RecipientId = recipient.Id,
                        SequenceNumber = i
                    })
                    .ToArray();

                return new SequenceOrder
                {
                    SigningSequenceItems = signingSequenceItems
                };
            }
            else return null;

        }


        /// <summary>
        /// Clears the error flag and empties the print data so a new request can start.
        /// </summary>
        public void ResetCurrentFlow()
        {
            ViewModels.CurrentFlow.IsError = false;
            PrintData.Clear();
        }
    }
}
