/*
 * Code-behind of the page where a signing is assembled. PrintData gathers the files, the
 * recipients and the BCC recipients, and is handed on to DocumentsSendPage. Files reach the list
 * in two ways: they are listed from the documents folder on load, and they arrive through the
 * watcher's event, including files this page copies into the folder. A template change rewrites
 * the recipients' template and the BCC list. Send is enabled only while files, recipients and a
 * template exist, no size limit is exceeded and no visible row has a validation error.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using ObdaNo.Models;
using ObdaNo.Models.WelralinEnums;
using ObdaNo.Models.WelralinModels;
using ObdaNo.ViewModels;

namespace ObdaNo.Pages
{
    /// <summary>
    /// The start page: the documents in the printer's folder, the template, the recipients and
    /// the BCC recipients of the next signing.
    /// </summary>
    public partial class DocumentsPage
    {
        public PrintModel PrintData { get; }

        /// <summary>
        /// The distribution methods keyed by enum value, so the combo writes the recipient's
        /// nullable DistributionMethod directly; the empty choice means none.
        /// </summary>
        public List<KeyValuePair<DistributionMethodEnum?, string>> DistributionMethodChoices { get; } =
            new[] { new KeyValuePair<DistributionMethodEnum?, string>(null, string.Empty) }
                .Concat(CurrentFlow.DistributionMethods.Select(m => new KeyValuePair<DistributionMethodEnum?, string>((DistributionMethodEnum)m.Key, m.Value)))
                .ToList();

        public DocumentsPage()
        {
            // Files starts empty and is filled by Page_OnLoaded and the watcher event. The two
            // recipient lists come from CurrentFlow rather than new collections.
            PrintData = new PrintModel
            {
                Files = new ObservableCollection<FileDataModel>(),
                Recipients = CurrentFlow.Recipients,
                BccRecipients = CurrentFlow.BccRecipients
            };

            InitializeComponent();
            TemplateChoice.ItemsSource = PrintData.CompanyPresets;
            TemplateChoice.SelectedIndex = 0;
        }

        #region Documents

        private void Page_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Paired with the unsubscribe in Page_OnUnloaded. Loaded runs again each time the page
            // is shown, so without that pairing one new PDF would be handled once per visit.
            WelralinDocumentsWatcher.NewWelralinDocument += WelralinDocumentsWatcherOnNewWelralinDocument;
            // Relies on the folder existing; the watcher's Start creates it. Already listed names
            // are skipped by AddFile, so reloading adds only the new ones.
            foreach (string file in Directory.GetFiles(WelralinDocumentsWatcher.WelralinDocumentsDirectory, "*.pdf"))
            {
                AddFile(file);
            }

            // Redraws both lists when the page is shown again, since the BCC and integration pages
            // may have changed them.
            RefreshRecipients();
            BccList.Items.Refresh();
        }

        private void Page_OnUnloaded(object sender, RoutedEventArgs e)
        {
            WelralinDocumentsWatcher.NewWelralinDocument -= WelralinDocumentsWatcherOnNewWelralinDocument;
        }

        private void WelralinDocumentsWatcherOnNewWelralinDocument(object sender, WelralinDocumentsWatcherEventArgs e)
        {
            // When Start ran on the UI thread the event arrives there, so adding to the bound
            // collection happens on the UI thread.
            AddFile(e.FileName);
        }

        private void AddFile(string fullPath)
        {
            string fileName = Path.GetFileName(fullPath);
            // The File.Exists check drops reports for files already gone, which the watcher can
            // send after its wait. The name check makes "a.pdf" reported by both Created and
            // Renamed appear only once.
            if (File.Exists(fullPath) && PrintData.Files.All(f => f.FileName != fileName))
            {
                PrintData.Files.Add(new FileDataModel(fullPath));
            }
        }

        /// <summary>
        /// Copies the chosen PDFs into the documents folder; the watcher then adds them to the list.
        /// </summary>
        public void AddDocument_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "PDF (*.pdf)|*.pdf", Multiselect = true };
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            foreach (string file in dialog.FileNames)
            {
                // The copy keeps the source's file name inside the documents folder.
                string target = Path.Combine(WelralinDocumentsWatcher.WelralinDocumentsDirectory, Path.GetFileName(file));
                // A file picked from the documents folder itself would be copied onto itself, so
                // it is skipped. The comparison ignores case, as Windows paths do.
                if (!string.Equals(Path.GetFullPath(file), Path.GetFullPath(target), StringComparison.OrdinalIgnoreCase))
                {
                    // Overwrite replaces an earlier document of the same name. The list keeps its
                    // single entry because AddFile compares names.
                    File.Copy(file, target, true);
                }
            }
        }

        private void DeleteDocument_OnClick(object sender, RoutedEventArgs e)
        {
            // The button sits in a file row, so its DataContext is that row's FileDataModel.
            var file = (FileDataModel)((FrameworkElement)sender).DataContext;
            file.Delete();
            PrintData.Files.Remove(file);
        }

        #endregion

        #region Template

        private void TemplateChoice_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Anything other than a Guid, such as no selection, leaves the current template and
            // recipients unchanged.
            if (!(TemplateChoice.SelectedValue is Guid templateId))
            {
                return;
            }

            PrintData.SelectedTemplateId = templateId;
            // The template is read from CurrentFlow after the chosen id has been stored in
            // PrintData.
            SigningTemplate template = CurrentFlow.SelectedTemplate;
            foreach (RecipientInfoModel recipient in PrintData.Recipients)
            {
                recipient.Template = template;
            }

            // The BCC list is replaced, not merged, so BCC recipients added by hand are dropped on
            // a template switch. Each copy gets a new Id, and a null list on the template counts
            // as empty.
            PrintData.BccRecipients.Clear();
            foreach (BccRecipientData bcc in template.BccRecipients ?? new BccRecipientData[0])
            {
                PrintData.BccRecipients.Add(new BccRecipientInfoModel { Id = Guid.NewGuid(), Name = bcc.Name, Email = bcc.Email });
            }

            PrintData.SigningDistribution.SigningTemplate = template;
            // The HR button is shown only when the account's distribution methods for this
            // template include GalbemexHr.
            HrIntegrationButton.Visibility = PrintData.SigningDistribution.GetAccountDistributionMethods().Contains(DeliveryMethod.GalbemexHr)
                ? Visibility.Visible
                : Visibility.Collapsed;
            RefreshRecipients();
        }

        private void HrIntegrationButton_OnClick(object sender, RoutedEventArgs e)
        {
            var page = new IntegrationsConfigsPage(PrintData, DeliveryMethod.GalbemexHr);
            // The config is copied back only when the integrations page raises Save; leaving it
            // any other way keeps the old config.
            page.Save += (o, args) => PrintData.SigningDistribution.GalbemexHrConfigModel = args.SigningDistributionConfigs.GalbemexHrConfigModel;
            NavigationService.Navigate(page);
        }

        #endregion

        #region Recipients

        private void SignYourself_OnChecked(object sender, RoutedEventArgs e)
        {
            // Keeps at most one sender row, even if Checked is raised again while one already
            // exists.
            if (PrintData.Recipients.Any(r => r.IsSender))
            {
                return;
            }

            // Finishes any open row edit before the list changes under the grid.
            RecipientsGrid.CommitEdit(DataGridEditingUnit.Row, true);
            // Index 0 makes the sender the first row. It is filled from the account details held
            // in CurrentFlow.
            PrintData.Recipients.Insert(0, new RecipientInfoModel
            {
                Id = Guid.NewGuid(),
                Name = CurrentFlow.Name,
                Email = CurrentFlow.Email,
                Phone = CurrentFlow.Phone,
                IsSender = true,
                Template = CurrentFlow.SelectedTemplate
            });
        }

        private void SignYourself_OnUnchecked(object sender, RoutedEventArgs e)
        {
            // Drops the open edit rather than committing it, since the row being edited may be the
            // one removed.
            RecipientsGrid.CancelEdit(DataGridEditingUnit.Row);
            // ToList takes a snapshot because removing from the collection while enumerating it
            // would throw InvalidOperationException.
            foreach (RecipientInfoModel senderRecipient in PrintData.Recipients.Where(r => r.IsSender).ToList())
            {
                PrintData.Recipients.Remove(senderRecipient);
            }
        }

        private void AddRecipient_OnClick(object sender, RoutedEventArgs e)
        {
            RecipientsGrid.CommitEdit(DataGridEditingUnit.Row, true);
            PrintData.Recipients.Add(new RecipientInfoModel
            {
                Id = Guid.NewGuid(),
                Template = CurrentFlow.SelectedTemplate,
                Phone = new LocalizationModel().LocaleSettings.PhoneCode
            });
        }

        private void RemoveRecipient_OnClick(object sender, RoutedEventArgs e)
        {
            if (RecipientsGrid.SelectedItem is RecipientInfoModel recipient)
            {
                // An unfinished edit of the row is cancelled before the row is removed.
                RecipientsGrid.CancelEdit(DataGridEditingUnit.Row);
                PrintData.Recipients.Remove(recipient);
            }
        }

        /// <summary>
        /// Picking a saved contact fills the row from it.
        /// </summary>
        private void NameSuggestion_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = (ComboBox)sender;
            // The combo lives in a recipient row, so its DataContext is that row's recipient;
            // other selections, or a cleared one, change nothing.
            if (comboBox.SelectedItem is Contact contact && comboBox.DataContext is RecipientInfoModel recipient)
            {
                recipient.Name = contact.Name;
                recipient.Title = contact.Title;
                recipient.Email = contact.Email;
                recipient.Phone = contact.Phone;
                recipient.CVR = contact.Cvr;
                RefreshRecipients();
            }
        }

        /// <summary>
        /// A changed method decides which of the row's fields are shown.
        /// </summary>
        private void Method_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection made when the row is bound has no removed item, so only a real
            // change by the user redraws the grid.
            if (e.RemovedItems.Count > 0)
            {
                RefreshRecipients();
            }
        }

        private void RecipientsGrid_OnRowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            // Cancelled edits never trigger a save.
            if (e.EditAction != DataGridEditAction.Commit)
            {
                return;
            }

            DataGridRow row = e.Row;
            var recipient = (RecipientInfoModel)row.Item;
            // Runs after the commit, so a row that failed validation is not saved.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (recipient.SaveRecipient && !Validation.GetHasError(row))
                {
                    // The flag is cleared before the call, so one ticked save happens once and a
                    // later commit of the same row does not save it again.
                    recipient.SaveRecipient = false;
                    recipient.CallSaveRecipient();
                    RefreshRecipients();
                }
            }));
        }

        /// <summary>
        /// The rows hold no change notification, so they are redrawn once the edit is committed.
        /// </summary>
        private void RefreshRecipients()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Items.Refresh is not allowed while a row is being edited, so it runs only when
                // the commit succeeds. A row that fails validation stays in edit and the grid is
                // not redrawn.
                if (RecipientsGrid.CommitEdit(DataGridEditingUnit.Row, true))
                {
                    RecipientsGrid.Items.Refresh();
                }
            }));
        }

        private bool AnyRecipientInError()
        {
            // Only rows the grid has generated are checked. A row with no container (null) counts
            // as valid, for example one scrolled out of a virtualized grid.
            return PrintData.Recipients
                .Select(r => RecipientsGrid.ItemContainerGenerator.ContainerFromItem(r))
                .Any(row => row != null && Validation.GetHasError(row));
        }

        #endregion

        #region BCC recipients

        private void AddBccRecipient_OnClick(object sender, RoutedEventArgs e)
        {
            // The new model joins the list only when the BCC page raises Save, so leaving the page
            // without saving adds nothing.
            var page = new BccRecipientInfoPage(new BccRecipientInfoModel { Id = Guid.NewGuid() }) { PrintData = PrintData };
            page.Save += (o, args) => PrintData.BccRecipients.Add(args.BccRecipientInfoModel);
            NavigationService.Navigate(page);
        }

        private void BccList_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (BccList.SelectedItem is BccRecipientInfoModel bccRecipient)
            {
                // No Save handler is attached here; the existing object is passed to the page.
                NavigationService.Navigate(new BccRecipientInfoPage(bccRecipient) { PrintData = PrintData });
            }
        }

        private void RemoveBccRecipient_OnClick(object sender, RoutedEventArgs e)
        {
            if (BccList.SelectedItem is BccRecipientInfoModel bccRecipient)
            {
                PrintData.BccRecipients.Remove(bccRecipient);
            }
        }

        #endregion

        #region Send

        private void Send_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Re-evaluated by WPF's command system. For example, one file, one recipient and a
            // template with no size limit exceeded still stays disabled while any visible
            // recipient row shows a validation error.
            e.CanExecute = PrintData.Files.Count > 0
                           && PrintData.Recipients.Count > 0
                           && CurrentFlow.SelectedTemplate != null
                           && !PrintData.IsAnyFileSizeOverLimit
                           && !PrintData.IsFilesSizeOverLimit
                           && !AnyRecipientInError();
        }

        private void Send_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Committing can itself bring up a validation error, so the error check is repeated
            // after the commit before leaving the page.
            if (RecipientsGrid.CommitEdit(DataGridEditingUnit.Row, true) && !AnyRecipientInError())
            {
                NavigationService.Navigate(new DocumentsSendPage(PrintData));
            }
        }

        #endregion
    }
}
