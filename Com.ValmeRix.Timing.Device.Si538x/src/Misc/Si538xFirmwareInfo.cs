/*
 * Identifies Si538x firmware by type, version and build, and upgrades exported register-map text
 * files. Si538xFirmwareSpecification gets its fields from explicit values, from another
 * specification, or by decoding four information bytes whose layout depends on the processor,
 * optionally read from a firmware image at a fixed address for that processor. Its equality and
 * hashing both go through its ToString text. Si538xFirmwareRelease adds a processor and device
 * revisions, and a specification is matched against a design's releases on version, type and build
 * alone. Si538xRegisterExportUpgrader detects one of two export formats, rejects files already
 * upgraded or parts that need no change, and splices extra lines around fixed markers in the text.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
	using Firmware = global::A.FirmwareImage;
	
	/// <summary>
	/// A firmware specification tied to a processor and the device revisions it targets;
	/// Is_Supported compares none of these extra fields.
	/// </summary>
	[Serializable]
	public class Si538xFirmwareRelease: Si538xFirmwareSpecification
	{
		public Si538xDeviceRevision[] Device_Revisions;
		public ProcessorID Processor;

		public Si538xFirmwareRelease()
		{
		}

		/// <summary>
		/// When no device revisions are passed, params hands in an empty array, so Device_Revisions
		/// is empty rather than null.
		/// </summary>
		public Si538xFirmwareRelease(ProcessorID processor, Si538xFirmwareType type, byte major, byte minor, ushort build, params Si538xDeviceRevision[] device_revisions)
			: base(type, major, minor, build)
		{
			Processor = processor;
			Device_Revisions = device_revisions;
		}
		
	}

	[Serializable]
	public class Si538xFirmwareSpecification
	{
		
		public Si538xFirmwareType Type;
		public byte Major_Version;
		public byte Minor_Version;
		public ushort Build;

		public Si538xFirmwareSpecification()
		{			
		}

		public Si538xFirmwareSpecification(Si538xFirmwareType type, byte major, byte minor, ushort build)
		{
			Type = type;
			Major_Version = major;
			Minor_Version = minor;
			Build = build;
		}

		public Si538xFirmwareSpecification(Si538xFirmwareSpecification selection)
		{
			Type = selection.Type;
			Major_Version = selection.Major_Version;
			Minor_Version = selection.Minor_Version;
			Build = selection.Build;
		}

		/// <summary>
		/// F380 and C8051F70x_USB share one information address, and any other processor throws
		/// before the image is read. Any exception from Get_Bytes is replaced by a generic one
		/// naming the address, so the original cause is lost.
		/// </summary>
		public Si538xFirmwareSpecification(ProcessorID processor, Firmware firmware)
		{
			UInt32 start_address = 0;

			switch (processor)
			{
				case ProcessorID.F380:
				case ProcessorID.C8051F70x_USB:
					start_address = 0xDB00;
					break;
				case ProcessorID.C8051F52xRX_UART:
					start_address = 0x3F710;
					break;
				default:
					throw new NotSupportedException(string.Format("Unknown processor ID {0}", processor));
			}

			byte[] fw_info;
			try
			{
				fw_info = firmware.Get_Bytes(start_address, expected_length: 4);
			}
			catch
			{
				throw new Exception("The firmware file does not contain data at the expected firmware information location, which is {0}. Are you sure this is the correct firmware image type and revision?".Format(start_address));
			}
			Decode_Firmware_Info(processor, fw_info);
		}

		public Si538xFirmwareSpecification(ProcessorID processor, byte[] fw_info)
		{
			Decode_Firmware_Info(processor, fw_info);
		}

		/// <summary>
		/// Three types get spaced or hyphenated display names; every other value, Production
		/// included, falls back to the enum name.
		/// </summary>
		public string Type_String
		{
			get
			{
				switch (Type)
				{
					case Si538xFirmwareType.CustomerSpecial:
						return @"Customer Special";
					case Si538xFirmwareType.PreRelease:
						return @"Pre-release";
					case Si538xFirmwareType.Development:
						return @"Development";
					default:
						return Type.ToString();
				}
			}
		}

		/// <summary>
		/// Holds major and minor only, so two builds of the same release give equal Version
		/// objects.
		/// </summary>
		public Version Version
		{
			get
			{
				return new Version(Major_Version, Minor_Version);
			}
		}

		public string Version_String
		{
			get { return Major_Version + @"." + Minor_Version; }
		}

		public string Filename_String
		{
			get { return Major_Version + @"." + Minor_Version + @"_Build_" + Build; }
		}

		/// <summary>
		/// Example: major 1, minor 3, Production, build 300 gives "1.3 Production (Build = 300)".
		/// </summary>
		public override string ToString()
		{
			string s;
			if (Type == Si538xFirmwareType.Production) s = Version_String + @" Production";
			else s = Version_String + @" " + Type_String;

			s += @" (Build = " + Build + @")";
			
			return s;
		}

		/// <summary>
		/// For Production the build is dropped, so "1.3_PROD" is the same for every build; other
		/// types keep it.
		/// </summary>
		public string ToCompactString()
		{
			if (Type == Si538xFirmwareType.Production) return Version_String + @"_PROD";
			else return Version_String + @" " + Type_String + @" (Build = " + Build + @")";
		}

		/// <summary>
		/// Hashing the same text that Equals compares keeps equal objects on equal hash codes.
		/// </summary>
		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		/// <summary>
		/// Compares rendered text, so any object whose ToString gives the same string counts as
		/// equal, and null never does.
		/// </summary>
		public override bool Equals(object obj)
		{
			return ToString() == (obj != null ? obj.ToString() : null);
		}

		public bool Is_Supported_Embedded_Release(Si538xDesign design)
		{
			return design.FW.Supported_Embedded_Firmware_Releases().Any(Is_Supported);
		}

		/// <summary>
		/// Requires an exact match on major, minor, type and build; the release's processor and
		/// device revisions are not checked.
		/// </summary>
		public bool Is_Supported(Si538xFirmwareRelease release)
		{
			if (release.Major_Version != Major_Version) return false;
			if (release.Minor_Version != Minor_Version) return false;
			if (release.Type != Type) return false;
			if (release.Build != Build) return false;
			return true;
		}
		
		/// <summary>
		/// Two nulls are equal and a single null is unequal; otherwise the text-based Equals
		/// decides.
		/// </summary>
		public static bool operator ==(Si538xFirmwareSpecification f1, Si538xFirmwareSpecification f2)
		{
			if (ReferenceEquals(f1, null))
			{
				if (ReferenceEquals(f2, null)) return true;
				return false;
			}

			if (ReferenceEquals(f1, null) || ReferenceEquals(f2, null)) return false;

			return f1.Equals(f2);
		}

		public static bool operator !=(Si538xFirmwareSpecification f1, Si538xFirmwareSpecification f2)
		{
			return ! (f1 == f2);
		}

		/// <summary>
		/// Example for F380: bytes 0x21 0x03 0x01 0x2C give type 2, major 1, minor 3, build 0x012C
		/// = 300. C8051F52xRX_UART swaps the nibbles and stores the build low byte first, so 0x12
		/// 0x03 0x2C 0x01 decodes to the same values. An array shorter than four bytes throws
		/// IndexOutOfRangeException.
		/// </summary>
		void Decode_Firmware_Info(ProcessorID processor, byte[] fw_info)
		{
			int type, major, minor, build;
			switch (processor)
			{
				case ProcessorID.F380:
				case ProcessorID.C8051F70x_USB:
					type = fw_info[0] >> 4;
					major = fw_info[0] & 0xF;
					minor = fw_info[1];
					build = (fw_info[2] << 8) + fw_info[3];
					break;

				case ProcessorID.C8051F52xRX_UART:
					type = fw_info[0] & 0xF;
					major = fw_info[0] >> 4;
					minor = fw_info[1];
					build = (fw_info[3] << 8) + fw_info[2];
					break;
				default:
					throw new NotSupportedException(string.Format("Unknown processor ID {0}", processor));
			}

			// The type is a nibble from 0 to 15; values not defined in the enum are rejected, and
			// the reason is replaced by a message naming the raw value.
			try
			{
				var firmware_type = (Si538xFirmwareType)Enum.ToObject(typeof(Si538xFirmwareType), type);
				if (!Enum.IsDefined(typeof(Si538xFirmwareType), firmware_type)) throw new ArgumentOutOfRangeException("type");
				Type = firmware_type;
			}
			catch
			{
				throw new Exception("Firmware revision type value {0} is not valid. Are you sure this is the correct firmware image type and revision?".Format(type));
			}

			// These casts cannot lose data: major is a nibble, minor a single byte, and build is
			// at most 0xFFFF.
			Major_Version = (byte)major;
			Minor_Version = (byte)minor;
			Build = (ushort)build;
		}
	}

	#region Si538x Register Export Processing

	/// <summary>
	/// Rewrites a register-map export by adding lines marked Mod1 to Mod5 around fixed markers and
	/// restamping its author line; every rejection is raised as an exception.
	/// </summary>
	public class Si538xRegisterExportUpgrader
	{
		#region Classes

		public class InvalidInputException : Exception
		{
			public InvalidInputException(string msg)
				: base(msg)
			{
			}
		}

		public class AlreadyUpgradedException : Exception
		{
			public AlreadyUpgradedException()
				: base(@"The input file has already been upgraded!")
			{
			}
		}

		#endregion

		#region Public Fields

		/// <summary>
		/// Defaults to the machine name and is written into the author/revision line of the
		/// upgraded text.
		/// </summary>
		public string Edited_By;
		public bool Create_Backup_If_Overwriting = true;

		#endregion

		#region Constructor

		public Si538xRegisterExportUpgrader()
		{
			Edited_By = Environment.MachineName;
		}

		#endregion

		/// <summary>
		/// The whole input is upgraded before anything is written, so a rejected file leaves both
		/// paths untouched. A backup is made only when the two path strings are identical, and it
		/// overwrites an existing .backup file. Returns that backup path, or an empty string.
		/// </summary>
		public string Upgrade_File(string infile, string outfile)
		{
			var before = File.ReadAllText(infile);

			var after = Upgrade_String(before);

			string backup_file;

			if (infile == outfile && Create_Backup_If_Overwriting)
			{
				// create backup
				backup_file = infile + @".backup";
				File.Copy(infile, backup_file, true);
			}
			else
			{
				backup_file = string.Empty;
			}

			// write file
			File.WriteAllText(outfile, after);

			return backup_file;
		}

		public string Upgrade_String(string before)
		{
			before = before.RegularizeLineEndings();

			bool include_check_bytes;

			// With Multiline, ^ and $ anchor to each line, so the version line may sit anywhere
			// in the text.
			if (Regex.IsMatch(before, @"^\s*Register Map Version 4.0\s*$", RegexOptions.Multiline))
			{
				include_check_bytes = true;
			}
			else if (Regex.IsMatch(before, @"^\s*#Address[ \t]+0x[0-9a-f]{4}[ \t]+0x[0-9a-f]{2}[ \t]+0x[0-9a-f]{2}[ \t]+0x[0-9a-f]{2}", RegexOptions.Multiline))
			{
				include_check_bytes = false;
			}
			else
			{
				throw new InvalidInputException(@"This file format is not recognized!");
			}

			// A version-4.0 export counts as upgraded if a version-6.0 header also appears; the
			// other format counts as upgraded if any #Address line carries four bytes instead of
			// three.
			if (include_check_bytes)
			{
				if (Regex.IsMatch(before, @"^\s*Register Map Version 6.0\s*$", RegexOptions.Multiline))
				{
					throw new AlreadyUpgradedException();
				}
			}

			if (!include_check_bytes)
			{
				if (Regex.IsMatch(before, @"^\s*#Address[ \t]+0x[0-9a-f]{4}[ \t]+0x[0-9a-f]{2}[ \t]+0x[0-9a-f]{2}[ \t]+0x[0-9a-f]{2}[ \t]+0x[0-9a-f]{2}\s*$", RegexOptions.Multiline))
				{
					throw new AlreadyUpgradedException();
				}
			}

			// The part name must follow "Part:" with two spaces and end at a comma; an unknown
			// name fails the PartID parse and raises a generic exception.
			var mm = Regex.Match(before, @"Generated By: ClockBuilder Pro [v0-9\.]+, Part:  ([A-Z_0-9]+),");
			if (!mm.Success) throw new InvalidInputException(@"PART NUMBER NOT FOUND");

			var part_number_string = mm.Result(@"$1");
			PartID part_number;
			try
			{
				part_number = (PartID)Enum.Parse(typeof(PartID), part_number_string);
			}
			catch
			{
				throw new Exception(string.Format("??? {0} ???", part_number_string));
			}

			var arch = Si538xUtils.Architecture(part_number);

			// Si5341 and Si5347 parts are rejected here, so only other architectures reach the
			// splicing below.
			if (arch == Si538xArchID.Si5341 || arch == Si538xArchID.Si5347) throw new InvalidInputException(part_number + @" does not need workarounds, no changes are required.");

			string hex_comment_start_char = include_check_bytes ? @"  " : @"#";
			string hex_address_start_char = include_check_bytes ? @"   " : "";
			string hex_address_end_char = include_check_bytes ? @" " : "";
			string hex_end_comment = include_check_bytes ? @"" : @" ";
			string data_field_replacement = include_check_bytes ? @"x\2\3" : "";
			string blank_check_byte = include_check_bytes ? @"00" : "";
			string check_byte_padding = include_check_bytes ? @"" : "";
			string check_byte_prefix = include_check_bytes ? @"" : @"";
			string indent_end_hex = @"  ";

			// Each step matches a marker, then rebuilds the text from the prefix ($`), inserted
			// lines and the match ($&), and searches the suffix ($') next. The markers must
			// therefore appear in this order, or Match_Or_Throw fails.
			mm = Match_Or_Throw(before, hex_comment_start_char + @".*?(Pre-PLL|Post-PLL|Non-registered).*" + hex_address_start_char, RegexOptions.Multiline);
			string after = mm.Result(@"$`") + hex_end_comment + @"// Mod1" + data_field_replacement + indent_end_hex
				+ mm.Result(@"$&") + indent_end_hex + blank_check_byte + check_byte_prefix + check_byte_padding + indent_end_hex
				+ hex_end_comment + data_field_replacement + indent_end_hex
				+ hex_end_comment + data_field_replacement + indent_end_hex
				+ hex_end_comment + data_field_replacement;

			var pre_mod1_text = mm.Result(@"$'");
			// Searched only in the text after the Pre-PLL/Post-PLL/Non-registered match, so F027
			// and F028 must come later in the file.
			mm = Match_Or_Throw(pre_mod1_text, hex_comment_start_char + @".* F027.*" + hex_address_start_char + @".* F028.*" + hex_address_end_char, RegexOptions.Multiline);
			after += mm.Result(@"$`") + hex_end_comment + @"9C 17 // Mod2" + data_field_replacement + indent_end_hex
				+ hex_end_comment + @"E6 15 // Mod3" + data_field_replacement + indent_end_hex
				+ mm.Result(@"$&") + indent_end_hex + blank_check_byte + check_byte_prefix + check_byte_padding;

			var pre_mod4_text = mm.Result(@"$'");
			string mod4_line = hex_end_comment + @"27 19 // Mod4" + data_field_replacement;

			// Only the check-byte format gets Mod5 before the F02D line; the other format simply
			// appends the Mod4 line after the remaining text.
			if (include_check_bytes)
			{
				mm = Match_Or_Throw(pre_mod4_text, @".* F02D.*", RegexOptions.Multiline);
				after += mm.Result(@"$`") + mod4_line + indent_end_hex + @" // Mod5" + indent_end_hex + mm.Result(@"$&") + mm.Result(@"$'");
			}
			else
			{
				after += pre_mod4_text + mod4_line + indent_end_hex;
			}

			if (include_check_bytes)
			{
				// Takes the first version number in the text and adds two, so "Register Map
				// Version 4.0" becomes "6.0", the very header the already-upgraded check looks
				// for.
				mm = Match_Or_Throw(after, @"Register Map Version (\d+)", RegexOptions.None);
				var version = int.Parse(mm.Result(@"$1"));
				after = mm.Result(@"$`Register Map Version ") + (version + 2) + mm.Result(@"$'");
			}

			if (include_check_bytes)
			{
				mm = Regex.Match(after, @"(//Written By: .*?,.*)", RegexOptions.Multiline);
				if (mm.Success)
				{
					// The padding is the matched line's length minus 11. Example: "//Written By:
					// ab,x" is 18 characters, giving 7 spaces.
					var padding = @" ".Repeat(mm.Result(@"$1").Length - 11);
					after = mm.Result(@"$`") + indent_end_hex + @"//Written By: S" + padding + Edited_By + indent_end_hex + @"//PCA Revision: v" + padding + DateTime.Now.ToYMD() + mm.Result(@"$'");
				}
			}
			else
			{
				mm = Regex.Match(after, @"#Written By: .*?\s\s.*", RegexOptions.Multiline);
				if (mm.Success)
				{
					after = mm.Result(@"$`") + indent_end_hex + @"#Written By: " + DateTime.Now.ToYMD() + indent_end_hex + @"#PCA Revision: " + Edited_By + mm.Result(@"$'");
				}
			}

			after = after.RestoreLineEndings();

			return after;
		}

		/// <summary>
		/// The thrown exception does not name the pattern or the input, so callers cannot tell
		/// which marker was missing.
		/// </summary>
		private System.Text.RegularExpressions.Match Match_Or_Throw(string input, string pattern, RegexOptions options = RegexOptions.None)
		{
			var match = Regex.Match(input, pattern, options);
			if (!match.Success)
			{
				throw new Exception(@"Regular expression failed");
			}
			return match;
		}

		
	}

	#endregion
}
