/*
 * Holds the process-wide constants and lookup tables for the Si535x device family as static
 * members. The static constructor fills the bundled project list, the per-part pin counts, the
 * read-only integer fraction list, the sample expressions for each clock type and the default
 * integer divider, so the first touch of any member of the class populates all of them. Pin_Count
 * and Pin_Register_Map are both keyed by PartID: the first gives a count per part, the second maps
 * each pin index to register bit positions for each package. The two methods derive results from a
 * design or a value rather than from these tables.
 */
using NativeInterop;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.Design;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;
using RangeList = A.FrequencyRangeList;
using ErrorCollector = A.MultiLineText;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
	public static class Si535xGlobals
	{
		#region Reg_Map
		/// <summary>
		/// Backing field for Reg_Map; it stays null until the getter is first read.
		/// </summary>
		private static Si535xRegisterMap regMap;

		/// <summary>
		/// Creates the map on the first read and returns that same instance on every later read.
		/// </summary>
		public static Si535xRegisterMap Reg_Map
		{
			get
			{
				if (regMap == null) regMap = new Si535xRegisterMap();
				return regMap;
			}
		}
		#endregion


		/// <summary>
		/// Builds a part reference string from the design's Part_ID and its package. Passing a null
		/// design throws NullReferenceException at the first line.
		/// </summary>
		public static string Get_Part_Name_Price_Ref_Material
		(
			Si535xDesign design
		)
		{
			string ret = design.Part_ID.ToString ();

			string mat;

			// Only the three listed package types have a code. Any other value throws
			// InvalidOperationException before anything is returned.
			switch (design.Config.Package_Type)
			{
				case Si535xPackageType.QFN_20:
					mat = "20Q";
					break;
				case Si535xPackageType.QFN_16:
					mat = "16Q";
					break;
				case Si535xPackageType.MSOP_10:
					mat = "10M";
					break;
				default:
					throw new InvalidOperationException ("Pin control is undefined for unrecognized package types.");
			}

			// For example, with a QFN_16 package the result is the Part_ID text, then "-B16Q",
			// then string table entry 3062 appended unchanged.
			ret = ret + "-B" + mat + StringTable.GetString (3062);

			return ret;
		}


		#region Parts 
		public static readonly Si535xPartDictionary Parts = new Si535xPartDictionary ();
		#endregion


		#region Not_NVM_Registers
		/// <summary>
		/// Register addresses kept in a set, so Contains is a hash lookup and duplicate entries
		/// would be ignored. The field is public and mutable, so callers can add to or remove from
		/// it at run time.
		/// </summary>
		public static HashSet<UInt32> Not_NVM_Registers = new HashSet<UInt32> ()
		{
			 0,  1, 3, 4,
			11, 13, 14,
			24, 25,
			28,
			31,
			36,
			39,
			44, 47,
			52,
			55,
			60,
			63,
			68,
			71,
			76,
			79,
			84, 87,
			92, 95,
			98,
			103,
			106,
			111,
			114,
			117, 118, 119, 120, 121,
			122, 123, 124, 125,
			126, 127, 128, 129, 130, 131, 132, 133, 134,
			135, 136, 137, 138, 139, 140,
			143,
			146,
			156, 157, 158, 159, 160, 161,
			165, 166, 167, 168, 169, 170, 171, 172,
			173, 174, 175, 176, 177,
			180,
			186,
			188
			, 203, 204, 207, 208,
			209, 210, 211, 212, 213, 214, 215, 216,
			217, 218, 219, 220, 221, 222, 223,
			224,
			225, 226, 227,
			232
		};
		#endregion


		#region Not_NVM_Register_Default_Values
		/// <summary>
		/// Holds default bytes for addresses 156 through 161 only, and each of them is also in
		/// Not_NVM_Registers. Reading any other address through the indexer throws
		/// KeyNotFoundException, so callers should use TryGetValue or ContainsKey.
		/// </summary>
		public static Dictionary<UInt32, Byte> Not_NVM_Register_Default_Values = new Dictionary<uint, byte>
		{
			 { 156, 0 },
			 { 157, 0 },
			 { 158, 0 },
			 { 159, 0 },
			 { 160, 0 },
			 { 161, 0 },
		};
		#endregion


		#region Pin mappings -- from RDL to registers
		/// <summary>
		/// Lookup runs part, then package, then pin index. For example, Si535A_A10FT on QFN_20 at
		/// pin 0 gives iindex 3, input bit 0 and output bit 2. Inner entries are keyed by pin
		/// index, so the shuffled order in some initializers has no effect on lookup. For each
		/// part, the QFN_20 entry count equals that part's Pin_Count.
		/// </summary>
		public static Dictionary<PartID, Dictionary<Si535xPackageType, Dictionary<Int32, Si535xPinRegisterMapItem>>> Pin_Register_Map = new Dictionary<PartID, Dictionary<Si535xPackageType, Dictionary<int, Si535xPinRegisterMapItem>>>
		{
			{ PartID.Si535A_A10FT, new Dictionary<Si535xPackageType, Dictionary<Int32, Si535xPinRegisterMapItem>>
				{
					{ Si535xPackageType.QFN_20, new Dictionary<Int32, Si535xPinRegisterMapItem>
						{
							{ 0, new Si535xPinRegisterMapItem (iindex: 3, input_bit: 0, output_bit: 2) },
							{ 1, new Si535xPinRegisterMapItem (iindex: 4, input_bit: 1, output_bit: 0) },
							{ 2, new Si535xPinRegisterMapItem (iindex: 5, input_bit: 2, output_bit: 1) },
							{ 3, new Si535xPinRegisterMapItem (iindex: 6, input_bit: 3, output_bit: 3) },
							{ 4, new Si535xPinRegisterMapItem (iindex: 7, input_bit: 4, output_bit: 4) },
						}
					},

					{ Si535xPackageType.QFN_16, new Dictionary<Int32, Si535xPinRegisterMapItem>
						{
							{ 1, new Si535xPinRegisterMapItem (iindex: 4, input_bit: 1, output_bit: 0) },
							{ 2, new Si535xPinRegisterMapItem (iindex: 5, input_bit: 2, output_bit: 1) },
							{ 0, new Si535xPinRegisterMapItem (iindex: 3, input_bit: 0, output_bit: 2) },
							{ 3, new Si535xPinRegisterMapItem (iindex: 6, input_bit: 3, output_bit: 3) },
						}
					},

					{ Si535xPackageType.MSOP_10, new Dictionary<Int32, Si535xPinRegisterMapItem>
						{
							{ 0, new Si535xPinRegisterMapItem (iindex: 4, input_bit: 0, output_bit: 2) },
							{ 1, new Si535xPinRegisterMapItem (iindex: 5, input_bit: 1, output_bit: 3) },
						}
					},
				}
			},

			{ PartID.Si535A_A10CT, new Dictionary<Si535xPackageType, Dictionary<Int32, Si535xPinRegisterMapItem>>
				{
					{ Si535xPackageType.QFN_20, new Dictionary<Int32, Si535xPinRegisterMapItem>
						{
							{ 0, new Si535xPinRegisterMapItem (iindex: 4, input_bit: 0, output_bit: 0) },
							{ 1, new Si535xPinRegisterMapItem (iindex: 5, input_bit: 1, output_bit: 1) },
							{ 2, new Si535xPinRegisterMapItem (iindex: 6, input_bit: 2, output_bit: 3) },
							{ 3, new Si535xPinRegisterMapItem (iindex: 7, input_bit: 3, output_bit: 4) },
						}
					},

					{ Si535xPackageType.QFN_16, new Dictionary<Int32, Si535xPinRegisterMapItem>
						{
							{ 0, new Si535xPinRegisterMapItem (iindex: 4, input_bit: 0, output_bit: 0) },
							{ 1, new Si535xPinRegisterMapItem (iindex: 5, input_bit: 1, output_bit: 1) },
							{ 2, new Si535xPinRegisterMapItem (iindex: 6, input_bit: 2, output_bit: 3) },
						}
					},

					{ Si535xPackageType.MSOP_10, new Dictionary<Int32, Si535xPinRegisterMapItem>
						{
							{ 0, new Si535xPinRegisterMapItem (iindex: 5, input_bit: 0, output_bit: 3) },
						}
					},
				}
			},

			{ PartID.Si535A_B262, new Dictionary<Si535xPackageType, Dictionary<Int32, Si535xPinRegisterMapItem>>
				{
					{ Si535xPackageType.QFN_20, new Dictionary<Int32, Si535xPinRegisterMapItem>
						{
							{ 0, new Si535xPinRegisterMapItem (iindex: 3, input_bit: 0, output_bit: 2) },
							{ 1, new Si535xPinRegisterMapItem (iindex: 4, input_bit: 1, output_bit: 0) },
							{ 2, new Si535xPinRegisterMapItem (iindex: 5, input_bit: 2, output_bit: 1) },
							{ 3, new Si535xPinRegisterMapItem (iindex: 7, input_bit: 3, output_bit: 4) },
						}
					},

					{ Si535xPackageType.QFN_16, new Dictionary<Int32, Si535xPinRegisterMapItem>
						{
							{ 1, new Si535xPinRegisterMapItem (iindex: 4, input_bit: 1, output_bit: 0) },
							{ 2, new Si535xPinRegisterMapItem (iindex: 5, input_bit: 2, output_bit: 1) },
							{ 0, new Si535xPinRegisterMapItem (iindex: 3, input_bit: 0, output_bit: 2) },
						}
					},

					{ Si535xPackageType.MSOP_10, new Dictionary<Int32, Si535xPinRegisterMapItem>
						{
							{ 0, new Si535xPinRegisterMapItem (iindex: 4, input_bit: 0, output_bit: 2) },
						}
					},
				}
			},
		};
		#endregion


		/// <summary>
		/// This field and the I2C and spread limits below have no initializer here, so they read as
		/// 0 until something assigns them.
		/// </summary>
		public static UInt16 Default_Crystal_Load_Capacitance_pf;


		/// <summary>
		/// A sequence that holds the single character '/'.
		/// </summary>
		internal static readonly IEnumerable<Char> CharacterSet = "/".AsEnumerable ();
		internal static readonly RationalFraction Frequency40MHz = new RationalFraction (40.0E6);
		internal static readonly RationalFraction Frequency10MHz = new RationalFraction (10.0E6);
		/// <summary>
		/// Together with VcoMinFrequency, this bounds the range 600 MHz to 900 MHz. Both are also
		/// inputs to VcoHalfDivider and ScaledVcoDivider below.
		/// </summary>
		internal static readonly RationalFraction VcoMaxFrequency = new RationalFraction (900.0E6);
		internal static readonly RationalFraction VcoMinFrequency = new RationalFraction (600.0E6);
		internal static readonly RationalFraction Frequency200MHz = new RationalFraction (200.0E6);
		internal static readonly RationalFraction LowFrequencyLimit = new RationalFraction (2500L);
		internal static readonly RationalFraction DefaultReference = Frequency40MHz;
		internal static Byte StateByteA = 0;
		internal static Byte StateByteB;
		/// <summary>
		/// Equal to the largest value in Pin_Count (5, for Si535A_A10FT).
		/// </summary>
		public static SByte CONTROL_PIN_COUNT = 5;
		internal static readonly RationalFraction DefaultScaledReference = new RationalFraction (RationalFraction.MZ (DefaultReference, RationalFraction.OA (8)));
		internal static readonly RationalFraction Divider2048 = new RationalFraction (2048L);
		internal static readonly RationalFraction Divider254 = new RationalFraction (254L);
		internal static readonly RationalFraction Fraction6 = new RationalFraction (6L);
		internal static readonly RationalFraction Fraction90 = new RationalFraction (90L);
		internal static readonly RationalFraction Fraction15 = new RationalFraction (15L);
		/// <summary>
		/// Readonly without an initializer, so only the static constructor can give it a value.
		/// That happens on its last line.
		/// </summary>
		internal static readonly RationalFraction DefaultIntegerDivider;
		internal static readonly RationalFraction VcoHalfDivider = RationalFraction.HZ (VcoMaxFrequency, RationalFraction.OA (2));
		internal static readonly RationalFraction Frequency112Point5MHz = new RationalFraction (112500000.0);

		internal static readonly RationalFraction ScaledVcoDivider = RationalFraction.HZ (RationalFraction.HZ (VcoMinFrequency, Divider254), RationalFraction.OA (128));
		/// <summary>
		/// Assigned in the static constructor as a ReadOnlyCollection, so callers cannot add or
		/// remove entries through it.
		/// </summary>
		internal static readonly IEnumerable<RationalFraction> IntegerFractions;

		/// <summary>
		/// The C# field initializers, including the Sample_Expressions dictionary declared further
		/// down, run before this body. That is why the body can index into Sample_Expressions.
		/// Within the body, IntegerFractions must be set before the last line reads its first
		/// element.
		/// </summary>
		static Si535xGlobals ()
		{
			InitBundledProjects ();

			InitPinCount ();

			// Four entries in this order. Only the first is read elsewhere in this class, by the
			// DefaultIntegerDivider line.
			IntegerFractions = new List<RationalFraction>
			{
				RationalFraction.OA (4),
				RationalFraction.OA (6),
				RationalFraction.OA (8),
				new RationalFraction (8L, 1L, 1048575L)
			}.AsReadOnly ();

			// Indexer assignment replaces any existing entry for the key. After the constructor
			// only Input, Output and Internal have entries, and any other ClockType key is absent.
			Sample_Expressions[global::Com.ValmeRix.Timing.Device.Data.ClockType.Input] = new ErrorCollector (new String[]
			{
				StringTable.GetString (3733),
				StringTable.GetString (3744),
				StringTable.GetString (3761),
				StringTable.GetString (3782),
				StringTable.GetString (3793),
				StringTable.GetString (3838),
			});

			Sample_Expressions[global::Com.ValmeRix.Timing.Device.Data.ClockType.Output] = new ErrorCollector (new String[]
			{
				StringTable.GetString (3733),
				StringTable.GetString (3744),
				StringTable.GetString (3782),
				StringTable.GetString (1471),
				StringTable.GetString (3867),
				StringTable.GetString (3892),
				StringTable.GetString (3838),
			});

			Sample_Expressions[global::Com.ValmeRix.Timing.Device.Data.ClockType.Internal] = new ErrorCollector (new String[]
			{
				StringTable.GetString (3935),
				StringTable.GetString (3942),
				StringTable.GetString (3761),
				StringTable.GetString (3782),
				StringTable.GetString (3793),
				StringTable.GetString (3838),
			});

			// Chooses between Fraction15 and the first entry of IntegerFractions (OA(4)) through
			// FractionHelper.Lesser.
			DefaultIntegerDivider = FractionHelper.Lesser<RationalFraction> (Fraction15, IntegerFractions.First ());
		}

		/// <summary>
		/// One range from 25 MHz to 27 MHz; ClockInputRanges below uses 10 MHz to 100 MHz.
		/// </summary>
		internal static readonly RangeList CrystalRanges = new RangeList ()
		{
			new HertzRangeDouble (25.0E+6, 27.0E+6)
		};

		internal static readonly RangeList ClockInputRanges = new RangeList ()
		{
			new HertzRangeDouble (10.0E+6, 100.0E+6)
		};


		#region Sample_Expressions
		/// <summary>
		/// An empty dictionary at field initialization; the static constructor adds its three
		/// entries.
		/// </summary>
		public static Dictionary<global::Com.ValmeRix.Timing.Device.Data.ClockType, ErrorCollector> Sample_Expressions = new Dictionary<global::Com.ValmeRix.Timing.Device.Data.ClockType, ErrorCollector> ();
		#endregion


		private static Dictionary<PartID, Int32> pinCount;

		#region Pin_Count

		#region Pin_Count
		/// <summary>
		/// Set only through the private setter, which InitPinCount calls from the static
		/// constructor.
		/// </summary>
		public static Dictionary<PartID, Int32> Pin_Count
		{
			get
			{
				return pinCount;
			}
			private set
			{
				pinCount = value;
			}
		}
		#endregion


		/// <summary>
		/// Gives 5 control pins for Si535A_A10FT and 4 for each of the other two parts. A part
		/// missing here throws KeyNotFoundException when looked up through the indexer.
		/// </summary>
		private static void InitPinCount ()
		{
			Pin_Count = new Dictionary<PartID, Int32>
			{
				{ PartID.Si535A_A10FT, (Int32) 5 },
				{ PartID.Si535A_A10CT, 4 },
				{ PartID.Si535A_B262, 4 },
			};
		}
		#endregion


		public static Byte I2C_Address_Max;
		public static Byte I2C_Address_Min;
		public static double Center_Spread_Max;
		public static double Center_Spread_Min;
		public static double Down_Spread_Max;
		public static double Down_Spread_Min;


		/// <summary>
		/// Builds a new list on every read, so a caller that changes the returned list affects no
		/// other caller. It holds nine entries, with None first.
		/// </summary>
		public static List<PinControlledFunction> Pin_Functions
		{
			get
			{
				List<Com.ValmeRix.Timing.Device.Si535x.Misc.PinControlledFunction> ret = new List<Com.ValmeRix.Timing.Device.Si535x.Misc.PinControlledFunction>
				{
					PinControlledFunction.None,
					PinControlledFunction.Output_Enable_0,
					PinControlledFunction.Output_Enable_1,
					PinControlledFunction.Output_Enable_2,
					PinControlledFunction.Enable_Spread_Spectrum,
					PinControlledFunction.Frequency_Select_0,
					PinControlledFunction.Frequency_Select_1,
					PinControlledFunction.LOL,
					PinControlledFunction.PDN,
				};

				return ret;
			}
		}


		internal static Char SeparatorChar;

		/// <summary>
		/// An iterator: each enumeration starts again and yields 6, then 7.
		/// </summary>
		internal static IEnumerable<Int32> PinCodeSequence
		{
			get
			{
				yield return 6;
				yield return 7;
			}
		}

		#region Bundled_Projects
		private static BundledProjectList bundledProjects;

		public static BundledProjectList Bundled_Projects
		{
			get
			{
				return bundledProjects;
			}
			private set
			{
				bundledProjects = value;
			}
		}

		/// <summary>
		/// Adds three projects, all targeting Si535x_EVB with Si535B_A10FT as their only proxy EVB.
		/// The one bp variable is pointed at a new instance before each project is filled in, so
		/// the list entries share no object.
		/// </summary>
		private static void InitBundledProjects ()
		{
			Bundled_Projects = new BundledProjectList ();

			Si535xBundledProject bp;

			bp = new Si535xBundledProject ();
			bp.Board_Targets = BoardTypeID.Si535x_EVB;
			bp.Part_ID = PartID.Si535B_A10FT;
			bp.Proxy_EVBs = new PartID[]
			{
				PartID.Si535B_A10FT,
			};
			bp.Basename = "Si535B-A10FT-Project";
			bp.Short_Descr = "Si5351A-like Device";
			bp.Long_Descr = "Si5351A-like part with all available functionality: general-purpose clock output drivers, full fractional frequency synthesis, pin control, spread-spectrum, DTC, and fault monitors.";
			bp.Typical_Applications = new ErrorCollector (new String[]
			{
				"General-purpose clock generation",
				"OSD/CPE video timing clock",
				"UART clock",
				"Modems",
				"Sound systems",
				"Video systems",
			});
			bp.Sample_Frequencies = new ErrorCollector (new String[]
			{
				"44.1, 130.25, 156.25 MHz",
				"44.1, 130.25 MHz with spread spectrum",
			});
			Bundled_Projects.Add (bp);


			bp = new Si535xBundledProject ();
			bp.Board_Targets = BoardTypeID.Si535x_EVB;
			bp.Part_ID = PartID.Si535B_A10CT;
			bp.Proxy_EVBs = new PartID[]
			{
				PartID.Si535B_A10FT,
			};
			bp.Basename = "Si535B-A10CT-Project";
			bp.Short_Descr = "Si5351C-like Device";
			bp.Long_Descr = "Si5351C-like part with fewer OE pins but can toggle output states with a control bit.";
			bp.Typical_Applications = new ErrorCollector (new String[]
			{
				"General-purpose clock generation",
				"OSD/CPE video timing clock",
				"UART clock",
				"Modems",
				"Sound systems",
				"Video systems",
			});
			bp.Sample_Frequencies = new ErrorCollector (new String[]
			{
				"44.1, 125 MHz with spread spectrum",
				"44.1, 130.25, 156.25 MHz",
				"44.1 MHz with spread tunneling",
			});
			Bundled_Projects.Add (bp);


			bp = new Si535xBundledProject ();
			bp.Board_Targets = BoardTypeID.Si535x_EVB;
			bp.Part_ID = PartID.Si535B_B262;
			bp.Proxy_EVBs = new PartID[]
			{
				PartID.Si535B_A10FT,
			};
			bp.Basename = "Si535B-B262-Project";
			bp.Short_Descr = "Si5350 Device";
			bp.Long_Descr = "Si5350-like device that has single-ended outputs with less GPIO pin control.";
			bp.Typical_Applications = new ErrorCollector (new String[]
			{
				"General-purpose clock generation",
				"OSD/CPE video timing clock",
				"UART clock",
				"Modems",
				"Sound systems",
				"Video systems",
			});
			bp.Sample_Frequencies = new ErrorCollector (new String[]
			{
				"44.1, 130.25, 156.25 MHz",
				"44.1, 130.25 MHz with spread spectrum",
				"44.1, 125 MHz with spread spectrum",
				"44.1 MHz with spread tunneling",
			});
			Bundled_Projects.Add (bp);
		}
		#endregion


		public static Int32 Latest_Production_Baseline_ID (PartID part_id, Si535xDeviceRevision revision)
		{
			Int32 ret = 1;

			return ret;
		}


		public static Int32 Min_Baseline_ID_For_Project_Write;


		/// <summary>
		/// Tests RationalFraction.KA on the value paired with OA(8), then OA(6), then OA(4). It
		/// returns true at the first that holds and false if none does.
		/// </summary>
		public static Boolean Use_Integer_Mode (RationalFraction value)
		{
			if (RationalFraction.KA (value, RationalFraction.OA (8)))
			{
				return true;
			}

			if (RationalFraction.KA (value, RationalFraction.OA (6)))
			{
				return true;
			}

			if (RationalFraction.KA (value, RationalFraction.OA (4)))
			{
				return true;
			}

			return false;
		}
	}
}
