// Stand-in for the third-party WpfControls.AutoCompleteTextBox, which no package registry serves.
// It holds only what the project uses: a text box bound two-way to Text, and a suggestion popup.
// No suggestion source is set, so it suggests nothing and SelectedItem stays null.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace WpfControls
{
    public class AutoCompleteTextBox : ContentControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(AutoCompleteTextBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public AutoCompleteTextBox()
        {
            Editor = new TextBox();
            Editor.SetBinding(TextBox.TextProperty, new Binding(nameof(Text))
            {
                Source = this,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            Popup = new Popup { PlacementTarget = Editor };
            var panel = new Grid();
            panel.Children.Add(Editor);
            panel.Children.Add(Popup);
            Content = panel;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public TextBox Editor { get; }

        public Popup Popup { get; }

        public object SelectedItem { get; set; }
    }
}
