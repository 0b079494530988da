/*
 * Builds a clock file as text in a StringBuilder and only pushes it to a stream when Close is
 * called. Callers write a header, then sections marked with $BEGIN_ and $END_ lines holding
 * comment key lines, frequencies and register lines, in the order wanted in the file. A checksum
 * line can be added to the buffer with AppendChecksum before Close, or to a finished file on disk
 * with WriteChecksum after Close. VerifyChecksum hands the file to ClockFileReader. Comment lines
 * start with the instance's COM prefix, which SetCommentFlag replaces.
 */
using System.IO;
using System.Text;
using System.Linq;
using System.Security.Cryptography;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface
{
        public abstract class ClockFileWriter
        {
			/// <summary>
			/// Destination for Close; it stays null when the writer is built from a StringBuilder
			/// or with no arguments, and then the text is only reachable through ToString or
			/// GetBytes.
			/// </summary>
			protected StreamWriter _sw;
			protected StringBuilder _sb;
			public string COM = @"#";
			protected ClockFileWriter()
			{
				_sb = new StringBuilder ();
			}
			protected ClockFileWriter(string fileName)
			{
				_sb = new StringBuilder ();
				_sw = new StreamWriter (fileName);

			}

			protected ClockFileWriter(StreamWriter sw)
			{
				_sb = new StringBuilder ();
				_sw = sw;
			}

			protected ClockFileWriter(MemoryStream ms)
			{
				_sb = new StringBuilder ();
				_sw = new StreamWriter (ms);
			}

			/// <summary>
			/// Writes go straight into the caller's builder, so the caller sees the text as it
			/// grows.
			/// </summary>
			protected ClockFileWriter(StringBuilder sb)
			{
				_sb = sb;
			}

			/// <summary>
			/// Changes the prefix only for later lines; lines already buffered keep the old one.
			/// WriteHeader reads COM[0], so an empty prefix makes it throw.
			/// </summary>
			public void SetCommentFlag(string comments)
			{
				COM = comments;
			}

            /// <summary>
            /// The Begin and End methods below write these markers as literals and never read these
            /// public fields, so changing a field does not change the output.
            /// </summary>
            public static string BEGIN_HEADER = "$BEGIN_HEADER";
            public static string BEGIN_PROFILE = "$BEGIN_PROFILE";
            public static string BEGIN_INPUT = "$BEGIN_INPUT";
            public static string BEGIN_PLL = "$BEGIN_PLL";
            public static string BEGIN_OUTPUT = "$BEGIN_OUTPUT";
            public static string BEGIN_REG_MAP = "$BEGIN_REG_MAP";
            public static string BEGIN_CONTROL = "$BEGIN_CONTROL_FIELD";

            public static string END_HEADER = "$END_HEADER";
            public static string END_PROFILE = "$END_PROFILE";
            public static string END_INPUT = "$END_INPUT";
            public static string END_PLL = "$END_PLL";
            public static string END_OUTPUT = "$END_OUTPUT";
            public static string END_REG_MAP = "$END_REG_MAP";
            public static string END_CONTROL = "$END_CONTROL_FIELD";

            public static string FILE_VERSION_NUMBER = "3.0.0";

			/// <summary>
			/// </summary>
			/// <param name="softwarePkgName">app name</param>
			/// <param name="releaseNumber">app version</param>
			/// <param name="releaseDate">app release date</param>
			/// <param name="chipType">chip name</param>
			/// <param name="fornvm"></param>
			public void WriteHeader (string softwarePkgName,
                                     string releaseNumber,
                                     string releaseDate,
                                     string chipType,
                                     bool fornvm)
			{
                string dateFormatShort = "yyyy-MM-dd";
                string dateFormatLong = "yyyy-MM-dd HH:mm:ss";

				// With a prefix starting with '#' the header is framed by blank lines; any other
				// prefix is written alone as the framing line.
				if (COM [0] != '#') {
					_sb.Append (COM + "\r\n");
				} else {
					_sb.Append ("\r\n");
				}

				// Both stamps use the invariant culture, so their digits and separators do not
				// depend on the machine's locale.
				_sb.AppendLine (COM + " DateCreated=" + System.DateTime.Now.ToString (dateFormatShort, System.Globalization.CultureInfo.InvariantCulture) + " DateCreatedLong=" + System.DateTime.Now.ToString (dateFormatLong, System.Globalization.CultureInfo.InvariantCulture));

				if (fornvm) {
					_sb.AppendLine (COM + " ## This is a NVM image");
				} else {
					_sb.AppendLine (COM + " ## This is not a NVM image");
				}

				_sb.AppendLine (COM + " Application=" + softwarePkgName);
				_sb.AppendLine (COM + " Version=" + releaseNumber);
				_sb.AppendLine (COM + " ReleasedDate=" + releaseDate);

				// A 7-character chip name loses its last character, a longer one keeps its first
				// 7, and a shorter one is used whole: "ABCDEFG" gives "ABCDEF" and "ABCDEFGHI"
				// gives "ABCDEFG".
				if (chipType.Length == 7) {
					_sb.AppendLine (COM + " FamilyName=" + chipType.Substring (0, chipType.Length - 1));
				} else if (chipType.Length > 7) {
					_sb.AppendLine (COM + " FamilyName=" + chipType.Substring (0, 7));
				} else {
					_sb.AppendLine (COM + " FamilyName=" + chipType);
				}

				_sb.AppendLine (COM + " ClockChip=" + chipType);

				if (COM [0] != '#') {
					_sb.Append (COM + "\r\n");
				} else {
					_sb.Append ("\r\n");
				}

			}

			public void WriteFrequencyMHz (double frequencyHz)
			{
				WriteFrequencyMHz ("Frequency", frequencyHz);
			}

			public void WriteFrequencyMHz(string name, double frequencyHz)
			{
				// No space goes between COM and name, so the default gives lines like
				// "#Frequency=". The value is Hz divided by 1e6 with four decimals, e.g. 25000000
				// Hz gives 25.0000.
				_sb.AppendLine (COM + name + "=" + string.Format ("{0:0.0000NN}", frequencyHz / 1e+006));
			}

			public void WriteComment(string comment)
			{
				_sb.AppendLine (COM + comment);
			}

			public void WriteLine(string line)
			{
				_sb.AppendLine (line);
			}

			public void WriteRegister (byte addr, byte data)
			{
				// The address is written in decimal, space-padded to three characters, and the
				// data in upper-case hex padded to two digits, each followed by 'h': address 6
				// with data 0x1F gives "  6h1Fh".
				_sb.AppendLine (addr.ToString ().PadLeft (3, ' ') + "h" + data.ToString ("X").PadLeft (2, '0') + "h");
			}

			public void WriteBeginRegMap ()
			{
				// Marker lines end in a literal "\r\n" while AppendLine uses Environment.NewLine,
				// so the two kinds of line endings agree only where that value is "\r\n".
				_sb.Append (@"$BEGIN_REG_MAP" + "\r\n");
			}

			public void WriteEndRegMap ()
			{
				_sb.Append (@"$END_REG_MAP" + "\r\n");
			}

			public void WriteBeginControlField ()
			{
				_sb.Append (@"$BEGIN_CONTROL_FIELD" + "\r\n");
			}

			public void WriteEndControlField()
			{
				_sb.Append (@"$END_CONTROL_FIELD" + "\r\n");
			}

			public void WriteBeginProfile (string name)
			{
				_sb.Append (@"$BEGIN_PROFILE" + "\r\n");
				// Each Begin method writes its marker and then its key lines; nothing tracks open
				// sections, so the caller must make the matching End call.
				_sb.AppendLine (COM + " ProfileName=" + name);
			}

			public void WriteEndProfile ()
			{
				_sb.Append (@"$END_PROFILE" + "\r\n");
			}

			public void WriteBeginPLL (string name, double frequencyHz)
			{
				_sb.Append (@"$BEGIN_PLL" + "\r\n");
				// The PLL section stores its name under the ProfileName key and its frequency
				// under the default Frequency key.
				_sb.AppendLine (COM + " ProfileName=" + name);
				WriteFrequencyMHz (frequencyHz);
			}

			public void WriteEndPLL ()
			{
				_sb.Append (@"$END_PLL" + "\r\n");
			}

			public void WriteBeginInput (string name, string channel, double frequencyHz)
			{
				_sb.Append (@"$BEGIN_INPUT" + "\r\n");
				_sb.AppendLine (COM + " ProfileName=" + name);
				_sb.AppendLine (COM + " Channel=" + channel);
				WriteFrequencyMHz (frequencyHz);
			}

			public void WriteEndInput ()
			{
				_sb.Append (@"$END_INPUT" + "\r\n");
			}

			public void WriteBeginOutput (string name, string channel, double frequencyHz)
			{
				_sb.Append (@"$BEGIN_OUTPUT" + "\r\n");
				_sb.AppendLine (COM + " ProfileName=" + name);
				_sb.AppendLine (COM + " Channel=" + channel);
				WriteFrequencyMHz (frequencyHz);
			}

			public void WriteEndOutput ()
			{
				_sb.Append (@"$END_OUTPUT" + "\r\n");
			}

			public byte[] GetBytes ()
			{
				// ASCII encoding turns any non-ASCII character into '?', so AppendChecksum hashes
				// those bytes rather than the original characters.
				ASCIIEncoding encoding = new ASCIIEncoding ();
				return encoding.GetBytes(_sb.ToString());
			}

			/// <summary>
			/// Writes the whole buffer in one go and flushes; the finally block closes the writer,
			/// and its underlying stream, even if the write throws. Without a writer this does
			/// nothing.
			/// </summary>
			public void Close()
			{
				if (_sw != null)
				{
					try
					{
						_sw.Write(_sb.ToString());
						_sw.Flush();
					}
					finally
					{
						_sw.Close();
					}
				}
			}

        #region Verify/Set Checksum

        /// <summary>
        /// Uses the same SHA-1 and 40-character upper-case hex format as ClockFileReader's digest,
        /// computed over the file's bytes on disk.
        /// </summary>
        private string GetChecksumBuffered(string fileName)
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
			/// append the current checksum to its sb(string builder)
			/// </summary>
			public void AppendChecksum()
			{
                // Hashes everything buffered so far, so it has to be the last thing written; the
                // checksum line gets no line ending of its own.
                using (SHA1Managed fileHash = new SHA1Managed())
                {
					byte[] hash = fileHash.ComputeHash(GetBytes());
					_sb.Append(COM + " Checksum=");
					foreach (byte b in hash)
					{
						_sb.AppendFormat("{0:X2}", b);
					}
                }
			}
			/// <summary>
			/// append the current checksum to the end of the file
			/// </summary>
			/// <param name="filename"></param>
			public void WriteChecksum(string filename)
			{
				// Hashes the file as it stands, so the file must already hold the full text, e.g.
				// after Close on a writer for that file; the checksum line is then added with a
				// trailing newline.
				string checksumStr = this.GetChecksumBuffered(filename);
				using (StreamWriter fw = File.AppendText(filename))
				{
					fw.WriteLine(COM + " Checksum=" + checksumStr);
					fw.Flush();
					fw.Close();
				}
			}


			/// <summary>
			/// Verify the checksum in the file
			/// </summary>
			/// <param name="filename"></param>
			/// <returns></returns>
			public bool VerifyChecksum(string filename)
			{
				// The check uses ClockFileReader's own '#' prefix length, not this instance's COM.
				return ClockFileReader.VerifyChecksum(filename);
			}

        #endregion

            public override string ToString()
			{
				// Returns the buffered text, which is how the output of a writer built from a
				// StringBuilder or with no arguments is read.
				return _sb.ToString ();;
			}
        }
}
