using System;
using System.CodeDom.Compiler;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using ObdaNo.Models;
using ObdaNo.Models.WelralinEnums;
using ObdaNo.Models.SigningDistributions;
using Galbemex.Welralin.Resources.Localization.Resources.WelralinPrint;

namespace ObdaNo.Pages
{
    /// <summary>
    ///     Interaction logic for IntegrationsConfigsPage.xaml
    /// </summary>
    public partial class IntegrationsConfigsPage : global::System.Windows.Controls.Page
    {
        /// <summary>Can be used by event handlers to save filled out config.</summary>
        public SigningDistributionConfigs SigningDistributionConfigs { get; set; }

        /// <summary>Event triggered when 'save' was done and input has been valid. </summary>
        public event EventHandler<SigningDistributionConfigsEventArgs> Save;

        private readonly DeliveryMethod _distributionMethod;

        /// <summary>Event triggered on closing page. </summary>
        public event EventHandler Cancel;
        
        public PrintModel PrintData { get; set; }

        /// <summary>
        /// Page handling creation of integrationconfigs
        /// </summary>
        /// <param name="printData">Datamodel connected to whomever page is representing. Used to make sure
        /// certain criterias are valid before Save is permitted.
        /// </param>
        /// <param name="distributionMethod">Used to inspect which distribution method user wants to create spesific fields for</param>
        public IntegrationsConfigsPage(PrintModel printData, DeliveryMethod distributionMethod)
        {
            _distributionMethod = distributionMethod;
            SigningDistributionConfigs = new SigningDistributionConfigs
                {GalbemexHrConfigModel = new GalbemexHrConfigModel()};
            // Title depends on _distributionMethod, so that field must be set first.
            SetTitleForPage();
            // BeginEdit pairs with EndEdit on save or CancelEdit on back.
            SigningDistributionConfigs.BeginEdit();
            PrintData = printData;
            InitializeComponent();
        }

        /// <summary>
        /// Execution for saving
        /// </summary>
        private void Save_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The binding uses UpdateSourceTrigger=Explicit, so typed text reaches the model only
            // here; validation below then sees errors the source reports for the pushed value.
            EmployeeNumber.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();

            if (!IsValid())
            {
                return;
            }

            // EndEdit commits before listeners run, so Save handlers receive the committed config.
            SigningDistributionConfigs.EndEdit();
            OnSaveExecuted(this);
            NavigationService?.GoBack();
        }

        private void OnSaveExecuted(object sender)
        {
            Save?.Invoke(sender, new SigningDistributionConfigsEventArgs(SigningDistributionConfigs));
        }

        private void EmployeeNumber_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // PreviewTextInput covers typing only; pasted text bypasses this filter, which is why
            // IsValid parses again.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void Save_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsValid(true))
            {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = true;
        }

        public bool IsValid(bool onlyValidators = false)
        {
            bool valid = true;
            if (!onlyValidators)
            {
                // Only the full save path checks for empty text; CanExecute passes
                // onlyValidators=true so an empty box keeps Save enabled until clicked.
                if (string.IsNullOrEmpty(EmployeeNumber.Text))
                {
                    valid = false;
                }
                else
                {
                    // Non-empty text clears stale validation errors from the last push before
                    // checking GetHasError, so only the parse and range checks decide.
                    Validation.ClearInvalid(EmployeeNumber.GetBindingExpression(TextBox.TextProperty));
                }
            }

            // Digit filtering still lets "0", leading zeros and values past int.MaxValue through;
            // TryParse fails on overflow and value > 0 rejects zero, e.g. "0042" passes as 42.
            return valid && !Validation.GetHasError(EmployeeNumber) &&
                   int.TryParse(EmployeeNumber.Text, out int value) && value > 0;
        }

        /// <summary>
        /// Handles cancel-operation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackButton_OnClick(object sender, RoutedEventArgs e)
        {
            // CancelEdit discards the edit opened in the constructor, before listeners are told.
            SigningDistributionConfigs.CancelEdit();
            Cancel?.Invoke(this, new EventArgs());
            NavigationService.GoBack();
        }
        
        private void SetTitleForPage()
        {
            // Any method other than GalbemexHr falls back to the default title.
            Title = _distributionMethod switch
            {
                DeliveryMethod.GalbemexHr => global::Galbemex.Welralin.Resources.Localization.Resources.WelralinPrint.Resources.SIGNING_DISTRIBUTION_VISMAHR_TITLE,
                _ => global::Galbemex.Welralin.Resources.Localization.Resources.WelralinPrint.Resources.SIGNING_DISTRIBUTION_DEFAULT_TITLE
            };
        }
    }
}
