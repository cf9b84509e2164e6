/*
 * Extends CheckBox with four dependency properties: the CheckText and UncheckText strings, a
 * BottomBkg image and an IsDefaultBkg flag. Each is exposed through a CLR wrapper over GetValue
 * and SetValue, with null or false defaults.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Seeker.CustomControl
{
     public class CheckBoxEx : CheckBox
    {
        public CheckBoxEx()
        {
        
        }

        /// <summary>
        /// Points the default style key at CheckBoxEx, so WPF looks up a theme style keyed to this
        /// type rather than CheckBox's. Without one, the control gets no CheckBox template.
        /// </summary>
        static CheckBoxEx()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckBoxEx),
            new FrameworkPropertyMetadata(typeof(CheckBoxEx)));
        }

        /// <summary>
        /// Registered with plain PropertyMetadata, so a change to any of these affects rendering
        /// only through templates or bindings that read it.
        /// </summary>
        public static readonly DependencyProperty CheckTextProperty = DependencyProperty.Register(
          "CheckText",
          typeof(string),
          typeof(CheckBoxEx),
          new PropertyMetadata(null));

        public static readonly DependencyProperty UncheckTextProperty = DependencyProperty.Register(
         "UncheckText",
         typeof(string),
         typeof(CheckBoxEx),
         new PropertyMetadata(null));

        public static readonly DependencyProperty BottomBkgProperty = DependencyProperty.Register(
        "BottomBkg",
        typeof(ImageSource),
        typeof(CheckBoxEx),
        new PropertyMetadata(null));

        public static readonly DependencyProperty IsDefaultBkgProperty = DependencyProperty.Register(
         "IsDefaultBkg",
         typeof(bool),
         typeof(CheckBoxEx),
         new PropertyMetadata(false));

        public bool IsDefaultBkg
        {
            get { return (bool)GetValue(IsDefaultBkgProperty); }
            set { SetValue(IsDefaultBkgProperty, value); }
        }

        public string CheckText
        {
            get { return (string)GetValue(CheckTextProperty); }
            set { SetValue(CheckTextProperty, value); }
        }

        public string UncheckText
        {
            get { return (string)GetValue(UncheckTextProperty); }
            set { SetValue(UncheckTextProperty, value); }
        }

        public ImageSource BottomBkg
        {
            get { return (ImageSource)GetValue(BottomBkgProperty); }
            set { SetValue(BottomBkgProperty, value); }
        }
    }
}
