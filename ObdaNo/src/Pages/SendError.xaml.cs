using System.Windows;

namespace ObdaNo.Pages
{
    /// <summary>
    /// Asks whether to send an error report, with an optional message from the user.
    /// </summary>
    public partial class SendError
    {
        public string UserMessage { get; set; }

        public SendError()
        {
            InitializeComponent();
        }

        private void SendButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
