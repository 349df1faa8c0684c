/*
 * Tests of PrintModel's size limits, its total-size text and its Clear method, run against real
 * files in the documents directory that WelralinDocumentsWatcher names. The constructor makes sure
 * that directory exists. NewFile writes a file there and records its path. Dispose deletes the
 * recorded files and resets the static CurrentFlow.SelectedTemplate, so a template set by one test
 * cannot leak into another.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using ObdaNo.Models;
using ObdaNo.Models.WelralinModels;
using ObdaNo.Utility;
using ObdaNo.ViewModels;
using Xunit;

namespace WelralinPrint.Tests
{
    public class PrintModelTests : IDisposable
    {
        private readonly List<string> _files = new List<string>();

        public PrintModelTests()
        {
            // xUnit builds a new instance for each test, so this setup runs before every test.
            RegexOperations.Init();
            Directory.CreateDirectory(WelralinDocumentsWatcher.WelralinDocumentsDirectory);
        }

        private FileDataModel NewFile(long size = 100)
        {
            string path = Path.Combine(WelralinDocumentsWatcher.WelralinDocumentsDirectory, "test-" + Guid.NewGuid().ToString("N") + ".pdf");
            // The file on disk always holds 100 bytes. The size under test comes only from the
            // FileSize property, so the limit checks never need large files on disk.
            File.WriteAllBytes(path, new byte[100]);
            _files.Add(path);
            return new FileDataModel(path) { FileSize = size };
        }

        private static PrintModel NewPrintModel(params FileDataModel[] files)
        {
            return new PrintModel
            {
                Files = new ObservableCollection<FileDataModel>(files),
                Recipients = new ObservableCollection<RecipientInfoModel>(),
                BccRecipients = new ObservableCollection<BccRecipientInfoModel>()
            };
        }

        public void Dispose()
        {
            foreach (string file in _files)
            {
                File.Delete(file);
            }
            CurrentFlow.SelectedTemplate = null;
        }

        [Fact]
        public void SizeLimits_ComeFromTheSettingsAndAreStrict()
        {
            // 10485760 is 10 MiB and 26214400 is 25 MiB.
            Assert.Equal(10485760, PrintModel.MaxFileSize);
            Assert.Equal(26214400, PrintModel.MaxFilesSize);

            // The files are 10 + 10 + 5 MiB, exactly 25 MiB in total, and no single file is above
            // 10 MiB, so neither check fires: both limits are exclusive.
            var atLimit = NewPrintModel(NewFile(PrintModel.MaxFileSize), NewFile(PrintModel.MaxFileSize), NewFile(PrintModel.MaxFilesSize - 2 * PrintModel.MaxFileSize));
            Assert.False(atLimit.IsAnyFileSizeOverLimit);
            Assert.False(atLimit.IsFilesSizeOverLimit);

            // One more byte makes the total 26214401, which is over the total limit, while each
            // file stays within its own limit.
            atLimit.Files.Add(NewFile(1));
            Assert.True(atLimit.IsFilesSizeOverLimit);
            Assert.False(atLimit.IsAnyFileSizeOverLimit);

            Assert.True(NewPrintModel(NewFile(PrintModel.MaxFileSize + 1)).IsAnyFileSizeOverLimit);
            Assert.Equal("A document is larger than the limit of 10 MB.", atLimit.MaxFileSizeErrorMsg);
        }

        [Fact]
        public void TotalFileSize_FormatsTheSumOfTheFiles()
        {
            var printModel = NewPrintModel(NewFile(1024), NewFile(512));
            var changed = new List<string>();
            printModel.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // 1024 + 512 = 1536 bytes, shown as 1.5 KB.
            Assert.Equal("1.5 KB", printModel.TotalFileSize);
            // This adds 3145728 − 1536 bytes, so the sum is exactly 3145728 and shows as 3 MB.
            // Adding to Files must also raise PropertyChanged for TotalFileSize.
            printModel.Files.Add(NewFile(3 * 1024 * 1024 - 1536));
            Assert.Equal("3 MB", printModel.TotalFileSize);
            Assert.Contains(nameof(PrintModel.TotalFileSize), changed);
            // A model built with no files shows "0".
            Assert.Equal("0", new PrintModel().TotalFileSize);
        }

        [Fact]
        public void Clear_DeletesTheFilesAndRestoresTheTemplatesBccRecipients()
        {
            FileDataModel file = NewFile();
            var printModel = NewPrintModel(file);
            printModel.Recipients.Add(new RecipientInfoModel { Name = "Ann" });
            printModel.BccRecipients.Add(new BccRecipientInfoModel { Name = "Other" });
            printModel.ReferenceNumber = "REF-1";
            printModel.Message = "Please sign";
            printModel.SignYourself = true;
            printModel.SigningDistribution.GalbemexHrConfigModel = new ObdaNo.Models.SigningDistributions.GalbemexHrConfigModel { EmployeeNumber = 7 };
            // Clear reads the BCC list from this static template, which is why Dispose sets it
            // back to null.
            CurrentFlow.SelectedTemplate = new SigningTemplate
            {
                BccRecipients = new[] { new BccRecipientData { Name = "Archive", Email = "archive@example.com" } }
            };

            printModel.Clear();

            Assert.False(File.Exists(Path.Combine(WelralinDocumentsWatcher.WelralinDocumentsDirectory, file.FileName)));
            Assert.Empty(printModel.Recipients);
            Assert.Equal("", printModel.ReferenceNumber);
            Assert.Equal("", printModel.Message);
            Assert.False(printModel.SignYourself);
            Assert.Null(printModel.SigningDistribution.GalbemexHrConfigModel);
            // The template's entry replaces the one added by hand rather than joining it.
            BccRecipientInfoModel bcc = Assert.Single(printModel.BccRecipients);
            Assert.Equal("Archive", bcc.Name);
            Assert.Equal("archive@example.com", bcc.Email);
        }
    }
}
