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
            var isSelected = false;
            var frameworkElement = container as FrameworkElement;
            var templatedParent = frameworkElement?.TemplatedParent;
            var comboBox = templatedParent as ComboBox;
            if (comboBox != null)
            {
                isSelected = true;
            }

            return isSelected ? SelectedItemTemplate : ItemTemplate;
        }
    }

}
