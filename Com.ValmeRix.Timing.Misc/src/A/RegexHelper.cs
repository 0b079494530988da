/*
 * Turns regex matches into dictionaries, typed objects and strings, and wraps replacement
 * templates as MatchEvaluator delegates. WZ walks every group of a match by number and stores its
 * captured text under the regex's name for that group. The generic WZ instead assigns each group
 * to the same-named property of a new T through HRL, converting non-string targets with PZL. The
 * AZ overloads route replacements through ZZ, and FZ and its extension form KZ project a
 * MatchCollection onto the matched texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    public static class RegexHelper
    {
        public static ZGL<string, string> WZ(System.Text.RegularExpressions.Regex regex, System.Text.RegularExpressions.Match match)
        {
            ZGL<string, string> values = new ZGL<string, string>();
            for (int index = 0; index < match.Groups.Count; index++)
            {
                // Group 0 is the whole match, stored under the name "0"; a group that did not take
                // part in the match stores an empty string.
                values[regex.GroupNameFromNumber(index)] = match.Groups[index].Value;
            }
            return values;
        }

        public static T WZ<T>(System.Text.RegularExpressions.Regex regex, System.Text.RegularExpressions.Match match) where T : class
        {
            // T needs a public parameterless constructor, or Activator throws.
            T result = System.Activator.CreateInstance<T>();
            for (int index = 0; index < match.Groups.Count; index++)
            {
                string groupName = regex.GroupNameFromNumber(index);
                // Group names matching this pattern are skipped before any property lookup.
                if (System.Text.RegularExpressions.Regex.IsMatch(groupName, IIL.ZZ(34274))) continue;
                Type propertyType = HRL.HZ(result, groupName);
                if (propertyType == null)
                {
                    // Every group not skipped must map to a property on T, or AGL is thrown naming
                    // the type and the group.
                    throw new AGL(IIL.ZZ(46660), result.GetType(), groupName);
                }

                object value = match.Groups[index].Value;
                if (propertyType != typeof(string)) value = PZL.FZ(value, propertyType);
                HRL.XZ(result, groupName, value);
            }

            return result;
        }

        public static System.Text.RegularExpressions.MatchEvaluator ZZ(string replacement)
        {
            return delegate (System.Text.RegularExpressions.Match match)
            {
                // match.Result expands substitutions such as $1 or ${name} against this match,
                // giving the same text Regex.Replace would give for a plain replacement string.
                return match.Result(replacement);
            };
        }

        public static string AZ(string input, string pattern, string replacement, System.Text.RegularExpressions.RegexOptions options)
        {
            return System.Text.RegularExpressions.Regex.Replace(input, pattern, RegexHelper.ZZ(replacement), options);
        }

        public static string AZ(string input, string pattern, string replacement)
        {
            return System.Text.RegularExpressions.Regex.Replace(input, pattern, RegexHelper.ZZ(replacement));
        }

        public static string AZ(string input, System.Text.RegularExpressions.Regex regex, string replacement)
        {
            return regex.Replace(input, RegexHelper.ZZ(replacement));
        }

        public static IEnumerable<string> FZ(System.Text.RegularExpressions.MatchCollection matches)
        {
            // The projection is deferred, so the collection is read only when the result is
            // enumerated.
            return (matches.Cast<System.Text.RegularExpressions.Match>().Select((System.Text.RegularExpressions.Match match) => (match.Value)));
        }

        public static IEnumerable<string> KZ(this System.Text.RegularExpressions.MatchCollection matches)
        {
            return FZ(matches);
        }
    }
}
