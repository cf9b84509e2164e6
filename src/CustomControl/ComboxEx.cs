/*
 * Extends ComboBox with two bool dependency properties, IsDefaultBkg and IsRecordingBkg, both
 * false by default. They add no behavior here and matter only to styles or bindings that read
 * them. The control keeps ComboBox's default style key.
 */
using System.Windows;
using System.Windows.Controls;

namespace Seeker.CustomControl
{
    public class ComboxEx : ComboBox
    {
        public bool IsDefaultBkg
        {
            get { return (bool)GetValue(IsDefaultBkgProperty); }
            set { SetValue(IsDefaultBkgProperty, value); }
        }

        public bool IsRecordingBkg
        {
            get { return (bool)GetValue(IsRecordingBkgProperty); }
            set { SetValue(IsRecordingBkgProperty, value); }
        }
        public ComboxEx()
        {
        }

        public static readonly DependencyProperty IsRecordingBkgProperty = DependencyProperty.Register(
        "IsRecordingBkg",
        typeof(bool),
        typeof(ComboxEx),
        new PropertyMetadata(false));

        public static readonly DependencyProperty IsDefaultBkgProperty = DependencyProperty.Register(
         "IsDefaultBkg",
         typeof(bool),
         typeof(ComboxEx),
         new PropertyMetadata(false));
    }
}
