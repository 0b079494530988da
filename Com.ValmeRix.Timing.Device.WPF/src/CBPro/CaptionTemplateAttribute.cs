using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
    /// <summary>
    /// The caption of a wizard page on its page-ID member: fixed text with @NAME@ tokens that
    /// PartWizardEngineCore fills from the PLL and reference names. The families' title attributes
    /// derive from it under their own names.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class CaptionTemplateAttribute : Attribute
    {
        public readonly string Text;

        public CaptionTemplateAttribute(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Replaces each @NAME@ token whose name is a key of values; ignore_case matches the names
        /// in any case, null_as_empty puts an empty string for a null value (else the token stays).
        /// Tokens with no value stay as they are.
        /// </summary>
        public string Format(IDictionary<string, string> values, bool ignore_case, bool null_as_empty)
        {
            if (Text == null)
                return null;
            var comparer = ignore_case ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal;
            var lookup = new Dictionary<string, string>(comparer);
            foreach (var pair in values)
                lookup[pair.Key] = pair.Value;
            return Regex.Replace(Text, "@([A-Za-z0-9_]+)@", match =>
            {
                string value;
                if (!lookup.TryGetValue(match.Groups[1].Value, out value))
                    return match.Value;
                if (value == null)
                    return null_as_empty ? string.Empty : match.Value;
                return value;
            });
        }
    }
}
