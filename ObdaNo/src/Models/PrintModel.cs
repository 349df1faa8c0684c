/*
 * Holds the state of one signing request being prepared: the files to send, recipients and BCC
 * recipients, reference number, message, self-signing flag and the chosen signing template. Size
 * limits are read from app settings on each access. Changes to the Files collection re-raise the
 * size-related properties, so bound views can refresh their totals and limit warnings. Clear
 * deletes the files from disk, resets the request, then reseeds BCC recipients from the selected
 * template.
 */
using ObdaNo.Annotations;
using ObdaNo.Models.WelralinModels;
using ObdaNo.Models.SigningDistributions;
using ObdaNo.Utility;
using ObdaNo.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Galbemex.Welralin.Resources.Localization.Resources.WelralinPrint;
using System.Security.Permissions;

namespace ObdaNo.Models
{
    public class PrintModel : INotifyPropertyChanged
    {
        #region Members

        ObservableCollection<FileDataModel> _files;
        private Guid _selectedTemplateId;
        private string _message;
        private string _referenceNumber;
        private bool _signYourself;
        /// <summary>
        /// Read and parsed on every access. A missing key gives Convert.ToInt64(null) = 0, so any
        /// file with a size above zero counts as over the limit. A non-numeric value throws
        /// FormatException.
        /// </summary>
        public static long MaxFileSize => Convert.ToInt64(ConfigurationManager.AppSettings["WelralinFileSizeLimitB"]);
        public static long MaxFilesSize => Convert.ToInt64(ConfigurationManager.AppSettings["WelralinFilesSizeLimitB"]);
        public ObservableCollection<FileDataModel> Files
        {
            get => _files;
            set
            {
                // The handler leaves the old collection first, so no old collection keeps it, and a
                // collection assigned again has it attached once.
                if (_files != null)
                {
                    _files.CollectionChanged -= FilesOnCollectionChanged;
                }
                _files = value;
                if (_files != null)
                {
                    _files.CollectionChanged += FilesOnCollectionChanged;
                }

            }

        }

        private void FilesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Only changes inside the collection reach here. Assigning a new Files collection
            // raises none of these notifications.
            OnPropertyChanged(nameof(TotalFileSize));
            OnPropertyChanged(nameof(IsFilesSizeOverLimit));
            OnPropertyChanged(nameof(IsAnyFileSizeOverLimit));
        }

        public ObservableCollection<RecipientInfoModel> Recipients { get; set; }

        public ObservableCollection<BccRecipientInfoModel> BccRecipients { get; set; }

        /// <summary>
        /// Rebuilt on each read. ToDictionary throws if two templates share an Id.
        /// </summary>
        public Dictionary<Guid, string> CompanyPresets => CurrentFlow.SigningTemplates.ToDictionary(k => k.Id, v => v.FriendlyName);

        public Guid SelectedTemplateId
        {
            get => _selectedTemplateId;
            set
            {
                // The field is set before the lookup. If no template matches, First throws
                // InvalidOperationException with the id already stored and SelectedTemplate
                // unchanged.
                _selectedTemplateId = value;
                CurrentFlow.SelectedTemplate = CurrentFlow.SigningTemplates.First(i => i.Id == value);
            }
        }
        public bool SignInSequence { get; set; }

        public string ReferenceNumber
        {
            get => _referenceNumber;
            set
            {
                _referenceNumber = value;
                OnPropertyChanged(nameof(ReferenceNumber));
            }
        }

        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// Yields the literal "0" only when Files is null. An empty collection goes through the
        /// formatter with a sum of 0.
        /// </summary>
        public string TotalFileSize => Files != null
            ? string.Format(new FileSizeFormatProvider(), "{0:fs}", Files.Sum(f => f.FileSize))
            : "0";

        public void Clear()
        {
            // Files, Recipients and BccRecipients must be non-null here. Each file is deleted from
            // disk, but its entry stays in Files.
            foreach (var f in Files)
            {
                f.Delete();
            }

            Recipients.Clear();
            BccRecipients.Clear();
            ReferenceNumber = string.Empty;
            SignYourself = false;
            Message = string.Empty;
            SigningDistribution.GalbemexHrConfigModel = null;
            // BCC recipients are reseeded from the template so its defaults survive the reset.
            // With no selected template, the list stays empty.
            if (CurrentFlow.SelectedTemplate != null)
            {
                foreach (BccRecipientData bcc in CurrentFlow.SelectedTemplate.BccRecipients)
                {
                    BccRecipients.Add(new BccRecipientInfoModel { Name = bcc.Name, Email = bcc.Email });
                }
            }
        }

        #endregion

        #region C'tor

        #endregion

        #region Properties
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsFilesSizeOverLimit
        {
            get
            {
                if (Files == null)
                {
                    return false;
                }
                long filesSize = Files.Sum(f => f.FileSize);
                // The comparison is strictly greater: with a limit of 1000, files of 600 and 400
                // bytes sum to 1000 and are not over.
                return (filesSize > MaxFilesSize);
            }
        }
        public bool IsAnyFileSizeOverLimit
        {
            get
            {
                if (Files == null)
                {
                    return false;
                }
                // Checks each file on its own against the per-file limit. An empty collection
                // yields false.
                return Files.Any(x => x.FileSize > MaxFileSize);
            }
        }
        public bool SignYourself
        {
            get => _signYourself;
            set
            {
                _signYourself = value;
                OnPropertyChanged(nameof(SignYourself));
            }
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Inserts the configured limit, formatted by FileSizeFormatProvider, into the localized
        /// message.
        /// </summary>
        public string MaxFileSizeErrorMsg => string.Format(Resources.MaxFileSizeErrorMsg, string.Format(new FileSizeFormatProvider(), "{0:fs}", MaxFileSize));
        public string MaxFilesSizeErrorMsg => string.Format(Resources.FilesSizeOverLimitMsg, string.Format(new FileSizeFormatProvider(), "{0:fs}", MaxFilesSize));
        public SigningDistributionConfigs SigningDistribution { get; set; } = new SigningDistributionConfigs();
        #endregion
    }
}
