/*
 * Wraps one file on disk for binding. The constructor takes a full path and keeps only the file
 * name, a display name and the byte size read at construction, and it marks the file as needing a
 * signature. Delete later rebuilds the path from the watched documents directory and that name.
 * IsSignatureRequired is the only property that raises change notifications.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using ObdaNo.Annotations;
using ObdaNo.Utility;
using ObdaNo.Utility.Logging;
using Galbemex.Welralin.Resources.Localization.Resources.WelralinPrint;

namespace ObdaNo.Models
{
    public class FileDataModel : INotifyPropertyChanged
    {
        #region Members
        private bool _isSignatureRequired = false;
        #endregion

        #region C'tor

        public FileDataModel(string fileName)
        {
            // Only the last path segment is kept, so Delete looks for the file in the documents
            // directory, not wherever the given path pointed.
            FileName = Path.GetFileName(fileName);
            DisplayName = RegexOperations.ExtractDisplayFileName(FileName);
            // The size is read once from the full path and is not refreshed if the file later
            // changes on disk.
            FileSize = new FileInfo(fileName).Length;
            IsSignatureRequired = true;
        }

        #endregion

        #region Properties
        public string FileName
        {
            get;
        }

        public string DisplayName { get; private set; }

        public bool IsSignatureRequired
        {
            get => _isSignatureRequired;
            set
            {
                _isSignatureRequired = value;
                // Raised on every set, even when the value is unchanged.
                OnPropertyChanged();
            }
        }

        public long FileSize { get; set; }

        public string FileSizeFormatted => string.Format(new FileSizeFormatProvider(), "{0:fs}", FileSize);

        #endregion

        #region Methods

        public void Delete()
        {
            // An IOException is only logged. Any other failure is logged and also shows the
            // send-error dialog. No exception propagates to the caller.
            try
            {
                File.Delete(Path.Combine(WelralinDocumentsWatcher.WelralinDocumentsDirectory, FileName));
            }
            catch (IOException ex)
            {
                var msg = "Failed to delete file: " + FileName;
                Logger.Error(ex, msg);
            }
            catch (Exception ex)
            {
                var msg = "Failed to delete file: " + FileName;
                Logger.Error(ex, msg);
                ErrorModel.ShowSendErrorDialog(ex, msg);
            }
            

        }
        #endregion
        #region NotifyPropertyChange Events
        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
