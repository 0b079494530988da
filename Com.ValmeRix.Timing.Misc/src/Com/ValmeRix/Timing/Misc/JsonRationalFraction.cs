using System;
using System.Text.RegularExpressions;
using System.Numerics;
using System.Globalization;

using Newtonsoft.Json;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Misc
{
    public class JsonRationalFraction : JsonConverter
    {
        /// <summary>
        /// Both numbers must be decimal digits, optionally prefixed with "0d", or hexadecimal digits
        /// prefixed with "0x" as WriteJson writes them, separated by exactly " / " with single spaces;
        /// anything else fails to match.
        /// </summary>
        static readonly Regex opItemRegEx = new Regex(@"^(?:0x([0-9a-f]+)|(?:0d)?(\d+)) / (?:0x([0-9a-f]+)|(?:0d)?(\d+))$", RegexOptions.IgnoreCase);
        public override bool CanConvert(Type objectType) { return objectType == typeof(RationalFraction); }
        public override bool CanRead => base.CanRead;

        /// <summary>
        /// Parses a fraction written as "numerator / denominator".
        /// Example: ReadFromJson("16 / 19")
        /// </summary>
        /// <param name="input"></param>
        /// <returns>The fraction, or null when the text does not match.</returns>
        public static RationalFraction ReadFromJson(string input)
        {
            if (input == null)
                return null;
            var match = opItemRegEx.Match(input);
            if (match.Success)
            {
                // Groups 1 and 3 hold hexadecimal digits, 2 and 4 decimal digits without the optional
                // "0d" prefix; BigInteger keeps values of any length.
                var N = match.Groups[1].Success ? BigInteger.Parse(match.Groups[1].Value, NumberStyles.HexNumber) : BigInteger.Parse(match.Groups[2].Value);
                var D = match.Groups[3].Success ? BigInteger.Parse(match.Groups[3].Value, NumberStyles.HexNumber) : BigInteger.Parse(match.Groups[4].Value);
                var fraction = new RationalFraction(N, D);
                return fraction;
            }
            return null;
        }



        public override object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            var tmp = reader.Value?.ToString();

            // Text that is not a fraction is handed back unchanged as a string, so callers may
            // receive either type.
            object result = ReadFromJson(tmp);
            if (result == null) result = tmp;

            return result;
        }

        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            var rf = value as RationalFraction;
            // Writes hexadecimal, e.g. 16/19 becomes "0x00000010 / 0x00000013", a form ReadFromJson matches.
            writer.WriteValue(string.Format("0x{0:X8} / 0x{1:X8}", rf.N, rf.D));
        }
    }
}
