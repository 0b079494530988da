/*
 * Checks and converts the text of clock files. ClockFileReader.VerifyChecksum splits a file into
 * its body and its last line. It hashes the body with SHA-1 through a temporary copy and compares
 * the upper-case hex digest with the last line's text from a fixed offset onward. ConvertNumber
 * turns strings with a trailing h into integers, and 16-bit integers into hex strings.
 * CommunicationException carries a message plus an integer status code.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Linq;


namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface
{
        public class ClockFileReader
        {
            /// <summary>
            /// Comment marker whose length sets where VerifyChecksum starts reading the digest in
            /// the last line; being static, one value serves every caller.
            /// </summary>
            protected static string COM = @"#";
            public ClockFileReader()
            {
            }

            #region Verify/Set Checksum

            #region Checksum

            /// <summary>
            /// Hashes the whole file with SHA-1 and renders each of the 20 digest bytes as two
            /// upper-case hex digits, giving a 40-character string.
            /// </summary>
            private static string GetChecksum(string fileName)
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Open))
                using (SHA1Managed sha1 = new SHA1Managed())
                {
                    byte[] hash = sha1.ComputeHash(fs);
                    StringBuilder formatted = new StringBuilder(2 * hash.Length);
                    foreach (byte b in hash)
                    {
                        formatted.AppendFormat("{0:X2}", b);
                    }
                    fs.Close();
                    return formatted.ToString();
                }
            }
            /// <summary>
            /// Verify the checksum in the file
            /// </summary>
            /// <param name="filename"></param>
            /// <returns></returns>
            public static bool VerifyChecksum(string filename)
			{
				string tempFile = string.Empty;
				// The body goes into a temporary file so GetChecksum can hash it as a file stream.
				tempFile = Path.GetTempFileName();
				FileInfo fi = new FileInfo(tempFile);
				fi.Attributes = FileAttributes.Temporary;

				var query = File.ReadAllLines(filename).ToList();
				// Rewrites every line except the last. File.WriteAllLines ends each line with
				// Environment.NewLine, so the hash covers the lines as rewritten, not the original
				// bytes or line endings. An empty file makes GetRange throw here.
				File.WriteAllLines (tempFile, query.GetRange (0, query.Count - 1).ToArray ());
				string fileChecksum = GetChecksum (tempFile);

				string lastLine = query [query.Count - 1];

				if (File.Exists(tempFile)) { File.Delete (tempFile); }

				// With COM "#" the offset is 12, so a last line of 12 characters or fewer has no
				// digest text and returns false.
				if (lastLine.Length <= 12 + (COM.Length-1)) {
					return false;
				}

				// Case-sensitive comparison of everything from index 12 + (COM.Length - 1) onward
				// against the upper-case digest of the body.
				return lastLine.Substring (12 + (COM.Length - 1)) == fileChecksum;
			}
            #endregion

            #endregion
        }

    public class ConvertNumber
        {
            public ConvertNumber()
            {
            }

            #region Helper
            /// <summary>
            /// Maps one hex digit to 0–15 regardless of case: int.Parse handles 0–9, a failed parse
            /// falls to the switch for a–f, and any other character gives -1.
            /// </summary>
            private static int HexDigitValue(char digit)
            {
                digit = char.ToLower(digit);
                try
                {
                    return int.Parse(digit.ToString());
                }
                catch (Exception)
                {
                    switch (digit)
                    {
                        case 'a': return 10;
                        case 'b': return 11;
                        case 'c': return 12;
                        case 'd': return 13;
                        case 'e': return 14;
                        case 'f': return 15;
                        default: return -1;
                    }
                }
            }
            #endregion

            /// <summary>
            /// Returns the text before the last 'h', dropping that 'h' and anything after it, e.g.
            /// "99h" gives "99"; returns null when there is no 'h'.
            /// </summary>
            private static string RemoveLastQualifier(string value)
            {
                Int32 AccessIndex = value.LastIndexOf("h");
                if (AccessIndex > -1)
                {
                    return value.Substring(0, AccessIndex);
                }
                return null;
            }
            /// <summary>
            /// Converts a AsciiHex string (99h) to decimal (153)
            /// </summary>
            /// <param name="s">A AsciiHex string (99h)</param>
            /// <returns>Decimal</returns>
            public static Int32 HexStringToDecimal(String s)
        {
                // Lowering first lets an upper-case 'H' suffix be found by RemoveLastQualifier.
                s = s.ToLower();
                String d = RemoveLastQualifier(s);

                if (d == null)
                    throw new ArgumentOutOfRangeException("s", "Could not convert string to decimal");

                int first, last, next, count = 0;
            char[] array = d.Trim().ToCharArray();
                // first walks the digits left to right while last holds the power of 16 for that
                // digit: for "99h", 9·16 + 9·1 = 153. Whitespace around the digits is trimmed, and
                // an empty digit string such as "h" returns 0.
                for (last = array.Length - 1, first = 0; first < array.Length; last--, first++)
                {
                    next = HexDigitValue(array[first]);
                    // Any non-hex character among the digits throws, with the same message as a
                    // missing 'h'.
                    if (next == -1)
                    {
                        throw new ArgumentOutOfRangeException("s", "Could not convert string to decimal");
                    }
                    count += next * (int)Math.Pow(16, last);
                }

                return count;

            }
            /// <summary>
            /// Converts a Decimal to a hexadecimal string
            /// </summary>
            /// <param name="number"></param>
            /// <param name="prefix">Allows the use of preceding the resultant 
            /// string with 0x for true hex hexadecimal world</param>
            /// <param name="suffix">Allows the use of following the resultant 
            /// string with h</param>
            /// <returns>AsciiHex string (ie. 0x99)</returns>
            public static String DecimalToHexString(Int16 number, Boolean prefix, Boolean suffix)
            {
                // The prefix wins when both flags are set. Digits are upper case, and a negative
                // value gives its 16-bit two's-complement form, e.g. -1 gives FFFF; 153 gives
                // "0x99", "99h" or "99".
                if (prefix)
                    return "0x" + number.ToString("X");

                if (suffix)
                    return number.ToString("X") + "h";

                return number.ToString("X");
            }
        }
    #region LegacyExceptions
    /// <summary>
    /// Signals a communication failure with an optional status code; constructors that take no
    /// status leave Status at 0.
    /// </summary>
    public class CommunicationException : LoggableException
    {
            private int _status;
            public CommunicationException()
            {
                _status = 0;
            }
            public CommunicationException(int status)
            {
                _status = status;
            }

            public CommunicationException(string message)
            : base(message)
            {
            }

            public CommunicationException(int status, string message)
            : base(message)
            {
                _status = status;
            }

            public int Status
            {
                get
                {
                    return _status;
                }
            }
    }
    #endregion
}
