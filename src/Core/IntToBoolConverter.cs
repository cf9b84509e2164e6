using System;
using System.Windows.Data;

namespace Seeker.Core
{
    /// <summary>
    /// Lets one of several RadioButtons stand for one value of an int property: checked while the
    /// value equals the parameter, and checking it writes the parameter back.
    /// </summary>
    public class IntToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value != null && value.ToString() == parameter.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unchecking a radio writes nothing: the radio that is checked instead sets the value.
            if (value is bool isChecked && isChecked)
            {
                return int.Parse(parameter.ToString());
            }
            return Binding.DoNothing;
        }
    }
}
