using System;

namespace Com.ValmeRix.Timing.Device.IO
{
    public class ConvertNumber
    {
        public ConvertNumber()
        { }

        /// <summary>
        /// Gives -1 for a character that is not a hex digit; HexStringToDecimal treats -1 as an
        /// error.
        /// </summary>
        private static int hex_char_to_int(char n)
        {
            int ch = 0;
            if (!int.TryParse(n.ToString(), System.Globalization.NumberStyles.HexNumber, null, out ch))
                ch = -1;

            return ch;
        }

        /// <summary>
        /// if s contains 'h', return everything before the last 'h'.  Otherwise return null
        /// </summary>
        private static string Separate_Hex_String_From_Suffix(string s)
        {
            // The last 'h' is used, so "12hh" yields "12h", which then fails as an invalid
            // character.
            int index = s.LastIndexOf('h');

            if (index > -1)
            {
                return s.Substring(0, index);
            }
            return null;
        }

        /// <summary>
        /// Convert Hex string to Decimal string:
        /// s must have suffix 'h' or 'H', otherwise an ArgumentOutOfRangeException is thrown.
        /// </summary>
        public static int HexStringToDecimal(String s)
        {
            // Lowercasing first lets an 'H' suffix match too. Text after the suffix is dropped, so
            // "1Fhzz" parses as 1F.
            var regular_s = Separate_Hex_String_From_Suffix(s.ToLower());

            if (regular_s == null)
            {
                throw new ArgumentOutOfRangeException("s", "does not have recognized suffix for hexidecimal data");
            }


            int length, i, temp;
            int result = 0;

            // Only the text before the suffix is trimmed. An empty digit string such as "h"
            // returns 0.
            char[] ch = regular_s.Trim().ToCharArray();
            length = ch.Length;

            for (i = 0; i < length; i++)
            {
                temp = hex_char_to_int(ch[i]);
                if (temp == -1)
                {
                    throw new ArgumentOutOfRangeException("s", "has invalid character");
                }
                // Positional sum, e.g. "1F" gives 1*16 + 15 = 31. More than 8 digits overflows int
                // without raising an error.
                result += temp * (int)Math.Pow(16, length - 1 - i);
            }
            return result;
        }

        /// <summary>
        /// converts a 16-bit integer into a corresponding hex string
        /// </summary>
        public static string DecimalToHexString(short number, bool prefix, bool suffix)
        {
            // The prefix wins when both flags are set. A negative short prints as two's
            // complement, e.g. -1 gives "FFFF".
            if (prefix) { return "0x" + number.ToString("X4"); }
            if (suffix) { return number.ToString("X4") + "h"; }
            return number.ToString("X4");
        }
    }
}
