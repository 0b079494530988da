/*
 * Turns a LoggerControl.LogMessage into a SolidColorBrush for data binding. The converter
 * parameter chooses the message's background or foreground System.Drawing color, which is then
 * converted to a media color. Because it is also a MarkupExtension, XAML can create it inline.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls.Internal
{
    /// <summary>
    /// Converts a log message to its background or foreground brush,
    /// selected by the converter parameter.
    /// </summary>
    internal class LogMessageBrushConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            LoggerControl.LogMessage msg = value as LoggerControl.LogMessage;
            // Any value that is not a LogMessage, null included, yields null instead of a brush.
            if (msg == null)
            {
                return null;
            }
            System.Drawing.Color color;
            // The parameter must be exactly "Background" or "Foreground", case-sensitive; null or
            // any other string reaches the throw, and a non-string parameter fails at the cast.
            if ((string)parameter == "Background")
            {
                color = msg.BG_Color;
            }
            else if ((string)parameter == "Foreground")
            {
                color = msg.FG_Color;
            }
            else
            {
                throw new Exception();
            }
            return new SolidColorBrush(WPFExtensionMethods.ToMediaColor(color));
        }

        /// <summary>
        /// Conversion is one-way, so converting back always gives null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Returning the same instance lets XAML use the converter directly as a markup extension.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
