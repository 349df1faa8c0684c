/*
 * Lets the user edit a BCC recipient's name and email on a page that opens an edit on the model
 * when constructed. Save pushes the field text to the model and validates it. If it passes, Save
 * commits the edit, raises Save, optionally persists the recipient, and navigates back. Back
 * cancels the edit, raises Cancel, and navigates back. Choosing a contact from the name
 * autocomplete fills the email when the name box loses focus. _isValid records a failed save, so a
 * later contact pick clears the error marks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ObdaNo.Models;
using ObdaNo.Models.WelralinModels;
using ObdaNo.ValidationRules;
using WpfControls;

namespace ObdaNo.Pages
{
    public partial class BccRecipientInfoPage
    {
        public event EventHandler Cancel;
        public event EventHandler<BccRecipientInfoEventArgs> Save;

        public BccRecipientInfoModel BccRecipientInfoModel { get; set; }
        public PrintModel PrintData { get; set; }
        /// <summary>
        /// Holds the editor text captured on each key-up. Focus loss reads it to decide between
        /// applying a selected contact and restoring the typed text.
        /// </summary>
        private string _recipientName;
        /// <summary>
        /// Set to false when a save attempt fails validation, and back to true once a contact pick
        /// clears the marks.
        /// </summary>
        private bool _isValid = true;

        public BccRecipientInfoPage(BccRecipientInfoModel bccRecipientInfo)
        {
            BccRecipientInfoModel = bccRecipientInfo;
            // The edit is opened before the bindings are built. It is closed by EndEdit on save or
            // CancelEdit on back.
            BccRecipientInfoModel.BeginEdit();

            InitializeComponent();
            
            BccName.KeyUp   += Name_OnKeyUp;
            BccName.LostFocus += Name_OnLostFocus;
            BccName.BorderThickness = new Thickness(0);
        }

        /// <summary>
        /// With onlyValidators true, only the existing error state is read. For example, an empty
        /// email then still enables the save command, and the empty check runs only when saving.
        /// </summary>
        public bool IsValid(bool onlyValidators = false)
        {
            var valid = true;

            if (!onlyValidators)
            {
                if (string.IsNullOrEmpty(Email.Text))
                {
                    // The manual mark makes GetHasError(Email) true below even though no binding
                    // rule has run.
                    Validation.MarkInvalid(Email.GetBindingExpression(TextBox.TextProperty),
                        new ValidationError(new EmailValidationRule(), Email.GetBindingExpression(TextBox.TextProperty)));
                    valid = false;
                }
                else
                {
                    // Clearing drops an earlier empty mark; the rules then run again on the text.
                    Validation.ClearInvalid(Email.GetBindingExpression(TextBox.TextProperty));
                    Email.GetBindingExpression(TextBox.TextProperty).ValidateWithoutUpdate();
                }
              
            }

            // Combines the manual empty check with any errors already set on either field.
            return valid && !Validation.GetHasError(BccName) && !Validation.GetHasError(Email);

        }

        private void Save_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            //Save button
            if (!IsValid(true))
            {
                e.CanExecute = false;
            }
            else
                e.CanExecute = true;

        }

        private void Save_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {

            // Updating the sources runs the bindings' validation rules, so errors are current
            // before IsValid reads them.
            Email.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            BccName.GetBindingExpression(AutoCompleteTextBox.TextProperty).UpdateSource();

            if (!IsValid())
            {
                _isValid = false;
                return;
            }

            // The flag is read and then cleared before EndEdit, so the committed model holds
            // false. The value read decides whether CallSaveRecipient runs.
            bool shouldSave = BccRecipientInfoModel.SaveRecipient;
            BccRecipientInfoModel.SaveRecipient = false;
            BccRecipientInfoModel.EndEdit();
            OnSaveExecuted(this, shouldSave);
            NavigationService.GoBack();
        }

        private void OnSaveExecuted(object sender, bool shouldSave)
        {
            // Save handlers run before the recipient is persisted.
            Save?.Invoke(sender, new BccRecipientInfoEventArgs(BccRecipientInfoModel));
            if (shouldSave)
            {
                BccRecipientInfoModel.CallSaveRecipient();
            }
        }

        private void BackButton_OnClick(object sender, RoutedEventArgs e)
        {
            BccRecipientInfoModel.CancelEdit();
            Cancel?.Invoke(this, new EventArgs());
            NavigationService.GoBack();
        }

        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                if (e.OriginalSource is TextBox)
                {
                    
                    TextBox tb = e.OriginalSource as TextBox;
                    
                    // Enter in the email box saves at once, whereas Tab there moves focus like in
                    // any other box. The null arguments are never read by Save_OnExecuted.
                    if (tb == Email && e.Key == Key.Return)
                    {
                        Save_OnExecuted(this, null);
                        return;
                    }

                    // Marked handled so the key's default behaviour doesn't also act; Shift
                    // reverses the direction.
                    e.Handled = true;
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
                    {
                        tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                    else
                    {
                        tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                    }
                }

                // The suggestion popup closes on any Return or Tab, even when the source isn't a
                // TextBox.
                BccName.Popup.IsOpen = false;
            }
        }

        private void Name_OnKeyUp(object sender, KeyEventArgs e)
        {
            _recipientName = ((AutoCompleteTextBox) sender).Editor.Text;
        }

        private void Name_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // A selected contact is applied only if something was typed, and it overwrites both
            // the name and email fields.
            if (BccName.SelectedItem != null && !string.IsNullOrWhiteSpace(_recipientName))
            {
                Contact selectedContact = (Contact) BccName.SelectedItem;
                _recipientName = selectedContact.Name;
                BccName.Text = selectedContact.Name;
                Email.Text = selectedContact.Email;
                SaveRecipientCheckbox.IsChecked = false;

                if (!_isValid)
                {
                    Validation.ClearInvalid(BccName.GetBindingExpression(AutoCompleteTextBox.TextProperty));
                    Validation.ClearInvalid(Email.GetBindingExpression(TextBox.TextProperty));
                    _isValid = true;
                }

                var bc = new BrushConverter();
                var border = (Brush) bc.ConvertFrom("#abadb3");
                NameBorder.BorderBrush = border;

            }
            else if (!string.IsNullOrWhiteSpace(_recipientName))
            {
                BccName.Text = _recipientName;
            }
        }
    }
}
