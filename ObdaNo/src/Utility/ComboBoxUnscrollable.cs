/*
 * ComboBox whose empty mouse-wheel override skips the base wheel handling.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace ObdaNo.Utility
{
    public class ComboBoxUnscrollable : ComboBox
    {
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
        }
    }

}
