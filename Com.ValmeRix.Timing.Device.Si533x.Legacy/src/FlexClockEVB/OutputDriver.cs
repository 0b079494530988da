/*
 * Translates a clock output's driver setting between three forms: the OutputType enum, a
 * trim/driver/vddo byte triple held in OutputDriverValues, and a display label. GetOutputType and
 * GetOutputTypeCMOSOnly decode a triple, or a voltage plus a format name, into an OutputType.
 * GetDriverValues encodes an OutputType into a triple, and the two GetFormatVoltageString methods
 * turn an OutputType into text. Encoder and decoders share one static table of byte codes, so for
 * every declared type except INVALID_OPTION, GetOutputType(GetDriverValues(t)) returns t. Decoders
 * report unmatched input as INVALID_OPTION, while the formatting and encoding methods throw for
 * enum values they have no case for.
 */
using System;
namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
	/// <summary>
	/// Has no instance state; every member is static or a nested type.
	/// </summary>
	public class OutputDriver
	{
		/// <summary>
		/// Raw byte codes for one output: trim from the Trim table, driver from the
		/// Driver/DriverSelect codes, and vddo from the P3V3 to P1V5 codes 0 to 3. The decoders
		/// return INVALID_OPTION for any combination they do not list.
		/// </summary>
		public class OutputDriverValues
		{
			public byte trim;

			public byte driver;

			public byte vddo;

			/// <summary>
			/// Arguments are taken in the order trim, driver, vddo. All three are bytes, so a
			/// swapped pair still compiles and callers must keep this order themselves.
			/// </summary>
			public OutputDriverValues(byte t, byte d, byte v)
			{
				this.trim = t;
				this.driver = d;
				this.vddo = v;
			}
		}

		public enum OutputInversionOption
		{
			NoInverstion,
			CLKA_Inverted,
			CLKB_Inverted,
			CLKAB_Inverted
		}

		/// <summary>
		/// Values run 0 to 3 in declaration order. OutputDriverComponents casts its drvStateCode
		/// byte to this enum for its Mode label, so its default code 1 prints as StopLow.
		/// </summary>
		public enum OutputDisableStateOption
		{
			Tristate,
			StopLow,
			StopHigh,
			AlwaysOn
		}

		/// <summary>
		/// Members without explicit values count up from 0 (CMOS_P_3V3) to 30 (LowPowerLVPECL_2V5).
		/// INVALID_OPTION is -1 and is the result every decoder falls back to.
		/// </summary>
		public enum OutputType
		{
			CMOS_P_3V3,
			CMOS_N_3V3,
			CMOS_PN_3V3,
			CMOS_P_2V5,
			CMOS_N_2V5,
			CMOS_PN_2V5,
			CMOS_P_1V8,
			CMOS_N_1V8,
			CMOS_PN_1V8,
			SSTL_P_3V3,
			SSTL_N_3V3,
			SSTL_PN_3V3,
			SSTL_P_2V5,
			SSTL_N_2V5,
			SSTL_PN_2V5,
			SSTL_P_1V8,
			SSTL_N_1V8,
			SSTL_PN_1V8,
			HSTL_P_1V5,
			HSTL_N_1V5,
			HSTL_PN_1V5,
			LVPECL_3V3,
			LVPECL_2V5,
			LVDS_3V3,
			LVDS_2V5,
			LVDS_1V8,
			HCSL_3V3,
			HCSL_2V5,
			HCSL_1V8,
			LowPowerLVPECL_3V3,
			LowPowerLVPECL_2V5,
			INVALID_OPTION = -1
		}

		/// <summary>
		/// Driver codes the decoders compare against. Codes 1, 2 and 3 lead to the _P, _N and _PN
		/// variants of CMOS, SSTL and HSTL. Codes 4 to 7 each name one of LVPECL, low-power LVPECL,
		/// LVDS and HCSL, whatever the trim.
		/// </summary>
		private static byte DriverPN = 3;

		private static byte DriverP = 1;

		private static byte DriverN = 2;

		private static byte DriverLowPowerLVPECL = 5;

		private static byte DriverLVDS = 6;

		private static byte DriverHCSL = 7;

		private static byte DriverLVPECL = 4;

		/// <summary>
		/// Supply codes stored in OutputDriverValues.vddo: 0, 1, 2 and 3 for the 3V3, 2V5, 1V8 and
		/// 1V5 types. OutputDriverComponents.VddoToVoltage hard-codes the same 0 to 3 order, so the
		/// two must change together.
		/// </summary>
		public static byte P3V3 = 0;

		public static byte P2V5 = 1;

		public static byte P1V8 = 2;

		public static byte P1V5 = 3;

		/// <summary>
		/// Trim codes written by GetDriverValues. For driver codes 1 to 3, GetOutputType uses them
		/// to tell CMOS from SSTL at the same vddo; for example, vddo 1 with trim 19 decodes as
		/// CMOS 2V5 and with trim 13 as SSTL 2V5.
		/// </summary>
		private static byte TrimLVPECL2V5 = 16;

		private static byte TrimLVPECL3V3 = 15;

		private static byte TrimLowPowerLVPECL2V5 = 9;

		private static byte TrimLowPowerLVPECL3V3 = 8;

		private static byte TrimCMOS2V5 = 19;

		private static byte TrimSSTL2V5 = 13;

		private static byte TrimCMOS1V8 = 21;

		private static byte TrimHCSL = 7;

		private static byte TrimSSTL3V3 = 4;

		private static byte TrimLVDS3V3 = 3;

		private static byte TrimHSTL = 31;

		private static byte TrimCMOS3V3 = 23;

		/// <summary>
		/// Encoder-side twins of DriverN, DriverP and DriverPN, holding the same values 2, 1 and 3.
		/// GetDriverValues writes these while the decoders compare against the Driver fields, so
		/// round trips hold only while each pair stays equal.
		/// </summary>
		private static byte DriverSelectN = 2;

		private static byte DriverSelectP = 1;

		private static byte DriverSelectPN = 3;

		/// <summary>
		/// Maps each OutputType to a fixed label such as "LVDS 2.5 V", and INVALID_OPTION to an
		/// empty string. An integer cast to OutputType that no case covers leaves the switch and
		/// reaches the exception.
		/// </summary>
		public static string GetFormatVoltageString(OutputDriver.OutputType type)
		{
			switch (type)
			{
			case OutputDriver.OutputType.CMOS_N_1V8:
				return "CMOS N 1.8 V";
			case OutputDriver.OutputType.CMOS_P_1V8:
				return "CMOS P 1.8 V";
			case OutputDriver.OutputType.CMOS_PN_1V8:
				return "CMOS PN 1.8 V";
			case OutputDriver.OutputType.CMOS_N_2V5:
				return "CMOS N 2.5 V";
			case OutputDriver.OutputType.CMOS_P_2V5:
				return "CMOS P 2.5 V";
			case OutputDriver.OutputType.CMOS_PN_2V5:
				return "CMOS PN 2.5 V";
			case OutputDriver.OutputType.CMOS_N_3V3:
				return "CMOS N 3.3 V";
			case OutputDriver.OutputType.CMOS_P_3V3:
				return "CMOS P 3.3 V";
			case OutputDriver.OutputType.CMOS_PN_3V3:
				return "CMOS PN 3.3 V";
			case OutputDriver.OutputType.HCSL_1V8:
				return "HCSL 1.8 V";
			case OutputDriver.OutputType.HCSL_2V5:
				return "HCSL 2.5 V";
			case OutputDriver.OutputType.HCSL_3V3:
				return "HCSL 3.3 V";
			case OutputDriver.OutputType.LowPowerLVPECL_2V5:
				return "Low P-LVPECL 2.5 V";
			case OutputDriver.OutputType.LowPowerLVPECL_3V3:
				return "Low P-LVPECL 3.3 V";
			case OutputDriver.OutputType.LVPECL_2V5:
				return "LVPECL 2.5 V";
			case OutputDriver.OutputType.LVPECL_3V3:
				return "LVPECL 3.3 V";
			case OutputDriver.OutputType.LVDS_1V8:
				return "LVDS 1.8 V";
			case OutputDriver.OutputType.LVDS_2V5:
				return "LVDS 2.5 V";
			case OutputDriver.OutputType.LVDS_3V3:
				return "LVDS 3.3 V";
			case OutputDriver.OutputType.HSTL_N_1V5:
				return "HSTL N 1.5 V";
			case OutputDriver.OutputType.HSTL_P_1V5:
				return "HSTL P 1.5 V";
			case OutputDriver.OutputType.HSTL_PN_1V5:
				return "HSTL PN 1.5 V";
			case OutputDriver.OutputType.SSTL_N_1V8:
				return "SSTL N 1.8 V";
			case OutputDriver.OutputType.SSTL_P_1V8:
				return "SSTL P 1.8 V";
			case OutputDriver.OutputType.SSTL_PN_1V8:
				return "SSTL PN 1.8 V";
			case OutputDriver.OutputType.SSTL_N_2V5:
				return "SSTL N 2.5 V";
			case OutputDriver.OutputType.SSTL_P_2V5:
				return "SSTL P 2.5 V";
			case OutputDriver.OutputType.SSTL_PN_2V5:
				return "SSTL PN 2.5 V";
			case OutputDriver.OutputType.SSTL_N_3V3:
				return "SSTL N 3.3 V";
			case OutputDriver.OutputType.SSTL_P_3V3:
				return "SSTL P 3.3 V";
			case OutputDriver.OutputType.SSTL_PN_3V3:
				return "SSTL PN 3.3 V";
			case OutputDriver.OutputType.INVALID_OPTION:
				return "";
			}
			throw new ArgumentOutOfRangeException("OutputDriver.OutputType.GetFormatVoltageString: Invalid 'OutputDriver.OutputTy" + type.ToString(), "Invalid Driver Combination.");
		}

		/// <summary>
		/// Builds a label for an Si5356 CMOS output in two steps. The channel number chooses the
		/// LVCMOS P/N/PN text, then the voltage suffix of the type chooses a prefix: 1V8 gives
		/// Direct, 2V5 Buffered and 3V3 Configured. For example, CMOS_PN_2V5 on channel 2 gives
		/// "Buffered: LVCMOS PN 1.8/2.5/3.3 V".
		/// </summary>
		public static string GetFormatVoltageStringSi5356(OutputDriver.OutputType type, byte channelNumber)
		{
			string str = "";
			string str2 = "";
			string str3 = "";
			// Channel 0 names only 1.8 V and channels 1 to 3 name all three voltages. Any other
			// channel, such as 5, leaves all three strings empty, so CMOS_P_1V8 then returns just
			// "Direct: ".
			switch (channelNumber)
			{
			case 0:
				str = "LVCMOS P 1.8 V";
				str2 = "LVCMOS N 1.8 V";
				str3 = "LVCMOS PN 1.8 V";
				break;
			case 1:
				str = "LVCMOS P 1.8/2.5/3.3 V";
				str2 = "LVCMOS N 1.8/2.5/3.3 V";
				str3 = "LVCMOS PN 1.8/2.5/3.3 V";
				break;
			case 2:
				str = "LVCMOS P 1.8/2.5/3.3 V";
				str2 = "LVCMOS N 1.8/2.5/3.3 V";
				str3 = "LVCMOS PN 1.8/2.5/3.3 V";
				break;
			case 3:
				str = "LVCMOS P 1.8/2.5/3.3 V";
				str2 = "LVCMOS N 1.8/2.5/3.3 V";
				str3 = "LVCMOS PN 1.8/2.5/3.3 V";
				break;
			}
			// Only the nine CMOS types and INVALID_OPTION have cases. SSTL, HSTL, LVDS, LVPECL and
			// HCSL types reach the exception, so callers must keep Si5356 outputs to CMOS types.
			switch (type)
			{
			case OutputDriver.OutputType.CMOS_N_1V8:
				return "Direct: " + str2;
			case OutputDriver.OutputType.CMOS_P_1V8:
				return "Direct: " + str;
			case OutputDriver.OutputType.CMOS_PN_1V8:
				return "Direct: " + str3;
			case OutputDriver.OutputType.CMOS_N_2V5:
				return "Buffered: " + str2;
			case OutputDriver.OutputType.CMOS_P_2V5:
				return "Buffered: " + str;
			case OutputDriver.OutputType.CMOS_PN_2V5:
				return "Buffered: " + str3;
			case OutputDriver.OutputType.CMOS_N_3V3:
				return "Configured: " + str2;
			case OutputDriver.OutputType.CMOS_P_3V3:
				return "Configured: " + str;
			case OutputDriver.OutputType.CMOS_PN_3V3:
				return "Configured: " + str3;
			case OutputDriver.OutputType.INVALID_OPTION:
				return "";
			}
			throw new ArgumentOutOfRangeException("OutputDriver.OutputType.GetFormatVoltageString: Invalid 'OutputDriver.OutputTy" + type.ToString(), "Invalid Driver Combination.");
		}

		/// <summary>
		/// Decodes a voltage and a free-form format name by lower-casing the name and searching it
		/// for substrings, so "LVCMOS" matches "cmos". A null format throws at ToLower. Voltages
		/// are compared by exact double equality with the literals 3.3, 2.5, 1.8 and 1.5, so a
		/// computed 3.2999999 gives INVALID_OPTION. CMOS, SSTL and HSTL always decode to their PN
		/// variant.
		/// </summary>
		public static OutputDriver.OutputType GetOutputType(double voltage, string format)
		{
			format = format.ToLower();
			// The first family whose keyword appears wins. "lowpower" is tested before "lvpecl"
			// because "lowpowerlvpecl" contains both; in the other order, low-power names would
			// decode as plain LVPECL.
			if (format.IndexOf("cmos") > -1)
			{
				if (voltage == 3.3)
				{
					return OutputDriver.OutputType.CMOS_PN_3V3;
				}
				if (voltage == 2.5)
				{
					return OutputDriver.OutputType.CMOS_PN_2V5;
				}
				if (voltage == 1.8)
				{
					return OutputDriver.OutputType.CMOS_PN_1V8;
				}
				return OutputDriver.OutputType.INVALID_OPTION;
			}
			else if (format.IndexOf("lowpower") > -1)
			{
				if (voltage == 3.3)
				{
					return OutputDriver.OutputType.LowPowerLVPECL_3V3;
				}
				if (voltage == 2.5)
				{
					return OutputDriver.OutputType.LowPowerLVPECL_2V5;
				}
				// The LVPECL families have no 1.8 V type, so 1.8 falls through to INVALID_OPTION.
				return OutputDriver.OutputType.INVALID_OPTION;
			}
			else if (format.IndexOf("lvpecl") > -1)
			{
				if (voltage == 3.3)
				{
					return OutputDriver.OutputType.LVPECL_3V3;
				}
				if (voltage == 2.5)
				{
					return OutputDriver.OutputType.LVPECL_2V5;
				}
				return OutputDriver.OutputType.INVALID_OPTION;
			}
			else if (format.IndexOf("lvds") > -1)
			{
				if (voltage == 3.3)
				{
					return OutputDriver.OutputType.LVDS_3V3;
				}
				if (voltage == 2.5)
				{
					return OutputDriver.OutputType.LVDS_2V5;
				}
				if (voltage == 1.8)
				{
					return OutputDriver.OutputType.LVDS_1V8;
				}
				return OutputDriver.OutputType.INVALID_OPTION;
			}
			else if (format.IndexOf("hcsl") > -1)
			{
				if (voltage == 3.3)
				{
					return OutputDriver.OutputType.HCSL_3V3;
				}
				if (voltage == 2.5)
				{
					return OutputDriver.OutputType.HCSL_2V5;
				}
				if (voltage == 1.8)
				{
					return OutputDriver.OutputType.HCSL_1V8;
				}
				return OutputDriver.OutputType.INVALID_OPTION;
			}
			else if (format.IndexOf("sstl") > -1)
			{
				if (voltage == 3.3)
				{
					return OutputDriver.OutputType.SSTL_PN_3V3;
				}
				if (voltage == 2.5)
				{
					return OutputDriver.OutputType.SSTL_PN_2V5;
				}
				if (voltage == 1.8)
				{
					return OutputDriver.OutputType.SSTL_PN_1V8;
				}
				return OutputDriver.OutputType.INVALID_OPTION;
			}
			else
			{
				// HSTL exists only at 1.5 V, and text matching no keyword also ends in
				// INVALID_OPTION.
				if (format.IndexOf("hstl") > -1)
				{
					if (voltage == 1.5)
					{
						return OutputDriver.OutputType.HSTL_PN_1V5;
					}
					return OutputDriver.OutputType.INVALID_OPTION;
				}
				return OutputDriver.OutputType.INVALID_OPTION;
			}
		}

		/// <summary>
		/// Decodes a triple as CMOS only: trim is ignored, driver must be 3, 1 or 2 (PN, P, N) and
		/// vddo must be 0, 1 or 2. So the SSTL_P_2V5 triple (trim 13, driver 1, vddo 1) comes back
		/// here as CMOS_P_2V5, while vddo 3 or driver codes 4 to 7 give INVALID_OPTION.
		/// </summary>
		public static OutputDriver.OutputType GetOutputTypeCMOSOnly(OutputDriver.OutputDriverValues val)
		{
			if (val.driver == OutputDriver.DriverPN)
			{
				if (val.vddo == OutputDriver.P3V3)
				{
					return OutputDriver.OutputType.CMOS_PN_3V3;
				}
				if (val.vddo == OutputDriver.P2V5)
				{
					return OutputDriver.OutputType.CMOS_PN_2V5;
				}
				if (val.vddo == OutputDriver.P1V8)
				{
					return OutputDriver.OutputType.CMOS_PN_1V8;
				}
				return OutputDriver.OutputType.INVALID_OPTION;
			}
			else if (val.driver == OutputDriver.DriverP)
			{
				if (val.vddo == OutputDriver.P3V3)
				{
					return OutputDriver.OutputType.CMOS_P_3V3;
				}
				if (val.vddo == OutputDriver.P2V5)
				{
					return OutputDriver.OutputType.CMOS_P_2V5;
				}
				if (val.vddo == OutputDriver.P1V8)
				{
					return OutputDriver.OutputType.CMOS_P_1V8;
				}
				return OutputDriver.OutputType.INVALID_OPTION;
			}
			else
			{
				if (val.driver == OutputDriver.DriverN)
				{
					if (val.vddo == OutputDriver.P3V3)
					{
						return OutputDriver.OutputType.CMOS_N_3V3;
					}
					if (val.vddo == OutputDriver.P2V5)
					{
						return OutputDriver.OutputType.CMOS_N_2V5;
					}
					if (val.vddo == OutputDriver.P1V8)
					{
						return OutputDriver.OutputType.CMOS_N_1V8;
					}
					return OutputDriver.OutputType.INVALID_OPTION;
				}
				return OutputDriver.OutputType.INVALID_OPTION;
			}
		}

		/// <summary>
		/// Full decoder. Driver codes 4 to 7 pick the family and vddo picks the voltage, with trim
		/// ignored. Codes 3, 1 and 2 pick PN, P or N, and then vddo together with trim chooses
		/// among HSTL, CMOS and SSTL. A null argument throws on the first field access.
		/// </summary>
		public static OutputDriver.OutputType GetOutputType(OutputDriver.OutputDriverValues val)
		{
			if (val.driver == OutputDriver.DriverLVDS)
			{
				if (val.vddo == OutputDriver.P3V3)
				{
					return OutputDriver.OutputType.LVDS_3V3;
				}
				if (val.vddo == OutputDriver.P2V5)
				{
					return OutputDriver.OutputType.LVDS_2V5;
				}
				if (val.vddo == OutputDriver.P1V8)
				{
					return OutputDriver.OutputType.LVDS_1V8;
				}
				return OutputDriver.OutputType.INVALID_OPTION;
			}
			else if (val.driver == OutputDriver.DriverHCSL)
			{
				if (val.vddo == OutputDriver.P3V3)
				{
					return OutputDriver.OutputType.HCSL_3V3;
				}
				if (val.vddo == OutputDriver.P2V5)
				{
					return OutputDriver.OutputType.HCSL_2V5;
				}
				if (val.vddo == OutputDriver.P1V8)
				{
					return OutputDriver.OutputType.HCSL_1V8;
				}
				return OutputDriver.OutputType.INVALID_OPTION;
			}
			else if (val.driver == OutputDriver.DriverLVPECL)
			{
				if (val.vddo == OutputDriver.P3V3)
				{
					return OutputDriver.OutputType.LVPECL_3V3;
				}
				if (val.vddo == OutputDriver.P2V5)
				{
					return OutputDriver.OutputType.LVPECL_2V5;
				}
				return OutputDriver.OutputType.INVALID_OPTION;
			}
			else if (val.driver == OutputDriver.DriverLowPowerLVPECL)
			{
				if (val.vddo == OutputDriver.P3V3)
				{
					return OutputDriver.OutputType.LowPowerLVPECL_3V3;
				}
				if (val.vddo == OutputDriver.P2V5)
				{
					return OutputDriver.OutputType.LowPowerLVPECL_2V5;
				}
				return OutputDriver.OutputType.INVALID_OPTION;
			}
			else if (val.driver == OutputDriver.DriverPN)
			{
				// vddo 3 means HSTL whatever the trim, so this test comes before the
				// trim-qualified ones.
				if (val.vddo == OutputDriver.P1V5)
				{
					return OutputDriver.OutputType.HSTL_PN_1V5;
				}
				// The other vddo codes need a matching trim. At vddo 0, trim 23 means CMOS and 4
				// means SSTL; at vddo 1, 19 means CMOS and 13 SSTL; at vddo 2, 21 means CMOS and
				// 23 SSTL. These match what GetDriverValues writes, and any other trim gives
				// INVALID_OPTION.
				if (val.vddo == OutputDriver.P3V3 && val.trim == OutputDriver.TrimCMOS3V3)
				{
					return OutputDriver.OutputType.CMOS_PN_3V3;
				}
				if (val.vddo == OutputDriver.P3V3 && val.trim == OutputDriver.TrimSSTL3V3)
				{
					return OutputDriver.OutputType.SSTL_PN_3V3;
				}
				if (val.vddo == OutputDriver.P2V5 && val.trim == OutputDriver.TrimCMOS2V5)
				{
					return OutputDriver.OutputType.CMOS_PN_2V5;
				}
				if (val.vddo == OutputDriver.P2V5 && val.trim == OutputDriver.TrimSSTL2V5)
				{
					return OutputDriver.OutputType.SSTL_PN_2V5;
				}
				if (val.vddo == OutputDriver.P1V8 && val.trim == OutputDriver.TrimCMOS1V8)
				{
					return OutputDriver.OutputType.CMOS_PN_1V8;
				}
				if (val.vddo == OutputDriver.P1V8 && val.trim == OutputDriver.TrimCMOS3V3)
				{
					return OutputDriver.OutputType.SSTL_PN_1V8;
				}
				return OutputDriver.OutputType.INVALID_OPTION;
			}
			else if (val.driver == OutputDriver.DriverP)
			{
				// Same vddo and trim rules as the PN branch, returning the _P types.
				if (val.vddo == OutputDriver.P1V5)
				{
					return OutputDriver.OutputType.HSTL_P_1V5;
				}
				if (val.vddo == OutputDriver.P3V3 && val.trim == OutputDriver.TrimCMOS3V3)
				{
					return OutputDriver.OutputType.CMOS_P_3V3;
				}
				if (val.vddo == OutputDriver.P3V3 && val.trim == OutputDriver.TrimSSTL3V3)
				{
					return OutputDriver.OutputType.SSTL_P_3V3;
				}
				if (val.vddo == OutputDriver.P2V5 && val.trim == OutputDriver.TrimCMOS2V5)
				{
					return OutputDriver.OutputType.CMOS_P_2V5;
				}
				if (val.vddo == OutputDriver.P2V5 && val.trim == OutputDriver.TrimSSTL2V5)
				{
					return OutputDriver.OutputType.SSTL_P_2V5;
				}
				if (val.vddo == OutputDriver.P1V8 && val.trim == OutputDriver.TrimCMOS1V8)
				{
					return OutputDriver.OutputType.CMOS_P_1V8;
				}
				if (val.vddo == OutputDriver.P1V8 && val.trim == OutputDriver.TrimCMOS3V3)
				{
					return OutputDriver.OutputType.SSTL_P_1V8;
				}
				return OutputDriver.OutputType.INVALID_OPTION;
			}
			else if (val.driver == OutputDriver.DriverN)
			{
				// Same vddo and trim rules as the PN branch, returning the _N types.
				if (val.vddo == OutputDriver.P1V5)
				{
					return OutputDriver.OutputType.HSTL_N_1V5;
				}
				if (val.vddo == OutputDriver.P3V3 && val.trim == OutputDriver.TrimCMOS3V3)
				{
					return OutputDriver.OutputType.CMOS_N_3V3;
				}
				if (val.vddo == OutputDriver.P3V3 && val.trim == OutputDriver.TrimSSTL3V3)
				{
					return OutputDriver.OutputType.SSTL_N_3V3;
				}
				if (val.vddo == OutputDriver.P2V5 && val.trim == OutputDriver.TrimCMOS2V5)
				{
					return OutputDriver.OutputType.CMOS_N_2V5;
				}
				if (val.vddo == OutputDriver.P2V5 && val.trim == OutputDriver.TrimSSTL2V5)
				{
					return OutputDriver.OutputType.SSTL_N_2V5;
				}
				if (val.vddo == OutputDriver.P1V8 && val.trim == OutputDriver.TrimCMOS1V8)
				{
					return OutputDriver.OutputType.CMOS_N_1V8;
				}
				if (val.vddo == OutputDriver.P1V8 && val.trim == OutputDriver.TrimCMOS3V3)
				{
					return OutputDriver.OutputType.SSTL_N_1V8;
				}
				return OutputDriver.OutputType.INVALID_OPTION;
			}
			else
			{
				// Driver code 0, or any code above 7, matches no family.
				return OutputDriver.OutputType.INVALID_OPTION;
			}
		}

		/// <summary>
		/// Encodes an OutputType into a newly allocated triple, so callers may change the result
		/// freely. INVALID_OPTION gets the same triple as CMOS_PN_3V3, so decoding that result
		/// yields CMOS_PN_3V3, and an unset OutputDriverComponents reports VDD 3.30. Only integers
		/// cast to OutputType outside the declared members reach the default and throw.
		/// </summary>
		public static OutputDriver.OutputDriverValues GetDriverValues(OutputDriver.OutputType type)
		{
			OutputDriver.OutputDriverValues result;
			switch (type)
			{
			case OutputDriver.OutputType.CMOS_N_1V8:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimCMOS1V8, OutputDriver.DriverSelectN, OutputDriver.P1V8);
				break;
			case OutputDriver.OutputType.CMOS_P_1V8:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimCMOS1V8, OutputDriver.DriverSelectP, OutputDriver.P1V8);
				break;
			case OutputDriver.OutputType.CMOS_PN_1V8:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimCMOS1V8, OutputDriver.DriverSelectPN, OutputDriver.P1V8);
				break;
			case OutputDriver.OutputType.CMOS_N_2V5:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimCMOS2V5, OutputDriver.DriverSelectN, OutputDriver.P2V5);
				break;
			case OutputDriver.OutputType.CMOS_P_2V5:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimCMOS2V5, OutputDriver.DriverSelectP, OutputDriver.P2V5);
				break;
			case OutputDriver.OutputType.CMOS_PN_2V5:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimCMOS2V5, OutputDriver.DriverSelectPN, OutputDriver.P2V5);
				break;
			case OutputDriver.OutputType.CMOS_N_3V3:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimCMOS3V3, OutputDriver.DriverSelectN, OutputDriver.P3V3);
				break;
			case OutputDriver.OutputType.CMOS_P_3V3:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimCMOS3V3, OutputDriver.DriverSelectP, OutputDriver.P3V3);
				break;
			case OutputDriver.OutputType.CMOS_PN_3V3:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimCMOS3V3, OutputDriver.DriverSelectPN, OutputDriver.P3V3);
				break;
			case OutputDriver.OutputType.HCSL_1V8:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimHCSL, OutputDriver.DriverHCSL, OutputDriver.P1V8);
				break;
			case OutputDriver.OutputType.HCSL_2V5:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimHCSL, OutputDriver.DriverHCSL, OutputDriver.P2V5);
				break;
			case OutputDriver.OutputType.HCSL_3V3:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimHCSL, OutputDriver.DriverHCSL, OutputDriver.P3V3);
				break;
			case OutputDriver.OutputType.LowPowerLVPECL_2V5:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimLowPowerLVPECL2V5, OutputDriver.DriverLowPowerLVPECL, OutputDriver.P2V5);
				break;
			case OutputDriver.OutputType.LowPowerLVPECL_3V3:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimLowPowerLVPECL3V3, OutputDriver.DriverLowPowerLVPECL, OutputDriver.P3V3);
				break;
			case OutputDriver.OutputType.LVPECL_2V5:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimLVPECL2V5, OutputDriver.DriverLVPECL, OutputDriver.P2V5);
				break;
			case OutputDriver.OutputType.LVPECL_3V3:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimLVPECL3V3, OutputDriver.DriverLVPECL, OutputDriver.P3V3);
				break;
			case OutputDriver.OutputType.LVDS_1V8:
				// LVDS at 1.8 V and 2.5 V get trim 4, the TrimSSTL3V3 value, while LVDS 3.3 V gets
				// trim 3. GetOutputType ignores trim for LVDS, so each decodes by vddo alone.
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimSSTL3V3, OutputDriver.DriverLVDS, OutputDriver.P1V8);
				break;
			case OutputDriver.OutputType.LVDS_2V5:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimSSTL3V3, OutputDriver.DriverLVDS, OutputDriver.P2V5);
				break;
			case OutputDriver.OutputType.LVDS_3V3:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimLVDS3V3, OutputDriver.DriverLVDS, OutputDriver.P3V3);
				break;
			case OutputDriver.OutputType.HSTL_N_1V5:
				// HSTL uses the select codes 2, 1 and 3 with vddo 3, and the decoder recognises it
				// from vddo alone.
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimHSTL, OutputDriver.DriverSelectN, OutputDriver.P1V5);
				break;
			case OutputDriver.OutputType.HSTL_P_1V5:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimHSTL, OutputDriver.DriverSelectP, OutputDriver.P1V5);
				break;
			case OutputDriver.OutputType.HSTL_PN_1V5:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimHSTL, OutputDriver.DriverSelectPN, OutputDriver.P1V5);
				break;
			case OutputDriver.OutputType.SSTL_N_1V8:
				// SSTL at 1.8 V takes trim 23, the TrimCMOS3V3 value. That trim is what separates
				// it from CMOS at 1.8 V (trim 21) when decoded.
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimCMOS3V3, OutputDriver.DriverSelectN, OutputDriver.P1V8);
				break;
			case OutputDriver.OutputType.SSTL_P_1V8:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimCMOS3V3, OutputDriver.DriverSelectP, OutputDriver.P1V8);
				break;
			case OutputDriver.OutputType.SSTL_PN_1V8:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimCMOS3V3, OutputDriver.DriverSelectPN, OutputDriver.P1V8);
				break;
			case OutputDriver.OutputType.SSTL_N_2V5:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimSSTL2V5, OutputDriver.DriverSelectN, OutputDriver.P2V5);
				break;
			case OutputDriver.OutputType.SSTL_P_2V5:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimSSTL2V5, OutputDriver.DriverSelectP, OutputDriver.P2V5);
				break;
			case OutputDriver.OutputType.SSTL_PN_2V5:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimSSTL2V5, OutputDriver.DriverSelectPN, OutputDriver.P2V5);
				break;
			case OutputDriver.OutputType.SSTL_N_3V3:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimSSTL3V3, OutputDriver.DriverSelectN, OutputDriver.P3V3);
				break;
			case OutputDriver.OutputType.SSTL_P_3V3:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimSSTL3V3, OutputDriver.DriverSelectP, OutputDriver.P3V3);
				break;
			case OutputDriver.OutputType.SSTL_PN_3V3:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimSSTL3V3, OutputDriver.DriverSelectPN, OutputDriver.P3V3);
				break;
			case OutputDriver.OutputType.INVALID_OPTION:
				result = new OutputDriver.OutputDriverValues(OutputDriver.TrimCMOS3V3, OutputDriver.DriverSelectPN, OutputDriver.P3V3);
				break;
			default:
				throw new ArgumentOutOfRangeException("", "OutputDriver.OutputType.GetDriverValues: Invalid 'OutputDriver.OutputType' " + type.GetTypeCode().ToString() + "Invalid Driver Value. Returning to default driver values.");
			}
			return result;
		}
	}
}
