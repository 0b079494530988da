using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Linq;
using System.Web;
using A;

namespace A {
    /// <summary>
    /// Makes whatever needs making that has anything to do with strings.
    /// </summary>
    public class NJ {

        /// <summary>
        /// Helps in making HTML tags for fonts, typically.
        /// </summary>
        public enum ZJ
        {
            E, 
            H,
            K 
        } // enum
        public static string E;

        #region Methods

        /// <summary>
        /// Remove all HTML tags from the string, and decode the entities as well.
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        public static string K(string Text) {
            // Remove HTML tags.
            return HttpUtility.HtmlDecode(Regex.Replace(Text, LN.H(29164), ""));
        } // func
        /// <summary>
        /// Removes all the HTML from an entire Web page.
        /// </summary>
        /// <param name="Text">The HTML to work with.</param>
        /// <returns>The clean text, ready for import into Word.</returns>
        public static string Q(string Text) {
            // Replace line.
            Text = Regex.Replace(Text, LN.H(29181), Environment.NewLine, RegexOptions.IgnoreCase);
            // This runs after the first replacement, so the two tag forms give one and two line
            // breaks in that order.
            Text = Regex.Replace(Text, LN.H(29194), Environment.NewLine + Environment.NewLine, RegexOptions.IgnoreCase);

            // Replace additional <br> tags
            Text = Regex.Replace(Text, LN.H(29205), LN.H(4733));

            // Tags are stripped and entities decoded only after the breaks are inserted, so the
            // break tags are turned into newlines before they can be removed.
            return K(Text);
        } // func

        /// <summary>
        /// Fix up HTML so that ampersands and other items are included correctly.
        /// </summary>
        /// <param name="Text">The val to fix.</param>
        /// <returns></returns>
        public static string U(string Text) {
            // Don't crash when nulls are sent...
            if(Text == null) { 
                // A null input gives an empty string, never a null.
                return ""; 
            } // if

            // Ampersand - First thing to allow correct processing of next items
            TextFunctions.RegexReplace(ref Text, LN.H(29224), LN.H(29233));
            // Ampersand - check for ampersand characters that are not for html escape char
            TextFunctions.RegexReplace(ref Text, LN.H(29248), LN.H(29257));
            // less than
            TextFunctions.RegexReplace(ref Text, LN.H(29272), LN.H(29281));
            // greater than
            TextFunctions.RegexReplace(ref Text, LN.H(29296), LN.H(29305));
            // Turn LBX into one and only one linebreak, RBX into one and only one space.
            TextFunctions.RegexReplace(ref Text, LN.H(29320), LN.H(29329));
            // Both patterns share one replacement, so either form ends up as the same text.
            TextFunctions.RegexReplace(ref Text, LN.H(29344), LN.H(29329));

            return Text;
        } // func

        /// <summary>
        /// Change a byte value into a 2-char hex string.
        /// </summary>
        /// <param name="Value">The byte to convert.</param>
        /// <returns></returns>
        public static string L(byte Value) {
            // Holds return value
            string hex = null;
            // Convert the number expressed in base-10 to
            // its equivalent hexadecimal value.
            hex = (Convert.ToString(Value, 16)).ToUpper();
            // Append a zero to single-digit numbers. This
            // simplifies working with the color object.
            if(hex.Length == 1) {
                // Single-digit hex values are padded to two characters, so byte 10 becomes "0A",
                // and three bytes always make six characters.
                hex = LN.H(472) + hex;
            } // if
            return hex;
        } // func

        /// <summary>
        /// Encode a string for HTML and replace its line breaks.
        /// </summary>
        /// <param name="Text">The text to process.</param>
        /// <returns></returns>
        public static string T(string Text) {
            // The text is encoded before the newlines are replaced, so markup inserted for the
            // line breaks is not escaped again.
            return F(Text).Replace(Environment.NewLine, LN.H(16736));
        } // func

        /// <summary>
        /// Replace each matched char with its numeric char code.
        /// </summary>
        /// <param name="Input"></param>
        /// <returns></returns>
        public static string J(string Input) {
            string Text = Input;
            return Regex.Replace(Text, LN.H(29353), delegate(Match Value) {
                string Str = LN.H(29885);
                // Only the first char of each match is turned into its code.
                int Char = Value.Value.ToCharArray()[0];
                return Str + Char.ToString() + LN.H(15729);
            });
        } // func

        /// <summary>
        /// Convert a color into a 6-char hex code.  For example, F0F0F0.
        /// </summary>
        /// <param name="c">The color.</param>
        /// <returns></returns>
        public static string O(Color c) {
            // Starts as null, but appending a string to it gives a string, so the result always
            // has six characters: R, G and B in order.
            string value = null;
            value += L(c.R);
            value += L(c.G);
            value += L(c.B);
            return value;
        }

        /// <summary>
        /// Replace HTML of type "SomeText'QuotedPart'SomeText with blank.
        /// </summary>
        /// <param name="OmitPart"></param>
        /// <param name="Input"></param>
        public static void V(string OmitPart, ref string Input) {
            string part = LN.H(29384);
            // The same part is placed in four of the format slots, around OmitPart.
            string pattern = TextFunctions.Format(LN.H(29395), part, part, part, OmitPart, part);
            Input = Regex.Replace(Input, pattern, "", RegexOptions.IgnoreCase);
        } // func

        /// <summary>
        /// These are the codes for the apostrophe (39) and the double quote (34), which are written
        /// as numeric codes.
        /// </summary>
        private readonly static int[] Quote_Codes = { 39, 34 };
        /// <summary>
        /// Convert a string to make it all safe for HTML, JS, etc. Convert '"' to &quote;, etc.
        /// Note!  A certain string, which can work in JS, will be flagged as non-standard.
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        public static string F(string Text) {
            if(Text == null) { 
                Text = ""; 
            }           
            // HtmlEncode runs first, and the loop below then also writes any char above 127 and
            // both quote chars as numeric codes, so the output contains only ASCII.
            char[] chars = HttpUtility.HtmlEncode(Text).ToCharArray();

            // Flag our own char outputs so that later decodes don't convert these...
            System.Text.StringBuilder sb = new System.Text.StringBuilder(Text.Length + (int)(Text.Length * .1));

            foreach (char c in chars) {
                // Convert char to its decimal code number: '&#229;' is 'å'.
                int code = Convert.ToInt32(c);
                // Linq Contains does a linear search over the two quote codes for each char.
                if (code > 127 || Quote_Codes.Contains(code))
                    sb.AppendFormat(LN.H(29486), code);
                else
                    sb.Append(c);
            }
            return sb.ToString();
        } // func

        /// <summary>
        /// Convert a whole array of chars given as string, back to they're real char representations.
        /// </summary>
        /// <param name="Code"></param>
        /// <returns></returns>
        public static string I(string Code) {
            // A null input is decoded as an empty string.
            return HttpUtility.HtmlDecode(Code ?? "");
        } // func

        /// <summary>
        /// Replace the values of the given tag with new values.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="tagName"></param>
        /// <param name="replacement"></param>
        /// <returns></returns>
        public static string P(string input, string tagName, string replacement) {
            // Replace single quotes
            replacement = replacement.Replace(LN.H(709), LN.H(29499));

            // tagName is put into the pattern without escaping, so any regex chars it contains act
            // as pattern syntax.
            return Regex.Replace(input, LN.H(29504) + tagName + LN.H(29509),
                                      LN.H(29548) + replacement + LN.H(29559),
                                    RegexOptions.IgnoreCase);
        } // func

        /// <summary>
        /// Wrap the text between the opening and closing markup.
        /// </summary>
        /// <param name="Text">The text to wrap.</param>
        /// <returns>HTML.</returns>
        public static string W(string Text) {
            // The fix to add linebreaks into requested text...
            return LN.H(29564) + Environment.NewLine + Text + Environment.NewLine + LN.H(29627);
        } // func

        public static string SX(string Text) {
            // The fix to add linebreaks into requested text...
            return LN.H(29646) + Environment.NewLine + Text + Environment.NewLine + LN.H(29661);
        } // func

        /// <summary>
        /// Make up some HTML log text.
        /// </summary>
        /// <param name="Msg">The msg to show.</param>
        /// <param name="Stamp">Any timestamp.</param>
        /// <param name="Label">Any further text for the line.</param>
        /// <param name="Quote">If already a quoted item, add CR/LFs.</param>
        /// <param name="FontColor">Any font color to use, not including Stamp.</param>
        /// <returns></returns>
        public static string XX(string Msg, string Stamp, string Label, bool Quote, Color? FontColor) {
            string quote = "";
            if (Quote) {
                // A quoted item only adds the extra markup; it has no effect on the font.
                quote = LN.H(29678);
            } // if

            string font = "";
            // The colour is applied only when one is given; Stamp is passed on as a separate
            // argument and is not wrapped in the font markup.
            if (FontColor.HasValue) { font = LN.H(29729) + O(FontColor.Value) + LN.H(706); } // if

            return TextFunctions.Format(LN.H(29760), quote, font, Stamp, Label, Msg);
        } // func

        #endregion
    } // class
}
