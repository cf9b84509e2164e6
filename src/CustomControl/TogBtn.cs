/*
 * Adds a bool dependency property IsDefaultBkg to ToggleButton, defaulting to false, so XAML
 * styles, triggers and bindings can read and set it; the wrapper just forwards to GetValue and
 * SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Seeker.CustomControl
{
    public class TogBtn:ToggleButton
    {
        public bool IsDefaultBkg
        {
            get
            {
                return (bool)GetValue(IsDefaultBkgProperty);
            }
            set
            {
                SetValue(IsDefaultBkgProperty, value);
            }
        }
        public static readonly DependencyProperty IsDefaultBkgProperty =
                DependencyProperty.Register("IsDefaultBkg", typeof(bool), typeof(TogBtn), new PropertyMetadata(false));
    }
}
