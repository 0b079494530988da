using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Com.ValmeRix.Timing.WPF.Converters
{
    /// <summary>
    /// A bool shown as a visibility: True and False name the visibility of each (Visible and
    /// Collapsed unless set); a null or other value counts as false.
    /// </summary>
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public Visibility True { get; set; } = Visibility.Visible;
        public Visibility False { get; set; } = Visibility.Collapsed;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? True : False;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility v && v == True;
        }
    }
}
