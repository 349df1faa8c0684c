/*
 * Builds an error report from an exception and a user's note, and posts it as JSON.
 * ShowSendErrorDialog moves to the UI thread and shows the SendError dialog owned by the main
 * window. Only when the dialog returns true does it fill a report and send it with a synchronous
 * HTTP POST to the ErrorReportAppUrl app setting. Failures while sending are logged, not thrown.
 */
using ObdaNo.Utility.Logging;
using ObdaNo.ViewModels;
using System;
using System.Configuration;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Web.Script.Serialization;
using System.Xml.Serialization;

namespace ObdaNo.Models
{
    [Serializable]
    public class ErrorModel
    {
        public string ExceptionMessage { get; set; }
        public string InnerExceptionMessage { get; set; }
        public string StackTrace { get; set; }
        public string CustomMessage { get; set; }
        public string UserMessage { get; set; }
        public string Source { get; private set; }

        public static void ShowSendErrorDialog(Exception e, string message = null)
        {
            // Callers may be on a worker thread; the dialog is created and shown on the UI thread.
            System.Windows.Application.Current.Dispatcher.Invoke(() => ShowSendErrorDialogOnUiThread(e, message));
        }

        private static void ShowSendErrorDialogOnUiThread(Exception e, string message)
        {
            var dlg = new Pages.SendError() 
            {
                Owner = System.Windows.Application.Current.MainWindow
            };
            // GetValueOrDefault counts a null dialog result as false, so no report is built or
            // sent.
            if (dlg.ShowDialog().GetValueOrDefault())
            {
                // CustomMessage falls back to the exception message when the caller passed none;
                // InnerExceptionMessage stays null without an inner exception.
                ErrorModel error = new ErrorModel
                {

                    Source = "WelralinPrint v" + CurrentFlow.VersionData.CurrentVersion.ToString(4),
                    ExceptionMessage = e.Message,
                    InnerExceptionMessage = e.InnerException?.Message,
                    StackTrace = e.StackTrace,
                    CustomMessage = message ?? e.Message,
                    UserMessage = dlg.UserMessage
                };
                error.SendError();
            }
        }


        void SendError()
        {
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(ConfigurationManager.AppSettings["ErrorReportAppUrl"]);
            httpWebRequest.AllowAutoRedirect = true;

            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            // JavaScriptSerializer writes every public property, including Source, into the JSON
            // body.
            var json = new JavaScriptSerializer().Serialize(this);

            try 
            {
                // Disposing the writer closes the request stream, which has to happen before
                // GetResponse completes the request.
                using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {                
                    streamWriter.Write(json);
                }

                // The response is only disposed; a failed connection or status throws and is
                // logged below.
                using (httpWebRequest.GetResponse())
                {
                }
            }
            catch(Exception e)
            {
                Logger.Error(e, "An error occured while sending error report");                
            }                        
        }
    }
}
