/*
 * Extends Button with two bool dependency properties, IsDefaultBkg and IsRecordingBkg, both false
 * by default. The class adds no behavior, so the flags take effect only through styles, triggers
 * or bindings that read them. It keeps Button's default style key.
 */
using System.Windows;
using System.Windows.Controls;

namespace Seeker.CustomControl
{
    public class ButtonEx : Button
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
        public ButtonEx()
        {
        
        }

        public static readonly DependencyProperty IsRecordingBkgProperty = DependencyProperty.Register(
         "IsRecordingBkg",
         typeof(bool),
         typeof(ButtonEx),
         new PropertyMetadata(false));

        public static readonly DependencyProperty IsDefaultBkgProperty = DependencyProperty.Register(
         "IsDefaultBkg",
         typeof(bool),
         typeof(ButtonEx),
         new PropertyMetadata(false));
    }
}
