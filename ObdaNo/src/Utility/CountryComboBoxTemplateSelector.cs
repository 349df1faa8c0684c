/*
 * Picks a ComboBox data template. SelectedItemTemplate is used when the container's templated
 * parent is the ComboBox itself, as for the closed box's content; ItemTemplate is used otherwise,
 * including for a null container.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObdaNo.Utility
{
    public class CountryComboBoxTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SelectedItemTemplate { get; set; }
        public DataTemplate ItemTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var frameworkElement = container as FrameworkElement;
            return frameworkElement?.TemplatedParent is ComboBox ? SelectedItemTemplate : ItemTemplate;
        }
    }

}
