namespace Com.ValmeRix.Timing.WPF.Misc
{
    using System;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// The limits a hex editor checks its input against: the number of bytes, and the value range
    /// (Minimum and Maximum both 0 means no value check).
    /// </summary>
    public interface IRange
    {
        int Min_Num_Bytes { get; }
        int Max_Num_Bytes { get; }
        ulong Minimum { get; }
        ulong Maximum { get; }
    }

    /// <summary>
    /// Checks typed hex text against an editor's limits and gives the bytes it stands for.
    /// </summary>
    public class Range_Checker
    {
        public class Result
        {
            public bool IsValid;
            public string Message;
            public byte[] New_Bytes;
        }

        readonly IRange Range;

        public Range_Checker(IRange range)
        {
            Range = range;
        }

        /// <summary>
        /// Reads the text as hex digits in order (a leading 0x, spaces, dashes, commas and underscores
        /// are ignored; an odd count gets a leading 0), the first byte being the most significant.
        /// </summary>
        public Result Bytes_Updated(string text)
        {
            string digits = (text ?? "").Trim();
            if (digits.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) digits = digits.Substring(2);
            digits = new string(digits.Where(c => !char.IsWhiteSpace(c) && c != '-' && c != ',' && c != '_').ToArray());
            if (digits.Any(c => !Uri.IsHexDigit(c)))
                return new Result { IsValid = false, Message = "Only hexadecimal digits (0-9, A-F) are allowed." };
            if (digits.Length % 2 == 1) digits = "0" + digits;

            byte[] bytes = new byte[digits.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = byte.Parse(digits.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);

            if (bytes.Length < Range.Min_Num_Bytes)
                return new Result { IsValid = false, Message = "Enter at least " + Range.Min_Num_Bytes + " byte(s)." };
            if (Range.Max_Num_Bytes > 0 && bytes.Length > Range.Max_Num_Bytes)
                return new Result { IsValid = false, Message = "Enter at most " + Range.Max_Num_Bytes + " byte(s)." };

            if ((Range.Minimum != 0 || Range.Maximum != 0) && bytes.Length > 0)
            {
                if (bytes.Length > 8 && bytes.Take(bytes.Length - 8).Any(b => b != 0))
                    return new Result { IsValid = false, Message = "The value is above the maximum of 0x" + Range.Maximum.ToString("X") + "." };
                ulong value = bytes.Skip(Math.Max(0, bytes.Length - 8)).Aggregate(0UL, (v, b) => (v << 8) | b);
                if (value < Range.Minimum || value > Range.Maximum)
                    return new Result { IsValid = false, Message = "The value must be from 0x" + Range.Minimum.ToString("X") + " to 0x" + Range.Maximum.ToString("X") + "." };
            }

            return new Result { IsValid = true, Message = null, New_Bytes = bytes };
        }
    }
}
