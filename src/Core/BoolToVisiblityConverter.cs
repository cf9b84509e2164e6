/*
 * Shows Visible when the bound boolean equals the boolean converter parameter, otherwise
 * Collapsed; converting back returns the parameter only for Visible.
 */
using System;
using System.Windows.Data;

namespace Seeker.Core
{
    public class BoolToVisiblityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both sides are parsed from their text, so bool values and strings such as "True"
            // compare alike; null or non-boolean input throws.
            if (Boolean.Parse(value.ToString())==Boolean.Parse(parameter.ToString()))
            {
                return System.Windows.Visibility.Visible;
            }
            else
            {
                return System.Windows.Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || !value.Equals(System.Windows.Visibility.Visible))
            {
                return Binding.DoNothing;
            }
            else
            {
                return parameter;
            }
        }
    }
}
