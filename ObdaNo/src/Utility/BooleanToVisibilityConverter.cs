/*
 * Boolean converter giving Visible for true and Collapsed for false or non-boolean input.
 */
using System.Windows;

namespace ObdaNo.Utility
{
    public sealed class BooleanToVisibilityConverter : BooleanConverter<Visibility>
    {
        public BooleanToVisibilityConverter() : base(Visibility.Visible, Visibility.Collapsed) { }
    }

}
