/*
 * Static helpers that convert HTML to plain text, encode text as HTML with numeric character
 * references, and build or edit markup using regular expressions and fixed fragments from IIL.ZZ.
 * ToPlainText ends in StripTags, EncodeMultiline ends in Encode, and FormatSpan builds on
 * ToHexColor, which uses ToHex.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Web;
using System.Text;

namespace A {
    public class HtmlText {
        public static string DefaultValue;
        private static readonly int[] EncodedChars = new int[] { 39, 34 };

        public enum TextMode {
            None,
            Plain,
            Html
        }

        /// <summary>
        /// Removes every match of the pattern first, then decodes HTML entities in what remains.
        /// </summary>
        public static string StripTags(string html) {
            return HttpUtility.HtmlDecode(Regex.Replace(html, IIL.ZZ(29037), ""));
        }
        /// <summary>
        /// These replacements run before StripTags. The first two are case-insensitive and become
        /// one and two newlines respectively.
        /// </summary>
        public static string ToPlainText(string html) {
            html = Regex.Replace(html, IIL.ZZ(29054), Environment.NewLine, RegexOptions.IgnoreCase);
            html = Regex.Replace(html, IIL.ZZ(29067), Environment.NewLine + Environment.NewLine, RegexOptions.IgnoreCase);
            html = Regex.Replace(html, IIL.ZZ(29078), IIL.ZZ(4733));
            return HtmlText.StripTags(html);
        }
        /// <summary>
        /// Returns an empty string for null. Otherwise it applies six replacements in order through
        /// HYL.EZ, and the last two map different inputs to the same output.
        /// </summary>
        public static string ReplaceSpecialChars(string text) {
            if (text == null) {
                return "";
            }
            HYL.EZ(ref text, IIL.ZZ(29097), IIL.ZZ(29106));
            HYL.EZ(ref text, IIL.ZZ(29121), IIL.ZZ(29130));
            HYL.EZ(ref text, IIL.ZZ(29145), IIL.ZZ(29154));
            HYL.EZ(ref text, IIL.ZZ(29169), IIL.ZZ(29178));
            HYL.EZ(ref text, IIL.ZZ(29193), IIL.ZZ(29202));
            HYL.EZ(ref text, IIL.ZZ(29217), IIL.ZZ(29202));
            return text;
        }
        /// <summary>
        /// Gives the uppercase hex of a byte and adds a fixed prefix to one-digit results. For
        /// example, 171 gives AB, while 10 gives the prefix followed by A.
        /// </summary>
        public static string ToHex(byte value) {
            string text = null;
            text = Convert.ToString(value, 16).ToUpper();
            if (text.Length == 1) {
                text = IIL.ZZ(472) + text;
            }
            return text;
        }
        /// <summary>
        /// Encoding runs first, so the newline replacement is not itself encoded.
        /// </summary>
        public static string EncodeMultiline(string text) {
            return HtmlText.Encode(text).Replace(Environment.NewLine, IIL.ZZ(16609));
        }
        public static string EncodeCharacters(string text) {
            // Only the first character of each match is used. Its numeric code is placed between a
            // fixed prefix and a fixed suffix.
            string result = Regex.Replace(text, IIL.ZZ(29226), delegate (Match match) {
                int num = match.Value.ToCharArray() [0];
                return IIL.ZZ(29758) + num.ToString() + IIL.ZZ(15602);
            });
            return result;
        }
        /// <summary>
        /// tagName is inserted into the pattern unescaped, so any regex syntax in it takes effect.
        /// Matches are removed from html in place.
        /// </summary>
        public static void RemoveElement(string tagName, ref string html) {
            string text = IIL.ZZ(29257);
            string pattern = HYL.GZ(IIL.ZZ(29268), new object [] {
                text,
                text,
                text,
                tagName,
                text
            });
            html = Regex.Replace(html, pattern, "", RegexOptions.IgnoreCase);
        }
        public static string ToHexColor(Color color) {
            return HtmlText.ToHex(color.R) + HtmlText.ToHex(color.G) + HtmlText.ToHex(color.B);
        }
        /// <summary>
        /// text must not be null, because its Length sizes the builder at 110%; for example, 100
        /// characters reserve 110. After HtmlEncode, each character above 127 or listed in
        /// EncodedChars is written through a numeric format template, and every other character is
        /// copied.
        /// </summary>
        public static string Encode(string text) {
            char [] array = HttpUtility.HtmlEncode(text).ToCharArray();
            StringBuilder stringBuilder = new StringBuilder(text.Length + (int)(text.Length * 0.1));
            char [] array2 = array;
            for (int i = 0; i < array2.Length; i++) {
                char c = array2 [i];
                int num = Convert.ToInt32(c);
                if (num > 127 || EncodedChars.Contains(num)) {
                    stringBuilder.AppendFormat(IIL.ZZ(29359), num);
                } else {
                    stringBuilder.Append(c);
                }
            }
            return stringBuilder.ToString();
        }
        public static string Decode(string text) {
            return HttpUtility.HtmlDecode(text);
        }
        public static string ReplaceElement(string html, string tagName, string replacement) {
            replacement = replacement.Replace(IIL.ZZ(709), IIL.ZZ(29372));
            // tagName goes into the pattern unescaped. The rewritten replacement is wrapped in
            // fixed fragments before it is used as the regex replacement.
            return Regex.Replace(html, IIL.ZZ(29377) + tagName + IIL.ZZ(29382), IIL.ZZ(29421) + replacement + IIL.ZZ(29432), RegexOptions.IgnoreCase);
        }
        /// <summary>
        /// Places body on its own line between fixed opening and closing fragments. WrapBlock does
        /// the same with its own fragments.
        /// </summary>
        public static string WrapDocument(string body) {
            return string.Concat(new string [] {
                IIL.ZZ(29437),
                Environment.NewLine,
                body,
                Environment.NewLine,
                IIL.ZZ(29500)
            });
        }
        public static string WrapBlock(string body) {
            return string.Concat(new string [] {
                IIL.ZZ(29519),
                Environment.NewLine,
                body,
                Environment.NewLine,
                IIL.ZZ(29534)
            });
        }
        /// <summary>
        /// The bold and color parts stay empty when not requested. The template receives them in
        /// the order bold, color, first, second, text.
        /// </summary>
        public static string FormatSpan(string text, string first, string second, bool bold, Color? color) {
            string str = "";
            if (bold) {
                str = IIL.ZZ(29551);
            }
            string str2 = "";
            if (color.HasValue) {
                str2 = IIL.ZZ(29602) + HtmlText.ToHexColor(color.Value) + IIL.ZZ(706);
            }
            return HYL.GZ(IIL.ZZ(29633), new object [] {
                str,
                str2,
                first,
                second,
                text
            });
        }
    }
}
