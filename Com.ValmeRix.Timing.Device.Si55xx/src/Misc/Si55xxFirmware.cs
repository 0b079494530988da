/*
 * Describes Si55xx firmware by type, major and minor version and 16-bit build, and formats it for
 * display and file names. Si55xxFirmwareSpecification can be built from fields, copied from
 * another spec, or decoded from a packed byte header; Si55xxFirmwareRelease adds the device
 * revisions a release applies to. Equality and hashing both go through ToString. By contrast,
 * Is_Supported compares the four fields directly, and Is_Supported_Embedded_Release runs that
 * check against the design's list of embedded releases.
 */
namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
	using System;
	using System.Linq;
	using System.Xml.Serialization;
	using A;
	using Com.ValmeRix.Timing.Core.Data;
	using Com.ValmeRix.Timing.Device.Si55xx.Data;
	using Com.ValmeRix.Timing.Device.Si55xx.IO;
	using Com.ValmeRix.Timing.Misc;
	using Com.ValmeRix.Timing.Device.Misc;
	using Com.ValmeRix.Timing;
	
	[Serializable]
	public class Si55xxFirmwareRelease : Si55xxFirmwareSpecification
	{
		/// <summary>
		/// Not consulted by Is_Supported, which matches on type, version and build alone.
		/// </summary>
		public Si55xxDeviceRevision[]					Device_Revisions;

		public Si55xxFirmwareRelease()
		{
		}

		public Si55xxFirmwareRelease
		(
			Si55xxFirmwareType type,
			byte major,
			byte minor,
			UInt16 build,
			params Si55xxDeviceRevision[] device_revisions
		) : base(type, major, minor, build)
		{
			this.Device_Revisions						= device_revisions;
		}
	}

	// ==========================================================================================================

	[Serializable]
	public class Si55xxFirmwareSpecification
	{
		public Si55xxFirmwareType		Type;
		public byte						Major_Version;	// Standard XX.YY version scheme; this property is for XX
		public byte						Minor_Version;	// Standard XX.YY version scheme; this property is for YY
		public UInt16					Build;


		public Si55xxFirmwareSpecification()
		{
		}

		public Si55xxFirmwareSpecification
		(
			Si55xxFirmwareType type,
			byte major,
			byte minor,
			UInt16 build
		)
		{
			this.Type				= type;
			this.Major_Version		= major;
			this.Minor_Version		= minor;
			this.Build				= build;
		}

		public Si55xxFirmwareSpecification(Si55xxFirmwareSpecification selection)
		{
			this.Type				= selection.Type;
			this.Major_Version		= selection.Major_Version;
			this.Minor_Version		= selection.Minor_Version;
			this.Build				= selection.Build;
		}

		public Si55xxFirmwareSpecification(FirmwareImage firmware)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Decodes a header of at least four bytes, and shorter arrays throw
		/// IndexOutOfRangeException. Byte 0 holds the type in its low nibble and the major version
		/// in its high nibble, byte 1 is the minor version, and bytes 2 and 3 are the build, low
		/// byte first. For example, 0x21 0x05 0x34 0x12 gives type bits 1, major 2, minor 5 and
		/// build 0x1234 = 4660.
		/// </summary>
		public Si55xxFirmwareSpecification(byte[] fw_info)
		{
			var curr_offset										= 0;

			// extract FW type enum from nibble 0 of the first byte
			var fw_type_bits									= fw_info[curr_offset] & 0x0F;
	
			// extract version num from nibble 1 of the first byte
			var inverse_ver_num									= fw_info[curr_offset]; inverse_ver_num >>= 4;
			var fw_ver_num										= inverse_ver_num;
			curr_offset											+= 1;

			var minor											= fw_info[curr_offset];
			curr_offset											+= 1;

			// extract 16 bit build id
			var build											= (fw_info[curr_offset + 1] << 8) + fw_info[curr_offset];
			curr_offset											+= 2;

			try
			{
				// Any failure to convert the type bits is rethrown as AGL carrying the raw code,
				// and the version fields are assigned only after the type succeeds.
				this.Type										= IBL.XK<Si55xxFirmwareType>(fw_type_bits);
			}
			catch
			{
				throw new AGL(Si55xxFirmwareType_Strings.Also_Unknown_code, fw_type_bits);
			}

			this.Major_Version									= (byte)fw_ver_num;
			this.Minor_Version									= minor;
			this.Build											= (UInt16)build;
		}

		
		public String Type_String
		{
			get
			{
				switch (this.Type)
				{
					case Si55xxFirmwareType.Development:
						return OtherText.OtherText_8;

					case Si55xxFirmwareType.CustomerSpecial:
						return OtherText.OtherText_10;

					case Si55xxFirmwareType.PreRelease:
						return OtherText.OtherText_6;

					default:
						return IBL.MK(this.Type);
				}
			}
		}

		public Version Version
		{
			get
			{
				// Build is left out, so two specs that differ only in build give equal Version
				// values.
				return new Version(this.Major_Version, this.Minor_Version);
			}
		}

		public String Version_String
		{
			get
			{
				var ret											= this.Major_Version.ToString() + OtherText.OtherText_11 + this.Minor_Version.ToString();
				return ret;
			}
		}

		public String Filename_String
		{
			get
			{
				var ret											= this.Major_Version.ToString() + OtherText.OtherText_11 + this.Minor_Version.ToString() + OtherText.OtherText_12 + this.Build.ToString();
				return ret;
			}
		}

		public override String ToString()
		{
			String ret;

			// Production omits the type name, while every other type inserts Type_String after the
			// version; both branches then append the build.
			if (this.Type == Si55xxFirmwareType.Production)
			{
				ret												= this.Version_String + OtherText.OtherText_1;
			}
			else
			{
				ret												= this.Version_String + OtherText.OtherText_13 + this.Type_String;
			}

			ret													+= OtherText.OtherText_14 + this.Build.ToString() + OtherText.OtherText_15;

			return ret;
		}
		
		public String ToCompactString()
		{
			if (this.Type == Si55xxFirmwareType.Production)
			{
				return this.Version_String + OtherText.OtherText_3;
			}

			return this.Version_String + OtherText.OtherText_13 + this.Type_String + OtherText.OtherText_14 + this.Build.ToString() + OtherText.OtherText_15;
		}

		public override Int32 GetHashCode()
		{
			// Hash and Equals both use ToString, so equal objects hash alike; Equals accepts any
			// object whose ToString text matches and returns false for null.
			return ToString().GetHashCode();
		}

		public override Boolean Equals(object obj)
		{
			return ToString() == obj?.ToString();
		}

		public Boolean Is_Supported_Embedded_Release(Si55xxDesign design)
		{
			return design.FW.Supported_Embedded_Firmware_Releases().Any(release => Is_Supported(release));
		}

		public Boolean Is_Supported(Si55xxFirmwareRelease release)
		{
			return release.Major_Version == this.Major_Version && release.Minor_Version == this.Minor_Version && release.Type == this.Type && release.Build == this.Build;
		}

		public static Boolean operator==(Si55xxFirmwareSpecification f1, Si55xxFirmwareSpecification f2)
		{
			// The casts to object keep these null checks from calling this operator again; once
			// both sides are non-null, Object.Equals calls the ToString-based Equals above.
			if ((object)f1 == null && (object)f2 == null)
			{
				return true;
			}
			if ((object)f1 == null || (object)f2 == null)
			{
				return false;
			}
			return Object.Equals(f1, f2);
		}

		public static Boolean operator!=(Si55xxFirmwareSpecification f1, Si55xxFirmwareSpecification f2)
		{
			// simply inverse the result of the == operator
			return !(f1 == f2);
		}
	}

	// ==========================================================================================================

	public class Si55xxFirmwareIdentity
	{
		public Si55xxDieRevision	Die;
		public System.Version		Version;
	}
}
