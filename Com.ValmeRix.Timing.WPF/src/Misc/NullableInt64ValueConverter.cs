using System;
using System.Windows.Data;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// Allow blank values in converters
    /// </summary>
    public class NullableInt64ValueConverter : IValueConverter 
    {
        /// <summary>
        /// return value 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert ( object value , Type targetType , object parameter ,
                               System.Globalization.CultureInfo culture )
        {
            // No conversion is made going to the view; the value is shown as it is.
            return value ;
        }

        /// <summary>
        /// Evaluate
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack ( object value , Type targetType , object parameter ,
                                   System.Globalization.CultureInfo culture )
        {
            // Return null for a null or blank value
            if ( value == null || String.IsNullOrWhiteSpace ( value.ToString () ) ) return null ;

            // Return our default conversion
            Int64 result ;
            // A non numeric entry fails the parse and falls through, so the raw value is
            // returned unchanged.
            if ( Int64.TryParse ( value.ToString () , out result ) == true ) return result ;

            // Some other object we don't know how to convert
            return value ;
        }
    }
}
