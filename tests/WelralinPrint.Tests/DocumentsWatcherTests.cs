/*
 * Checks that a PDF written into the watched documents folder raises NewWelralinDocument with its
 * full path, and that a FileDataModel built from that path shows the name without extension and a
 * size in KB.
 */
using System;
using System.IO;
using System.Threading;
using ObdaNo.Models;
using ObdaNo.Utility;
using Xunit;

namespace WelralinPrint.Tests
{
    public class DocumentsWatcherTests
    {
        [Fact]
        public void NewPdf_IsReportedWithItsFullPath()
        {
            // ExtractDisplayFileName's regex stays null until Init runs, so Init comes before
            // anything here that may use it.
            RegexOperations.Init();
            string reported = null;
            var arrived = new ManualResetEventSlim();
            EventHandler<WelralinDocumentsWatcherEventArgs> handler = (sender, e) =>
            {
                reported = e.FileName;
                arrived.Set();
            };
            // A fresh GUID in the name keeps a file left behind by an earlier run from being
            // mistaken for this one.
            string path = Path.Combine(WelralinDocumentsWatcher.WelralinDocumentsDirectory, "Contract " + Guid.NewGuid().ToString("N") + ".pdf");

            WelralinDocumentsWatcher.Start();
            WelralinDocumentsWatcher.NewWelralinDocument += handler;
            try
            {
                // The file is 2048 zero bytes, which the test expects to be shown as "2 KB".
                File.WriteAllBytes(path, new byte[2048]);
                Assert.True(arrived.Wait(TimeSpan.FromSeconds(20)));
                Assert.Equal(path, reported);

                var file = new FileDataModel(reported);
                Assert.Equal(Path.GetFileNameWithoutExtension(path), file.DisplayName);
                Assert.Equal("2 KB", file.FileSizeFormatted);
            }
            finally
            {
                WelralinDocumentsWatcher.NewWelralinDocument -= handler;
                WelralinDocumentsWatcher.Stop();
                File.Delete(path);
            }
        }
    }
}
