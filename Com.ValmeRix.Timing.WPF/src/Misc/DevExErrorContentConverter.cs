/*
 * A one-way value converter that pulls a single tagged piece out of a delimited string. It returns
 * the input unchanged when that input is null, not a string, empty, or has no tagged piece.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using GMK = A.HJL;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    public class DevExErrorContentConverter : IValueConverter
    {
        private string get_value_tag, separator;

        public DevExErrorContentConverter()
        {
        }

        public string GetValueTag { get { return get_value_tag; } set { get_value_tag = value; } }
        public string Separator { get { return separator; } set { separator = value; } }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value is string == false)
                return value;

            string text = System.Convert.ToString(value, culture);

            if (string.IsNullOrEmpty(text)) return value;

            var prompt = GetValueTag + GMK.ZZ(7096);
            // Empty pieces are dropped, and the first piece containing the prompt wins, with every
            // occurrence of the prompt removed. For example, with prompt P and Separator ';', the
            // text 'a;Pvalue;b' gives 'value'.
            foreach (var df in text.Split(new string[] { Separator }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (df.Contains(prompt))
                {
                    return df.Replace(prompt, string.Empty);
                }
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //one way converter
            return null;
        }
    }
}
