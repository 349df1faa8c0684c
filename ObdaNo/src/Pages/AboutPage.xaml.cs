/*
 * Shows a version string and license text for binding. The constructor fills both properties from
 * the binary's version data and a license file, then builds the view; the close button closes it.
 */
using System.Windows;
using System.IO;
using ObdaNo.Utility;

namespace ObdaNo.Pages
{
    /// <summary>
    /// Interaction logic for AboutPage.xaml
    /// </summary>
    public partial class AboutPage
    {
        public string versionData { get; set; }
        public string LicenseText { get; set; }

        public AboutPage()
        {
            // Both properties are plain auto-properties with no change notification, so they are
            // set before InitializeComponent for the bindings to pick up their values.
            this.versionData = "v. " + BinaryVersionHelper.LoadVersionData().Version.ToString();

            // The relative path resolves against the process working directory, so a missing file
            // makes the constructor throw.
            using (var reader = new StreamReader("Licenses.txt"))
            {
                LicenseText = reader.ReadToEnd();
            }

            InitializeComponent();
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
