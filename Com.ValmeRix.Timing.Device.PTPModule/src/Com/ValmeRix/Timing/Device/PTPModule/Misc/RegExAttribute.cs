using System;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Device.PTPModule.Misc
{
    /// <summary>
    /// A text value is valid when it matches the pattern; an empty value is valid only when
    /// Allow_Empty is set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RegExAttribute : ValidationAttribute
    {
        public RegExAttribute(string pattern)
        {
            Pattern = pattern;
        }

        public string Pattern { get; private set; }

        public bool Allow_Empty { get; set; }

        public override bool IsValid(object value)
        {
            string text = Convert.ToString(value);
            if (String.IsNullOrEmpty(text))
                return Allow_Empty;
            return Regex.IsMatch(text, Pattern);
        }
    }
}
