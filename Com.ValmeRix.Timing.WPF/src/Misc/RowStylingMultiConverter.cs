/*
 * Multi-binding converter that returns true only when the first value is true and the second is
 * false. If either value is not a bool, it returns false.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace Com.ValmeRix.Timing.WPF.Misc
{
	public class RowStylingMultiConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(values[0] is bool) || !(values[1] is bool))
				return false;
			bool f = (bool)values[0];
			bool snr = (bool)values[1];
			return (f && !snr);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
