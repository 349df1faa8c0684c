/*
 * Sends the PrintModel built on DocumentsPage as one signing request when the page first loads,
 * and switches between the sending, sent and failed panels. The request runs on a worker thread.
 * After each await the code is back on the UI thread, so the panels and the shared Files
 * collection are changed there. Resend runs the same path again after a failure.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ObdaNo.Models;
using ObdaNo.Utility.Logging;
using ObdaNo.ViewModels;

namespace ObdaNo.Pages
{
    /// <summary>
    /// Sends the print data to the signing service and shows the outcome.
    /// </summary>
    public partial class DocumentsSendPage
    {
        private readonly PrintModel _printData;
        private bool _started;

        public DocumentsSendPage(PrintModel printData)
        {
            _printData = printData;
            InitializeComponent();
        }

        private void Page_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded is raised again when the page is shown again, so without the flag a second
            // signing would be sent.
            if (!_started)
            {
                _started = true;
                Send();
            }
        }

        private async void Send()
        {
            SendingPanel.Visibility = Visibility.Visible;
            SentPanel.Visibility = Visibility.Collapsed;
            FailedPanel.Visibility = Visibility.Collapsed;

            var request = new RequestModel(_printData);
            // A snapshot taken before sending, so only these files are removed afterwards; PDFs
            // the watcher adds during the send stay listed.
            var sentFiles = _printData.Files.ToList();
            try
            {
                await Task.Run(() => request.InitiateSigning());
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to send the document.");
                // The failure is recorded in CurrentFlow, and the failed panel offers Resend and
                // Back.
                CurrentFlow.IsError = true;
                SendingPanel.Visibility = Visibility.Collapsed;
                FailedPanel.Visibility = Visibility.Visible;
                return;
            }

            request.ResetCurrentFlow();
            foreach (FileDataModel file in sentFiles)
            {
                // The Files collection is the one DocumentsPage shows, so the sent files disappear
                // there too.
                _printData.Files.Remove(file);
            }
            SendingPanel.Visibility = Visibility.Collapsed;
            SentPanel.Visibility = Visibility.Visible;

            try
            {
                // A failed refresh is only logged; the signing has already been sent, so the sent
                // panel stays.
                await Task.Run(() => CurrentFlow.RefreshAccountInfo());
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to refresh the account info.");
            }
        }

        private void ResendButton_OnClick(object sender, RoutedEventArgs e)
        {
            Send();
        }

        private void BackButton_OnClick(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }
    }
}
