/*
 * A radio button with one extra bindable boolean, IsDefaultBkg, which defaults to false; the shown
 * class never reads it, so only styles, templates or bindings can act on it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Seeker.CustomControl
{
    public class RadioEx : RadioButton
    {
        public RadioEx() : base()
        {
        }
        public bool IsDefaultBkg
        {
            get { return (bool)GetValue(IsDefaultBkgProperty); }
            set { SetValue(IsDefaultBkgProperty, value); }
        }
        public static readonly DependencyProperty IsDefaultBkgProperty = DependencyProperty.Register("IsDefaultBkg", typeof(bool),typeof(RadioEx) ,new PropertyMetadata(false));
    }
}
