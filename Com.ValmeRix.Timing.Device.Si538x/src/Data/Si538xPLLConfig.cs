/*
 * Holds one PLL's settings within an Si538x design: loop, fastlock and holdover bandwidths,
 * holdover timing, ramping, hitless switching, free run and I/O delay, each stored under a string
 * key through the base class's Get/Set. Bandwidth-related setters ask the design's frequency plan
 * to recompute actual bandwidths, but only once the design has finished constructing or
 * deserializing; the results land in the *_Actual properties and BandwidthRecalculated is raised.
 * Assign_Design_To_Config reattaches a loaded config to its design and index, fills zeroed
 * defaults and reads actual values from the plan. Check turns the settings and the plan into a
 * DesignCheckResult of errors and warnings, and Write pushes the settings into register fields
 * through Si538xEasyDUT, ending with the I/O delay.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Si538xGen = Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xGenerationID;
using Si538xFW1ppsConfig = Com.ValmeRix.Timing.Device.Si538x.Data.Si538xFirmware1ppsMCUConfig;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
	[Serializable]
	public partial class Si538xPLLConfig : Si538xNotifyPropertyChanged, IDesignCheck, ISi538xHoldoverConfig
	{
		/// <summary>
		/// This is fired when the bandwidth has been recalculated by the Si538xFreqPlan library.
		/// </summary>
		public event EventHandler BandwidthRecalculated;

		#region -------------------- PROPERTIES --------------------

		/// <summary>
		/// Position of this PLL in the design's PLL list.
		/// </summary>
		[XmlIgnore]
		public int Index { get; internal set; }

		/// <summary>
		/// Single-PLL parts always report loop 1 whatever Index holds, so ID, Name and every Loop
		/// == 1 test treat their one PLL the same way; multi-PLL parts use Index unchanged.
		/// </summary>
		public int Loop => Design.Part.Num_PLLs == 1 ? 1 : Index;

		/// <summary>
		/// This is Si538xPLLID.B for single-PLL devices.  For multi-PLL devices, this follows the loop index.
		/// </summary>
		[XmlIgnore]
		public Si538xPLLID ID => (Si538xPLLID)Loop;

		/// <summary>
		/// This is "B" for single-PLL devices.  For multi-PLL devices, this is "A" for loops, and "A1" for alternative plans.
		/// </summary>
		public string Name => Alt_Plan_Number is not int p ? ID.ToString() : $"{(p == 0 ? ID.ToString() : Alt_Plan_Base_PLL.Name)}{(p == 0 ? "" : p.ToString())}";

		/// <summary>
		/// Values: NULL for non-clones, 0 for normal clones, 1+ for alternative plans
		/// </summary>
		[XmlIgnore]
		public int? Alt_Plan_Number { get; set; }

		/// <summary>
		/// For alternative plans, this is the PLL that the plan is based on.
		/// </summary>
		[XmlIgnore]
		public Si538xPLLConfig Alt_Plan_Base_PLL { get; set; }

		/// <summary>
		/// This is a friendly name for the user, shown in various UI boxes.
		/// For single-PLL devices, user name is simply "This PLL"
		/// </summary>
		public string User_Name => Alt_Plan_Number is not int p
									? Design.Part.Num_PLLs == 1
										? "This PLL"
										: $"PLL{Name}"
									: $"{(Design.Part.Num_PLLs == 1 ? "This PLL" : $"This PLL{(p == 0 ? Name : Alt_Plan_Base_PLL.Name)}")}{(p == 0 ? "" : p.ToString())}";
		#endregion

		#region -------------------- PROPERTY ACCESSORS --------------------

		/// <summary>
		/// Stored through Set_Child rather than Set, unlike the scalar settings; the constructor
		/// creates it for this PLL's index, and Assign_Design_To_Config later rebinds its Design
		/// and PLL_Index.
		/// </summary>
		public static readonly string Input_Clock_Select_Key = "Input_Clock_Select";
		public Si538xInputClockSelect Input_Clock_Select
		{
			get => Get<Si538xInputClockSelect>(Input_Clock_Select_Key);
			set => Set_Child(Input_Clock_Select_Key, value);
		}

		/// <summary>
		/// The storage key and the XML element are both named "Bandwith", so saved designs and key
		/// lookups use that spelling while code uses the Bandwidth property.
		/// </summary>
		public static readonly string Bandwith_Key = "Bandwith";
		[XmlElement("Bandwith")]
		public double Bandwidth
		{
			get => Get<double>(Bandwith_Key);
			set
			{
				// Follow-up work runs only when Set reports true. With a null Design the
				// null-conditional yields null, and null == false is false, so nothing is
				// recalculated then, or while constructing or deserializing;
				// Assign_Design_To_Config catches up later. The holdover sync runs before
				// Calc_Bandwidth so the recalculation sees the copied holdover value, and the
				// holdover setter may itself recalculate first.
				if (Set(Bandwith_Key, value))
				{
					if (Design?.Is_Constructing_Or_Deserializing == false)
					{
						Sync_Holdover_Bandwidth_To_Nominal_Bandwidth_Changed();
						Calc_Bandwidth();
					}
				}
			}
		}

		/// <summary>
		/// Misspelled alias of Bandwidth, kept for API compatibility.
		/// </summary>
		[Obsolete("Use Bandwidth instead; Bandwith (missing second d) was mispelling in API")]
		[XmlIgnore]
		public double Bandwith
		{
			get => Bandwidth;
			set => Bandwidth = value;
		}


		/// <summary>
		/// Not serialized: filled from the plan by Calc_Bandwidth or Get_Actual_Bandwidth, and NaN
		/// when the plan has no entry for this index or the calculation threw.
		/// </summary>
		[XmlIgnore]
		public double Bandwidth_Actual
		{
			get => Get<double>(Bandwidth_Actual_Key);
			internal set => Set(Bandwidth_Actual_Key, value);
		}
		public static readonly string Bandwidth_Actual_Key = "Bandwidth_Actual";


		/// <summary>
		/// The rules are tried in order and the first match wins. For example, PLL B on a wireless
		/// part whose XA/XB is in ExtClock mode gets 20 to 4000, i.e. {20, 40, 80, 100, 200, 400,
		/// 800, 1000, 2000, 4000}, while a plain Si5380 falls through to the switch and gets 0.1 to
		/// 100, i.e. 13 choices ending at 100.
		/// </summary>
		public double[] Bandwidth_Values
		{
			get
			{
				// The absolute minimum LBW is 20Hz for the reference support mode for PLLB in SAW-less devices
				if (ID == Si538xPLLID.B)
					if (Design.Part.Is_Wireless)
						if (Design.Config.XA_XB.Mode == Si538xXAXBConfig.ModeID.ExtClock)
							return Make_Bandwidth_Values(min: 20, max: 4000);
				if (Design.Part.Is_New_Wireless)
					return Make_Bandwidth_Values(min: 1, max: 4000);
				// With PiCal inner-loop calibration on Gen30 or later, min and max are both 100,
				// so 100 is the only bandwidth Check accepts.
				if (Design.Gen >= Si538xGen.Gen30)
					if (Design.Meta.Inner_Loop_Cal == InnerLoopCalibration.PiCal)
						return Make_Bandwidth_Values(min: 100, max: 100);
				switch (Design.Arch_ID)
				{
					// Si5348 is the only architecture whose range reaches the lowest choice,
					// 0.001, which Check flags with its own warning.
					case Si538xArchID.Si5348: return Make_Bandwidth_Values(min: 0.001, max: 4000);
					case Si538xArchID.Si5380: return Make_Bandwidth_Values(min: 0.1, max: 100);
					default:
						return Make_Bandwidth_Values(min: 0.1, max: 4000);
				}
			}
		}


		public static readonly string Fastlock_Enable_Key = "Fastlock_Enable";
		public bool Fastlock_Enable
		{
			get => Get<bool>(Fastlock_Enable_Key);
			set => Set(Fastlock_Enable_Key, value);
		}

		public static readonly string Fastlock_Bandwidth_Key = "Fastlock_Bandwidth";
		public double Fastlock_Bandwidth
		{
			get => Get<double>(Fastlock_Bandwidth_Key);
			set
			{
				if (Set(Fastlock_Bandwidth_Key, value))
					if (Design?.Is_Constructing_Or_Deserializing == false)
						Calc_Bandwidth();
			}
		}
		/// <summary>
		/// New wireless parts give 100 on loop 1 and 1000 elsewhere. On Si5348, loop 1 gets 100 and
		/// other loops 10; every other part gets 100. The Si5348 test on the last line is reached
		/// only for loops other than 1.
		/// </summary>
		private double Default_Bandwidth
		{
			get
			{
				if (Design.Part.Is_New_Wireless)
					return Loop == 1 ? 100 : 1000;
				if (Design.Arch_ID == Si538xArchID.Si5348)
					if (Loop == 1)
						return 100;
				return Design.Arch_ID == Si538xArchID.Si5348 ? 10 : 100;
			}
		}
		/// <summary>
		/// Apart from the explicit cases this is ten times Default_Bandwidth, e.g. 100 becomes 1000
		/// and an Si5348 loop at 10 becomes 100, so the default always satisfies Check's rule that
		/// fastlock is at least the nominal bandwidth.
		/// </summary>
		private double Default_Fastlock_Bandwidth
		{
			get
			{
				if (Design.Part.Is_New_Wireless)
					return Loop == 1 ? 1000 : 4000;
				if (Design.Arch_ID == Si538xArchID.Si5348)
					if (Loop == 1)
						return 100;
				return Default_Bandwidth * 10;
			}
		}

		/// <summary>
		/// Not serialized; set alongside Bandwidth_Actual and compared with it in Check to detect a
		/// fastlock request that collapsed to the nominal value.
		/// </summary>
		[XmlIgnore]
		public double Fastlock_Bandwidth_Actual
		{
			get => Get<double>(Fastlock_Bandwidth_Actual_Key);
			internal set => Set(Fastlock_Bandwidth_Actual_Key, value);
		}
		public static readonly string Fastlock_Bandwidth_Actual_Key = "Fastlock_Bandwidth_Actual";


		/// <summary>
		/// Unlike Bandwidth_Values, this ignores the wireless and PiCal rules and uses only the
		/// architecture range, then drops everything below the nominal bandwidth. With Bandwidth
		/// 100 on a non-Si5348 part the result is {100, 200, 400, 800, 1000, 2000, 4000}.
		/// </summary>
		public double[] Fastlock_Bandwidth_Values
		{
			get
			{
				var bandwidths
					= Design.Arch_ID switch
					{
						Si538xArchID.Si5348 => Make_Bandwidth_Values(min: 0.001, max: 4000),
						_ => Make_Bandwidth_Values(min: 0.1, max: 4000),
					};

				return bandwidths
						// Fastlock must always be greater than or equal to BW
						.Where(p => p >= Bandwidth)
						.ToArray();
			}
		}

		/// <summary>
		/// Threshold for Check's fastlock recommendation; it is compared against Bandwidth_Actual,
		/// not the requested Bandwidth.
		/// </summary>
		public double Recommend_Fastlock_Enabled_When_BW_Less_Than_Or_Equal_To_Value => 20;

		/// <summary>
		/// Not stored: holdover is on unless I/O delay is in use on a register map older than
		/// revision C. Check and Write branch on this value.
		/// </summary>
		public bool Holdover_Enable
		{
			get
			{
				if (Is_IO_Delay_Used)
				{
					return Design.Regmap_Revision_For_Write >= Misc.Si538xRegmapRevision.C;
				}

				return true;

			}
		}

		public static readonly string Holdover_Delay_Key = "Holdover_Delay";
		public double Holdover_Delay
		{
			get => Get<double>(Holdover_Delay_Key);
			set => Set(Holdover_Delay_Key, value);
		}
		/// <summary>
		/// Check requires Holdover_Delay to equal one of these exactly and to be no greater than
		/// Holdover_Window; Write passes it to a fuzzy setter.
		/// </summary>
		public double[] Holdover_Delay_Values => new double[]
		{
			0.035,
			0.07,
			  0.5,
			    2,
			    4,
			    9,
			   18,
			   36,
		};


		public static readonly string Holdover_Window_Key = "Holdover_Window";
		public double Holdover_Window
		{
			get => Get<double>(Holdover_Window_Key);
			set => Set(Holdover_Window_Key, value);
		}
		/// <summary>
		/// Check requires an exact match here too; the default pair from Set_Default_Holdover_Times
		/// (delay 2, window 9) is in both lists and in order.
		/// </summary>
		public double[] Holdover_Window_Values => new double[]
		{
			0.5,
			  1,
			  2,
			  4,
			  9,
			 18,
			 36,
			 72,
		};


		/// <summary>
		/// When Sync_Holdover_Bandwidth_To_Nominal_Bandwidth is on, this is overwritten every time
		/// the nominal Bandwidth changes.
		/// </summary>
		public static readonly string Holdover_Bandwidth_Key = "Holdover_Bandwidth";
		public double Holdover_Bandwidth
		{
			get => Get<double>(Holdover_Bandwidth_Key);
			set
			{
				if (Set(Holdover_Bandwidth_Key, value))
					if (Design?.Is_Constructing_Or_Deserializing == false)
						Calc_Bandwidth();
			}
		}

		[XmlIgnore]
		public double Holdover_Bandwidth_Actual
		{
			get => Get<double>(Holdover_Bandwidth_Actual_Key);
			internal set => Set(Holdover_Bandwidth_Actual_Key, value);
		}
		public static readonly string Holdover_Bandwidth_Actual_Key = "Holdover_Bandwidth_Actual";


		/// <summary>
		/// Built from Bandwidth_Values, so it inherits the wireless and PiCal limits, then filtered
		/// to values not below the nominal bandwidth. Check validates it only on revision C or
		/// later.
		/// </summary>
		public double[] Holdover_Bandwidth_Values
			=> Bandwidth_Values
			.Where(p => p >= Bandwidth)	// Must be always be greater than or equal to BW
			.ToArray();


		public static string Sync_Holdover_Bandwidth_To_Nominal_Bandwidth_Key;
		public bool Sync_Holdover_Bandwidth_To_Nominal_Bandwidth
		{
			get => Get<bool>("Sync_Holdover_Bandwidth_To_Nominal_Bandwidth");
			// The sync runs on every assignment, even when Set made no change, so switching the
			// flag on copies Bandwidth into Holdover_Bandwidth at once.
			set
			{
				Set("Sync_Holdover_Bandwidth_To_Nominal_Bandwidth", value);
				Sync_Holdover_Bandwidth_To_Nominal_Bandwidth_Changed();
			}
		}


		public static string Holdover_Preserve_History_Key;
		public bool Holdover_Preserve_History
		{
			get => Get<bool>("Holdover_Preserve_History");
			set => Set("Holdover_Preserve_History", value);
		}


		public static string Ramp_Mode_Key;
		public Si538xRampMode Ramp_Mode
		{
			get => Get<Si538xRampMode>("Ramp_Mode");
			set => Set("Ramp_Mode", value);
		}


		public static string Ramp_At_Initialization_Key;
		public bool Ramp_At_Initialization
		{
			get => Get<bool>("Ramp_At_Initialization");
			set => Set("Ramp_At_Initialization", value);
		}


		public static string Holdover_Exit_Ramp_Rate_Key;
		public double Holdover_Exit_Ramp_Rate
		{
			get => Get<double>("Holdover_Exit_Ramp_Rate");
			// The recalculation runs on every assignment, changed or not, so
			// Holdover_Exit_Ramp_Rate_Actual follows the request whenever a usable plan exists.
			set
			{
				Set("Holdover_Exit_Ramp_Rate", value);
				Holdover_Exit_Ramp_Rate_Changed();
			}
		}

		/// <summary>
		/// Not serialized; chosen by Calc_Exit_Ramp_Rate and read by Write for its register codes,
		/// which are skipped while it is null.
		/// </summary>
		[XmlIgnore]
		public RampRate Holdover_Exit_Ramp_Rate_Actual
		{
			get => Get<RampRate>("Holdover_Exit_Ramp_Rate_Actual");
			set => Set("Holdover_Exit_Ramp_Rate_Actual", value);
		}
		public static string Holdover_Exit_Ramp_Rate_Actual_Key;

		/// <summary>
		/// One register combination for the holdover exit ramp. HO_RAMP_RATE and RAMP_STEP_ADJ hold
		/// indexes into HO_RAMP_RATES and RAMP_STEP_ADJS, not the table values, and Write sends
		/// those indexes to the device.
		/// </summary>
		[Serializable]
		public class RampRate
		{
			public string Rate_Formatted
			{
				get
				{
					// Precision shrinks as the rate grows: 50.123 gets 2 decimals, 250 gets 1 and
					// 1500 gets 0, overriding Format_Ramp_Rate's own default.
					int decimals = Rate < 100 ? 2 : Rate < 1000 ? 1 : 0;
					return Format_Ramp_Rate(Rate, decimals);
				}
			}

			public byte HO_RAMP_RATE;
			public byte RAMP_STEP_ADJ;
			public double Rate;
			/// <summary>
			/// Error only ranks candidates in Calc_Exit_Ramp_Rate; it is not serialized and Equals
			/// ignores it.
			/// </summary>
			[XmlIgnore]
			public double Error;

			public override bool Equals(object obj)
			{
				var that = obj as RampRate;
				if (that == null)
					return false;
				return HO_RAMP_RATE == that.HO_RAMP_RATE && RAMP_STEP_ADJ == that.RAMP_STEP_ADJ && Rate == that.Rate;
			}
		}


		/// <summary>
		/// Filled once by the static constructor; Assign_Design_To_Config replaces any stored exit
		/// ramp rate that is not in this list with 50.
		/// </summary>
		public static readonly List<double> Ramp_Rates = new List<double>();

		/// <summary>
		/// Ascending master list for every bandwidth list. Make_Bandwidth_Values filters it, and
		/// Check tests membership with exact double equality, so a valid bandwidth must be one of
		/// these exact values.
		/// </summary>
		static readonly double[] Bandwidth_Choices = new double[]
		{
			0.001, 0.05, 0.075, 0.1, 0.2, 0.4, 0.8, 1, 2, 4, 8, 10, 20, 40, 80, 100, 200, 400, 800, 1000, 2000, 4000,
		};

		/// <summary>
		/// Calc_Exit_Ramp_Rate walks both arrays by index and stores the index as the register
		/// code, so moving an entry changes what is written to the device.
		/// </summary>
		static readonly double[] HO_RAMP_RATES = new double[] { 9216, 6144, 5376, 11520, 18432, 2688, 1344, 336 };

		static readonly double[] RAMP_STEP_ADJS = new double[] { 1, 4, 16, 64, 256, 1024, 0.25, 0.5 };

		/// <summary>
		/// Builds 1 to 9 times each decade, keeping rates from 0.2 and stopping once a rate passes
		/// 40000. The 0.1 decade gives 0.2 to 0.9 (8 values), the next four decades 9 values each,
		/// and 10000 stops after 40000 because 50000 breaks the loop: 48 rates in all, with 50
		/// among them.
		/// </summary>
		static Si538xPLLConfig()
		{
			//------ ALLOWED RAMP RATES: 1-9 x EACH DECADE ------
			foreach (double decade in new double[] { 0.1, 1, 10, 100, 1000, 10000 })
			{
				for (double multiplier = 1; multiplier <= 9; multiplier++)
				{
					double rate = decade * multiplier;
					if (rate > 40000)
						break;
					if (rate >= 0.2)
						Ramp_Rates.Add(rate);
				}
			}
		}

		public static readonly string Hitless_Switching_Key = "Hitless_Switching";
		public bool Hitless_Switching
		{
			get => Get<bool>(Hitless_Switching_Key);
			set
			{
				// History is recorded only when the value really changed.
				if (Set(Hitless_Switching_Key, value))
					Design?.Backup_History("Changing Hitless Switching for an individual PLL");
			}
		}


		/// <summary>
		/// Requires both the user's request and device support, so an assigned 1 Hz input turns
		/// hitless switching off even when it was requested.
		/// </summary>
		public bool Is_Hitless_Switching_Used => Hitless_Switching ? Supports_Hitless_Switching : false;

		/// <summary>
		/// Four part IDs never support it; on every other part, support is lost as soon as a 1 Hz
		/// input is assigned to this PLL.
		/// </summary>
		public bool Supports_Hitless_Switching => Design.Part_ID switch
		{
			PartID.Si5346D or
			PartID.Si5346E or
			PartID.Si5347D or
			PartID.Si5348D => false,
			_ => Has_1Hz_Input != true
		};

		public static string Fine_Hitless_Switching_Key;
		public bool Fine_Hitless_Switching
		{
			get => Get<bool>("Fine_Hitless_Switching");
			set => Set("Fine_Hitless_Switching", value);
		}

		/// <summary>
		/// Fine hitless switching needs hitless support plus a register map at revision D or later;
		/// Use_Fine_Hitless_Switching then also requires the user's flag.
		/// </summary>
		public bool Supports_Fine_Hitless_Switching => Supports_Hitless_Switching ? Design.Regmap_Revision_For_Write >= Si538xRegmapRevision.D : false;
		public bool Use_Fine_Hitless_Switching => Supports_Fine_Hitless_Switching ? Fine_Hitless_Switching : false;

		/// <summary>
		/// Null when the design has no HSW_Helper; otherwise that helper's entry at this PLL's
		/// index.
		/// </summary>
		public Si538xHitlessSwitchingHelper.PLLConfig Hitless_Switching_Helper => Design.Config.HSW_Helper?.PLLs[Index];


		public static readonly string Inputs_Key = "Inputs";
		[XmlArrayItem(ElementName = "Input", IsNullable = true)]
		public Si538xClockInputPLLConfigList Inputs
		{
			get => Get<Si538xClockInputPLLConfigList>(Inputs_Key);
			// Inputs is read before Set_Child, so the handler is taken off the old list and added
			// to the new one, and only the current list forwards assignment changes through
			// Inputs_Item_Changed.
			set
			{
				if (Inputs != null) Inputs.E -= Inputs_Item_Changed;
				Set_Child(Inputs_Key, value);
				if (value != null) value.E += Inputs_Item_Changed;
			}
		}

		/// <summary>
		/// Evaluated lazily from Inputs on every enumeration, so callers that enumerate it twice
		/// may see different results if assignments change in between.
		/// </summary>
		public IEnumerable<ISi538xRefOrInputConfig> Assigned_Inputs => Inputs.Enabled_Clocks();

		public IEnumerable<ISi538xRefOrInputConfig> Assigned_HSW_Capable_Inputs => Assigned_Inputs.Where(p => p.Supports_HSW);


		public IEnumerable<Si538xClockOutputConfig> Assigned_Outputs => Design.Meta.Assigned_Outputs(Index);


		/// <summary>
		/// A 1 Hz input is detected by exact equality with 1. Such a PLL skips most of Check and,
		/// in Write, loses fastlock and hitless switching and is forced into holdover.
		/// </summary>
		public bool Has_1Hz_Input => Assigned_Inputs.Any(p => p.Frequency_Double == 1);
		public bool Has_1Hz_Output => Assigned_Outputs.Any(p => p.Frequency_Double == 1);



		public static string Free_Run_Enable_Key;
		public bool Free_Run_Enable
		{
			// On Si5341 the getter always returns true, whatever value is stored.
			get
			{
				if (Design?.Arch_ID == Si538xArchID.Si5341)
					return true;
				return Get<bool>("Free_Run_Enable");
			}
			// The value is stored first; the side effects run only with a design that is not
			// constructing or deserializing, and only when free run is turned on. Turning it off
			// restores nothing.
			set
			{
				Set("Free_Run_Enable", value);
				if (Design?.Is_Constructing_Or_Deserializing == false)
				{
					if (value == true)
					{
						//------ AUTO-SET IO DELAY OFF ------
						IO_Delay_Enable = false;

						// On designs with more than one PLL available, every input that is not
						// CMOS-only is unassigned from this PLL, then every design input left with
						// no PLL at all is set Unused. CMOS-only inputs stay assigned.
						if (Design.Meta.Num_PLLs_Avail > 1)
						{
							//------ TRIM THE PORT POOL ------
							foreach (Si538xClockInputPLLConfig input_pll in Inputs)
								if (input_pll.Clock.Is_CMOS_Only == false)
									input_pll.Assigned = false;

							//------ TRIM THE INPUT POOL ------
							foreach (Si538xClockInputConfig ic in Design.Config.Inputs)
								if (ic.PLLs_Assigned_To().Any() == false)
									ic.Mode = ClockConfigMode.Unused;
						}

						//------ VERIFY ------
						var assigned_inputs = Assigned_Inputs;
						// Inputs that survived the trim are all set Unused on single-PLL-available
						// designs, or on PLL index 3 when one of them is CMOS-only; this block
						// also runs when ZDB is enabled even with nothing assigned.
						if (assigned_inputs.Any() || Design.Meta.Is_ZDB_Enabled)
						{
							if (Design.Meta.Num_PLLs_Avail <= 1
							|| (Index == 3 && assigned_inputs.Any(p => p.Is_CMOS_Only)))
								foreach (ISi538xRefOrInputConfig prp in assigned_inputs)
									prp.Mode = ClockConfigMode.Unused;
						}

						// ZDB is disabled whenever free run is switched on, whether or not the
						// block above changed anything.
						Design.Meta.Disable_ZDB();
					}
				}
			}
		}


		public static string IO_Delay_Enable_Key;
		public bool IO_Delay_Enable
		{
			get => Get<bool>("IO_Delay_Enable");
			set => Set("IO_Delay_Enable", value);
		}

		public static string IO_Delay_Desired_Key;
		public double IO_Delay_Desired
		{
			get => Get<double>("IO_Delay_Desired");
			set => Set("IO_Delay_Desired", value);
		}

		/// <summary>The PLL view's name for the desired I/O delay.</summary>
		[XmlIgnore]
		public double IO_Delay
		{
			// Alias kept out of the XML; reads and writes go straight to IO_Delay_Desired.
			get => IO_Delay_Desired;
			set => IO_Delay_Desired = value;
		}

		/// <summary>The DCO frequencies of the design's plan, one a PLL (null without a plan), as the PLL view watches them.</summary>
		[XmlIgnore]
		public Com.ValmeRix.Timing.Device.FrequencyPlan.RationalFractionList Fdco_List => Design.Plan?.Fdco;

		public static string IO_Delay_Untrimmed_Key;
		public double IO_Delay_Untrimmed
		{
			get => Get<double>("IO_Delay_Untrimmed");
			set => Set("IO_Delay_Untrimmed", value);
		}

		/// <summary>
		/// Allows up to 3 either side of the untrimmed value, in the units the trim trace logs as
		/// ps. An untrimmed 1.2 gives [-1.8, 4.2]; a NaN untrimmed value gives NaN bounds, so every
		/// comparison fails and any desired value is out of range.
		/// </summary>
		public Range<double> IO_Delay_Range => new Range<double>(IO_Delay_Untrimmed - 3, IO_Delay_Untrimmed + 3);

		public static double IO_Delay_Allowed_Trim_Offset;

		/// <summary>
		/// Per-instance Fpfd limit for I/O delay: Check warns above it and Write_IO_Delay leaves
		/// the delay disabled above it.
		/// </summary>
		RationalFraction IO_Delay_Max_Fpfd = new RationalFraction(32E3);


		/// <summary>
		/// The amount to add or subtract when applying IO Delay to register values.
		/// </summary>
		public double IO_Delay_Offset
		{
			get
			{
				// Zero when I/O delay is off; otherwise desired minus untrimmed, e.g. 2.5 - 1.2 =
				// 1.3, which Write_IO_Delay scales into a register count.
				if (IO_Delay_Enable == false)
					return 0;

				return IO_Delay_Desired - IO_Delay_Untrimmed;
			}
		}

		/// <summary>
		/// Feature availability comes from Design.Meta for this PLL's index; where the feature is
		/// missing, the user's enable flag is ignored.
		/// </summary>
		public bool Is_IO_Delay_Used
		{
			get
			{
				if (Is_Feature_Available(Si538xPLLFeature.IODelay))
					return IO_Delay_Enable;
				return false;
			}
		}
		public bool Is_IO_Delay_Valid
		{
			get
			{
				// Unused I/O delay always counts as valid; otherwise the same inclusive range test
				// that Check applies.
				if (Is_IO_Delay_Used == false)
					return true;

				return IO_Delay_Desired >= IO_Delay_Range.Min
					&& IO_Delay_Desired <= IO_Delay_Range.Max;
			}
		}

		public bool Is_Holdover_Bandwidth_Used
		{
			// Holdover bandwidth matters only when ramping is disabled and the feature exists for
			// this PLL.
			get => Ramp_Mode == Si538xRampMode.Disabled
				? Design.Meta.Is_PLL_Feature_Available(Si538xPLLFeature.HoldoverBandwidth, Index)
				: false;
		}
		/// <summary>
		/// The ramp-rate codes are used only when ramping is on and the register map is revision C
		/// or later; Write checks this before sending HO_RAMP_RATE and RAMP_STEP_ADJ.
		/// </summary>
		public bool Is_Ramp_Rate_Used => Ramp_Mode == Si538xRampMode.Disabled ? false : Design.Regmap_Revision_For_Write >= Si538xRegmapRevision.C;
		/// <summary>
		/// True only for PLL B on Si5380 or Si5381; Check adds a hitless switching warning for it,
		/// and the constructor leaves hitless switching off for the same PLL.
		/// </summary>
		public bool Is_Wireless_PLLB => Design.Arch_ID switch
		{
			Si538xArchID.Si5380 or
			Si538xArchID.Si5381 => ID == Si538xPLLID.B,
			_ => false,
		};

		public Si538xLoopBandwidthTableType Bandwidth_Table_Type(Si538xLoopBandwidthTableUse use)
		{
			// Passes straight through to the plan with this PLL's index, so Design.Plan must not
			// be null here.
			return Design.Plan.Bandwidth_Table_Type(use, Index);
		}
		#endregion


		public static string OLPD_Gain_Key;
		public int? OLPD_Gain
		{
			get => Get<int?>("OLPD_Gain");
			// Null means no override, so OLPD_Gain_Actual falls back to OLPD_Gain_Default; any
			// change triggers a bandwidth recalculation once the design is ready.
			set
			{
				if (Set("OLPD_Gain", value))
					if (Design?.Is_Constructing_Or_Deserializing == false)
						Calc_Bandwidth();
			}
		}

		public int OLPD_Gain_Actual => OLPD_Gain ?? OLPD_Gain_Default;

		public int OLPD_Gain_Default
		{
			get
			{
				// Every loop other than 1 uses gain 1; the architecture and part tables below
				// apply only to loop 1.
				if (Loop != 1)
					return 1;

                switch (Design.Arch_ID)
                {
                    case Si538xArchID.Si5340:
                    case Si538xArchID.Si5341:
                        return 1;
                    case Si538xArchID.Si5348:
                        return 8;
                }

                switch (Design.Part_ID)
                {
                    case PartID.Si5356A:
                    case PartID.Si5356B:
                        return 1;
                    case PartID.Si5356C:
                    case PartID.Si5356D:
                        return 8;

                    case PartID.Si5351A:
                    case PartID.Si5351B:
                    case PartID.Si5351C:
                    case PartID.Si5353A:
                        // XTAL mode gives 1, any other XA/XB mode gives 8.
                        return Design.Config.XA_XB.Mode == Si538xXAXBConfig.ModeID.XTAL ? 1 : 8;

                    // Loop 1 on any part not listed throws, so OLPD_Gain_Actual throws there.
                    // Check evaluates the default only when OLPD_Gain has a value, because the
                    // pattern match fails first on null.
                    default:
                        throw new NotImplementedException();
                }
            }
		}



		public static string Fzero_Scale_Key;
		public int Fzero_Scale
		{
			get => Get<int>("Fzero_Scale");
			set
			{
				// A changed scale triggers a bandwidth recalculation once the design is ready.
				if (Set("Fzero_Scale", value))
					if (Design?.Is_Constructing_Or_Deserializing == false)
						Calc_Bandwidth();
			}
		}
		public int Fzero_Scale_Actual
		{
			get
			{
				// The stored scale matters only with advanced wireless enabled; otherwise 1 is
				// used. Check warns once the stored value reaches 64 under that setting.
				if (Design.Meta.Enable_Advanced_Wireless == false)
					return 1;
				return Fzero_Scale;
			}
		}


		/// <summary>
		/// Parameterless constructor used for deserialization. It takes no design or index, so
		/// bandwidths, holdover times and the ramp rate stay at zero until Assign_Design_To_Config
		/// fills them in.
		/// </summary>
		public Si538xPLLConfig() : base()
		{
			Sync_Holdover_Bandwidth_To_Nominal_Bandwidth = true;
			Holdover_Preserve_History = true;
			Fine_Hitless_Switching = true;
			Ramp_At_Initialization = true;
			Fzero_Scale = 1;
		}

		/// <summary>
		/// Index is set first because Loop, ID and both default bandwidths depend on it, and
		/// nominal bandwidth precedes fastlock so the defaults are in order. Hitless switching
		/// starts off only for PLL B on Si5380 and Si5381, and ramping defaults come last.
		/// </summary>
		public Si538xPLLConfig(Si538xDesign design, int pll_index)
			: base(design)
		{
			//------ INITIALIZE ------
			Index = pll_index;

			//------ BANDWIDTH ------
			Bandwidth = Default_Bandwidth;

			//------ FASTLOCK ------
			Fastlock_Enable = true;
			// The fastlock default is always at least the nominal default, e.g. 100 then 1000, so
			// a fresh PLL passes Check's fastlock list.
			Fastlock_Bandwidth = Default_Fastlock_Bandwidth;

			//------ HOLDOVER STUFF ------
			Sync_Holdover_Bandwidth_To_Nominal_Bandwidth = true;
			Fine_Hitless_Switching = true;

			Holdover_Preserve_History = true;

			//------ HOLDOVER ------
			Set_Default_Holdover_Times();

			//------ INPUT CLOCK SELECT ------
			Input_Clock_Select = new Si538xInputClockSelect(design, pll_index);

			//------ H/W SWITCHING ------
			Inputs = new Si538xClockInputPLLConfigList(design, pll_index);

			//------ OTHER ------
			Fzero_Scale = 1;

			//------ HITLESS SWITCHING ------
			if (ID == Si538xPLLID.B && (design.Arch_ID == Si538xArchID.Si5380 || design.Arch_ID == Si538xArchID.Si5381))
				Hitless_Switching = false;
			else
				Hitless_Switching = true;

			//------ RAMPING ------
			Set_Default_Ramping();
		}

		#region -------------------- DESIGN CHECK --------------------

		/// <summary>
		/// Runs a full Check with incomplete data not ignored on every read.
		/// </summary>
		public bool Is_Valid => Check(false).Num_Errors == 0;
		public bool Is_Used
		{
			// Si5348A treats index 2 as unused, and Si5347A treats indexes 0 and 2 as unused. On
			// multi-PLL parts, a PLL with no assigned inputs and free run off is unused, except
			// Si5348 loop 1. Single-PLL parts are used unless listed.
			get
			{
				if (Design.Part_ID == PartID.Si5348A)
					if (Index == 2)
						return false;
				if (Design.Part_ID == PartID.Si5347A)
					if (Index == 0 || Index == 2)
						return false;
				if (Design.Part.Num_PLLs != 1)
					if (Inputs.Num_Assigned <= 0)
						if (Free_Run_Enable == false)
							return Design.Arch_ID == Si538xArchID.Si5348 && Loop == 1;
				return true;
			}
		}

		public bool Is_Available => Design.Meta.Is_PLL_Available(Index);
        /// <summary>
        /// Feature availability is decided by Design.Meta for this PLL's index.
        /// </summary>
        public bool Is_Feature_Available(Si538xPLLFeature feature)
        {
			return Design.Meta.Is_PLL_Feature_Available(feature, Index);
        }

		/// <summary>
		/// Only Input_Clock_Select receives ignore_incomplete_data_entry. PLLs with a 1 Hz input,
		/// Si5341 designs and free-running PLLs report only the input-select result; unavailable or
		/// unused PLLs stop next. Checks that read Design.Plan are tagged PlanCalc.After and run
		/// only with a plan that has no error.
		/// </summary>
		public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
		{
			var dcr = new DesignCheckResult();

			dcr.Add(ignore_incomplete_data_entry, Input_Clock_Select);

			if (Has_1Hz_Input || Design.Arch_ID == Si538xArchID.Si5341 || Free_Run_Enable)
				return dcr;

			if (!Is_Available || !Is_Used)
				return dcr;

			// Exact equality with 0.001, the smallest entry in Bandwidth_Choices, which only
			// Si5348 ranges allow.
			if (Bandwidth == 0.001)
				dcr.Add_Warning(PlanCalc.None, "Nominal Bandwidth for {0} is set to 1 mHz, which probably won't work for those wandering about it's useful to see whether or not it actually does work. Use higher values for good performance.",
								User_Name);

			if (Is_Hitless_Switching_Used)
			{
				var enabled_inputs = Inputs.Where(p => p.Assigned && p.Clock.Is_Enabled);
				// Only inputs that are both assigned and enabled count. Below revision D any
				// CMOS-only input among them is an error; from revision D on it becomes a warning,
				// and only when more than four inputs are enabled.
				var cmos_inputs = enabled_inputs.Where(p => p.Clock.Is_CMOS_Only);

				if (cmos_inputs.Any())
				{
					var clock_count_text = ((double)cmos_inputs.Count()).To_Count_String("this clock");
					var clock_list = cmos_inputs.Select(p => p.Name).join(", ");

					if (Design.Regmap_Revision_For_Write < Misc.Si538xRegmapRevision.D)
						dcr.Add_Error(PlanCalc.None, "It's not legal to have hitless switching enabled when the desired input clock switches with {1}." +
										Environment.NewLine + "Either disable H/W Switching, or configure the two clocks for {2}.  The error is for {0}.",
										User_Name, clock_count_text, clock_list);
					else if (enabled_inputs.Count() > 4)
						dcr.Add_Warning(PlanCalc.None, "Changing input clocks that are {1} from the pool of possibilities used by {0}.  The affected input clocks {2} can cause a brief pause in the outputs (with no change in their frequency but some shift in their phase) when setting registers.  One way to avoid this is to disable hitless switching in {0}.",
										User_Name, clock_count_text, clock_list).Footnote = "To remove the pause without having to disable hitless switching on this PLL, you can disable hitless switching on any of the other PLLs that might use those clocks, since the problem occurs on ALL PLLs for 5358x devices and the response time is so fast that you won't have time to switch to a backup clock.  If you can disable hitless switching on all PLLs that use those clocks, then you won't see the pause.";
				}
			}

			// Membership is exact, so a bandwidth of 50 or any value outside the current range,
			// for example after a PiCal restriction to 100, is an error.
			if (!Bandwidth_Values.Contains(Bandwidth))
				dcr.Add_Error(PlanCalc.None, "The Nominal Bandwidth for {0} is not listed as a valid value!  The Nominal Bandwidth was set to {1}.  This will also prevent calculations.",
								User_Name, Bandwidth.To_Display_String());

			if (!Fastlock_Bandwidth_Values.Contains(Fastlock_Bandwidth))
				dcr.Add_Error(PlanCalc.None, "The Fastlock Bandwidth is not listed as a valid value!  The Fastlock Bandwidth was set to {1} for {0} but this isn't possible given the Nominal Bandwidth for this PLL.  This will also prevent calculations.",
								User_Name, Fastlock_Bandwidth.To_Display_String());

			if (Design.Regmap_Revision_For_Write >= Si538xRegmapRevision.C)
				if (!Holdover_Bandwidth_Values.Contains(Holdover_Bandwidth))
					dcr.Add_Error(PlanCalc.None, "The given value for Holdover Bandwidth is not valid for {0}.  Holdover Bandwidth was set to {1} but this isn't possible given the Nominal Bandwidth for this PLL.  This will also prevent calculations.",
									User_Name, Holdover_Bandwidth.To_Display_String());

			// Si5348 loop 1 is exempt from the 100x fastlock warning and gets its own checks
			// below. Elsewhere, nominal 10 with fastlock 2000 warns because 2000 > 1000.
			var exception = Design.Arch_ID == Si538xArchID.Si5348 && Loop == 1;
			//---------------
			if (Fastlock_Bandwidth > (100 * Bandwidth) && exception == false)
			{
				dcr.Add_Warning(PlanCalc.None, "Fastlock Bandwidth is set more than 100x greater than Nominal Bandwidth for {0}, which can lead to undesired clock phase perturbation, depending upon where in its phase cycle the clock is when Fastlock is activated.  This might cause unexpected phase glitches in the outputs that depend on this PLL when Fastlock is activated.",
								User_Name);
			}

			if (exception)
			{
				if (Bandwidth != Default_Bandwidth)
				{
					dcr.Add_Warning(PlanCalc.None, "For 5348 devices, non-default Bandwidth values in PLLB may have issues that we haven't verified. {0}Hz is a safe value.  TestApp hasn't fully tested Bandwidth except when equal to {1}Hz.",
									Default_Bandwidth.To_Display_String(), Default_Bandwidth.To_Display_String());
				}


				// Collects every other used Si5348 loop with no 1 Hz input whose bandwidth is not
				// below this one, plus the FW1pps configuration when its bandwidth is not below
				// this one.
				var used_pllb1s = Design.Config.PLLs.Where(p => p.Is_Used && p.Loop != 1 && p.Bandwidth >= Bandwidth && !p.Has_1Hz_Input).Select(p => p.Name).ToList();

				if (Design.Config.FW1pps is Si538xFW1ppsConfig c)
					if (c.Bandwidth >= Bandwidth)
						used_pllb1s.Add("FW1pps PLLB1");

				if (used_pllb1s.Any())
				{
					string comma_sep_pllb_list = used_pllb1s.join(", ");

					dcr.Add_Warning(PlanCalc.None, "5348 PLLB & PLLB1 can't operate at same time with {0}; Please check PLLB&PLLB1 base requirements (Chapter 5).  The new Si5348 has stricter PLLB/PLLB1 handling; you may not use them both at the same time; you must use them one after the other. Only {1} should be configured at the same time!",
									comma_sep_pllb_list, comma_sep_pllb_list);
				}
			}

			//------ HOLDOVER ------
			if (Holdover_Enable)
			{
				if (!Holdover_Delay_Values.Contains(Holdover_Delay))
					dcr.Add_Error(PlanCalc.None, "Bad Holdover Input Stable Delay for PLL {0}.  The Holdover Input Stable Delay is not a valid value.  Those are listed in the pull-down menu in the Si538x software, since some values depend on the device specific and so can't be hard-coded as constants.",
									User_Name);

				if (!Holdover_Window_Values.Contains(Holdover_Window))
					dcr.Add_Error(PlanCalc.None, "Bad Holdover Input Averaging Interval for PLL {0}.  The Holdover Input Averaging Interval is not a valid value.  Those are listed in the pull-down menu in the Si538x software, since some values depend on the device specific and so can't be hard-coded as constants.",
									User_Name);

				// Delay equal to window is allowed; delay 36 with window 18 is an error.
				if (Holdover_Delay > Holdover_Window)
					dcr.Add_Error(PlanCalc.None, "Holdover window and delay must not overlap for {0}.  The \"Holdover Input Stable Delay\" must be shorter than the \"Holdover Input Averaging Interval\"; " +
								"you can't start measuring the input clock frequency against the reference clock frequency until after the input clock has been qualified as stable for this much time (the window).  The Stable Delay time must fit \"inside\" the Averaging Interval window, so your current values don't work together this way.",
								User_Name);
			}
			else
			{
				// This branch runs only when holdover is off, and that happens only with I/O delay
				// in use on a register map older than revision C, so this warning is then always
				// added.
				if (Is_IO_Delay_Used)
				{
					if (Design.Regmap_Revision_For_Write < Si538xRegmapRevision.E)
					{
						dcr.Add_Warning(PlanCalc.None, "Devices earlier than Si5345 Rev E don't support IO Delay with Holdovers for {0}.  {0} is set to use Holdovers but has the IO Delay option enabled (a non-disruptive method of slightly increasing or decreasing the PLL clock phase against input) but this isn't supported by devices earlier than Si5345 Rev E.  That combination is untestable and therefore unsupported.  Disable Holdover to use IO Delay on these device die revisions.",
										User_Name);
					}
				}
			}


			if (Design.Arch_ID != Si538xArchID.Si5348)
			{
				// Non-Si5348 parts without embedded XA/XB warn at a nominal bandwidth of 0.1 or
				// below.
				if (!Design.Part.Supports_Embedded_XAXB)
				{
					const double wireless_min_supported_bw = 0.100;

					if (Bandwidth <= wireless_min_supported_bw)
						dcr.Add_Warning(PlanCalc.None, "Wireless Bandwidths less than or equal to 0.1Hz can throw this frequency plan out of range for {0}.  {0} is using a Nominal Bandwidth of {1} which may cause straying from the \"embedded XA/XB plan\" that SAW-less requires to not fall out of the Fpfd/2 requirement for PLL to VCO.",
										User_Name, Bandwidth.To_Display_String());

				}
			}

			if (Is_IO_Delay_Used)
			{
				if (Design.Plan != null)
				{
					if (Design.Plan.Has_Error == false)
					{
						//------ GATEKEEPER ------
						bool in_an_if = false;

						//------ HITLESS SWITCHING IN USE ------
						if (Is_Hitless_Switching_Used)
						{
							dcr.Add_Error(PlanCalc.After, "IO Delay and Hitless Switching are both enabled for {0}; This is illegal.  IO Delay can't be used if 1Hz input clocks are present!  This will throw the phase calibration table out of range!",
											User_Name);

							in_an_if = true;
						}

						//------ FPFD 32M ------
						if (in_an_if == false)
						{
							if (RationalFraction.GreaterThan(Design.Plan.Fpfd[Index], IO_Delay_Max_Fpfd))
							{
								dcr.Add_Warning(PlanCalc.After, "IO Delay is not supported when Fpfd is above {1} for {0}.  IO Delay is only supported for Fpfd <= {1}.",
												User_Name, IO_Delay_Max_Fpfd.ToFreqString());

								in_an_if = true;
							}
						}

						//------ OUTER DIV NOT = 2 ------
						if (in_an_if == false)
						{
							if (Design.Plan.M_Outer[Index].Is_Not_Two())
							{
								// The suffix names the PLL only on multi-PLL parts.
								var ststf = Design.Part.Num_PLLs > 1 ? " for PLL" + Name : " for PLL";

								dcr.Add_Error(PlanCalc.After, "Preserve 2nd Downstream M Divider{1} = 2 to use IO Delay for {0}.  Note: This stipulation is artificially imposed by software to guarantee that rising edges align with phase offset settings in register map; The outer divider does NOT have to be 2 for phase offset to work out over PVT.",
												User_Name, ststf);

								in_an_if = true;
							}

							//------ ANY P = 1 ------
							foreach (var a in Assigned_Inputs)
								if (Design.Plan.P[a.Index].Is_Not_Two())
								{
									dcr.Add_Error(PlanCalc.After, "Preserve all M Dividers ({0}) are not set to 1X to use IO Delay.  Note: This stipulation is artificially imposed by software to guarantee that rising edges align with phase offset settings in register map; M Divider[{1}] is set to 1X which is not legal given IO Delay enabled.  Note: The Preserve Divider has to be set to 1X to favor this condition, but it does NOT have to be 1X over PVT, so this would be legal for another mode like Hitless Switching with stable frequencies, based on trimmed phase values after settling time.  However, only this mode is supported here.",
													User_Name, a.Index);

									in_an_if = true;
								}
						}

						//------ RANGE CHECK ------
						if (in_an_if == false)
						{
							// Same inclusive bounds as Is_IO_Delay_Valid, so a NaN untrimmed value
							// reports out of range here.
							if (IO_Delay_Desired < IO_Delay_Range.Min || IO_Delay_Desired > IO_Delay_Range.Max)
							{
								dcr.Add_Error(PlanCalc.After, "IO Delay value out of range for {0}.  The IO Delay given is out of range.  Given = {1}.  Range to choose from is {2} <= Range <= {3}",
												User_Name, IO_Delay_Desired, IO_Delay_Range.Min, IO_Delay_Range.Max);
							}
						}
					}
				}
			}


			//------ LOW BANDWIDTH LIMITS ------
			double a_bw = Design.Arch_ID == Si538xArchID.Si5348 ? 0 : 40;
			// a_bw is 0 for Si5348 and 40 for every other architecture. A nonzero actual bandwidth
			// at or below it triggers the notes: a non-Si5348 design in XTAL mode with an actual
			// 35 gets the warning, while a NaN actual never does because the comparison is false.
			if (Design.Plan != null)
				if (Design.Plan.Has_Error == false && Bandwidth_Actual != 0 && Bandwidth_Actual <= a_bw)
				{
					string qqq = a_bw.To_Display_String();

					if (Design.Arch_ID != Si538xArchID.Si5348)
						if (Design.Config.XA_XB.Mode == Si538xXAXBConfig.ModeID.XTAL)
							dcr.Add_Warning(PlanCalc.After, "<={1} calcs only support XTAL input (f3 compenstation) for {0}. CLK input might result in CLK frequency errors, up to 160ppb at {1}.  Bandwidth = {2}",
											User_Name, qqq, Bandwidth_Actual.To_Display_String(1)).Footnote = "Note: User is getting a frequency deviation error of 27bits for 100% BW settings and as much as 160ppb error at " + qqq + ".  Si538x datasheet says operate above this bandwidth only if using XTAL.  Otherwise, frequency error might be unacceptable to some end-users; however, phase deviations from factory nom might still be fine for your application...";
					if (Design.Arch_ID == Si538xArchID.Si5348)
						if (Loop != 1)
							dcr.Add_Warning(PlanCalc.After, "<={1} calc projections within 1.4% of ideal for {0}; PLLB/PLLB1 have spur/phase noise tradeoffs below {1} (Ref Section 1.1).  Bandwidth = {2}",
											User_Name, qqq, Bandwidth_Actual.To_Display_String(1)).Footnote = "NOTE: Section 1.1 of TESTAPPS-14 (and TESTAPPS-38) footnotes this.";
				}

			if (Design.Plan != null)
				if (Design.Plan.Has_Error == false)
				{
					// Before revision D, hitless switching without I/O delay over more than one
					// HSW-capable input warns when this PLL's Fpfd exceeds 1e6.
					if (!Is_IO_Delay_Used && Is_Hitless_Switching_Used)
						if (Assigned_Inputs.Count(p => p.Supports_HSW) > 1)
						{
							if (Design.Regmap_Revision_For_Write < Misc.Si538xRegmapRevision.D)
							{
								double max_fpfd = 1e6;
								if (RationalFraction.GreaterThan(Design.Plan.Fpfd[Index], max_fpfd))
								{
									dcr.Add_Warning(PlanCalc.After, "Hitless switching is enabled with more than 2 inputs included in the mux pool for {0}.  Frequency = {1}.  These phase artifacts can fall outside of the datasheet time mask during frequency transitions.  Lowering the input frequency to a sub-multiple of 1 MHz will eliminate these glitches.",
													User_Name, max_fpfd.To_Display_String());
								}
							}
						}
                }


			//------ ACTUAL BANDWIDTHS ------
			if (Design.Plan != null)
				if (Design.Plan.Has_Error == false)
				{
					//------ AUTO: FASTLOCK ------
					if (Bandwidth_Actual != 0)
						if (Bandwidth != Fastlock_Bandwidth)
							if (Bandwidth_Actual == Fastlock_Bandwidth_Actual)
								dcr.Add_Warning(PlanCalc.After, "Fastlock Bandwidth for {0} is bigger than the Nominal Bandwidth, but the one given fell out of range and is the same bandwidth.  It isn't possible to set the \"acting\" BW higher than the device can handle for a particular PLL.  {0} specifies nom = {1}Hz and FL BW = {2}Hz, which results in an actual bandwidth of {3}Hz for both.",
												User_Name, Bandwidth.To_Display_String(), Fastlock_Bandwidth.To_Display_String(), Bandwidth_Actual.To_Display_String(3));

					//------ AUTO: BANDWIDTH ------
					if (Bandwidth_Actual != 0)
					{
						// Warns when the actual bandwidth is at most half the request, e.g.
						// nominal 100 with actual 48.
						if (Bandwidth_Actual <= (Bandwidth * 0.5))
							dcr.Add_Warning(PlanCalc.After, "Nominal BW for {0} is {2}Hz but actual BW = {1}Hz!  Nominal Bandwidth must be greater than or equal to the minimum BW for the loop bandwidth calculation equation.  This warning will only work for devices earlier than Rev E.",
											User_Name, Bandwidth_Actual.To_Display_String(2), Bandwidth.To_Display_String(2));
					}
				}

			// Warns only for an explicit override above the default; null never warns and never
			// evaluates the default.
			if (OLPD_Gain is int _OLPD_Gain && _OLPD_Gain > OLPD_Gain_Default)
				dcr.Add_Warning(PlanCalc.After, "When the OLPD Gain Value for {0} is set to {1}, Fastlock behaves differently.  When the device's fastlock feature is activated, the gain in the overdrive looprpump (OLPD) is increased versus normal operation.",
								User_Name, OLPD_Gain);

			if (Is_Wireless_PLLB)
			{
				if (Is_Hitless_Switching_Used)
					dcr.Add_Warning(PlanCalc.None, "Hitless switching for {0} has some outstanding questions in Si538xAPI; use with caution.  Note: The datasheet says this device supports PLLB hitless switching but it's unclear now whether that applies to the \"outer loop\" in the 2-loop architecture, the \"inner loop\" (which is manually activated), or both.  The 2-loop PLL might experience issues that the inner loop doesn't.",
									User_Name)
						.Footnote = "Outer Loop = PLLB & Inner Loop = PLLB1.";
			}

			//------ TEST LIMITS FOR INNER LOOP ------
            if (Design.Arch_ID == Si538xArchID.Si5381)
            {
                // PLLB is taken as PLLs[1] by position, so this block reports the same way
                // whichever PLL Check runs on. It warns when PLLB has inputs and fastlock off
                // while another hitless-switching PLL shares one of its inputs.
                var pllb = Design.Config.PLLs[1];
                var assigned_inputs_pllb = Design.Meta.Assigned_Inputs_PLLB();
                // Other assigned PLLs with hitless switching on that use at least one input also
                // assigned to PLL 1.
                var hsw_plls = Design.Meta.Assigned_PLLs(true, false)
                                    .Where(p => p.Index != 1 && p.Hitless_Switching && p.Assigned_Inputs.Any(i => i.Is_Assigned_To_PLL(1)));
                // The inputs named in the message: PLLB inputs also assigned to some other PLL
                // with hitless switching on.
                var shared_inputs = assigned_inputs_pllb.Where(i => i.PLLs_Assigned_To().Any(p => p.Index != 1 && p.Hitless_Switching));
                if (assigned_inputs_pllb.Any())
                    if (pllb.Fastlock_Enable == false)
                        if (hsw_plls.Any())
                        {
                            string input_list = shared_inputs.Select(p => p.Name).join(", ");
                            string pll_list = hsw_plls.Select(p => p.Name).join(", ");

                            dcr.Add_Warning(PlanCalc.None, "PLLB FW1pps or FW1ppms as Inputs: " + pll_list + " use hitless switching with input clocks " + input_list + " shared with PLLB.  For PLLB FW1pps or FW1ppms as Inputs " + pll_list + " must have Fastlock Enable = Enabled for proper operation.")
                                            .Footnote = "For PLLB FW1pps or FW1ppms as Inputs, please configure PLLB with Fastlock Enable = Enabled for proper operation";
                        }
            }

            //------ FASTLOCK RECOMMENDATION ------
            if (Design.Plan != null)
                if (Design.Plan.Has_Error == false)
                    if (dcr.Num_Errors == 0 && !Fastlock_Enable)
                        if (Bandwidth_Actual <= Recommend_Fastlock_Enabled_When_BW_Less_Than_Or_Equal_To_Value)
                        {
                            // Given only when no error has been recorded so far, fastlock is off
                            // and the actual bandwidth is at or below 20; a NaN actual never
                            // triggers it.
                            string limit = Recommend_Fastlock_Enabled_When_BW_Less_Than_Or_Equal_To_Value.To_Display_String();
                            dcr.Add_Warning(PlanCalc.None, User_Name + " with BW <= " + limit + " does not have fastlock enabled!  Fastlock improves PLL capture time of spurious frequency excursions in recovering the monitored clock.  With such a low BW, fastlock's ability to capture a spurious clock frequency is reduced.  Therefore, the PLL can stay at that frequency for a long time before holdover becomes functional. This warning can be disabled by enabling fastlock for the PLL.");
                        }


            //------ SUBSTEP BUG ------
            if (Design.Meta.Enable_Advanced_Wireless)
                if (Fzero_Scale >= 64)
                    dcr.Add_Warning(PlanCalc.None, string.Format("For Si5380 (HDR Wireless) the User should use F0 on a substep grid 64X chip clock!  The chip clock must be a multiple of {0}X the F0 value due to a datapath issue that allows a higher multiple if LESS than 64 ({0}).", Fzero_Scale));


            //------ EXIT ------
            return dcr;
		}

		/// <summary>
		/// Without an explicit precision, rates below 100 get one decimal and larger ones none, so
		/// 50 shows one decimal and 250 none.
		/// </summary>
		public static string Format_Ramp_Rate(double rate, int? decimal_places = null)
		{
			if (decimal_places == null)
			{
				decimal_places = rate < 100 ? 1 : 0;
			}

			return rate.To_Fixed_String(decimal_places.Value) + " microseconds/volt";
		}

		#endregion

		/// <summary>
		/// The base notification runs first. Property names are compared as literal strings, so
		/// they must match the keys used by the setters; I/O delay inputs recompute the untrimmed
		/// trim, while enable and free-run changes record history.
		/// </summary>
		public override void OnPropertyChanged(string property)
		{
			base.OnPropertyChanged(property);

			if (Design == null)
				return;

			if (property == "IO_Delay_Desired" || property == "IO_Delay_Untrimmed")
			{
				Device_Trim_Updated();
				return;
			}
			if (property == "IO_Delay_Enable")
			{
				Design.Backup_History("Changing IO Delay for an individual PLL");
				return;
			}
			if (property == "Free_Run_Enable")
			{
				Design.Backup_History("Free-Run Enabled");
			}
		}

		#region -------------------- FREQ PLAN STUFF --------------------

		/// <summary>
		/// Design and Index are set first because every default below reads them. A stored holdover
		/// pair of 1 and 10 is replaced by the defaults, since neither value is in its list. Zero
		/// fastlock becomes Default_Bandwidth and zero holdover bandwidth copies Bandwidth. Ramping
		/// and trim are then refreshed against the new plan.
		/// </summary>
		internal virtual void Assign_Design_To_Config(Si538xDesign new_design, int pll_index)
		{
			//------ INITIALIZE ------
			Design = new_design;
			Index = pll_index;

			//------ INPUT CLOCK SELECT ------
			Input_Clock_Select.Design = new_design;
			Input_Clock_Select.PLL_Index = pll_index;

			//------ INPUT CLOCKS ------
			Inputs.Assign_Design_To_Config(new_design, pll_index);

			//------ HOLDOVER STUFF ------
			if (Holdover_Delay == 1)
				if (Holdover_Window == 10)
					Set_Default_Holdover_Times();

			//------ DEFAULTS KICK IN ------
			if (Fastlock_Bandwidth == 0)
				Fastlock_Bandwidth = Default_Bandwidth;

			if (Holdover_Bandwidth == 0)
				Holdover_Bandwidth = Bandwidth;

			//------ STYLING ------
			Sync_Holdover_Bandwidth_To_Nominal_Bandwidth_Changed();

			//------ RAMPING ------
			if (Holdover_Exit_Ramp_Rate == 0)
				Set_Default_Ramping();

			// Rates outside Ramp_Rates fall back to 50, which the list contains as 5 x 10.
			if (!Ramp_Rates.Contains(Holdover_Exit_Ramp_Rate))
				Holdover_Exit_Ramp_Rate = 50;

			//------ FREQ PLAN ACTUAL VALUES ------
			if (new_design.Plan != null)
			{
				// Each actual value is read from the plan's list at this PLL's index, giving NaN
				// when the list is missing, too short or has a null entry.
				Bandwidth_Actual			= Get_Actual_Bandwidth		(new_design.Plan.Bandwidth_Nominal);
				Fastlock_Bandwidth_Actual	= Get_Actual_Bandwidth		(new_design.Plan.Bandwidth_Fastlock);
				Holdover_Bandwidth_Actual	= Get_Actual_Bandwidth		(new_design.Plan.Bandwidth_Holdover);

				//------ RAMP RATE ------
				Holdover_Exit_Ramp_Rate_Changed();
			}

			//------ OTHER ------
			Device_Trim_Updated();
		}

		/// <summary>
		/// If true, will copy nominal bandwidth into holdover bandwidth.
		/// </summary>
		void Sync_Holdover_Bandwidth_To_Nominal_Bandwidth_Changed()
		{
			// Copies only in this direction: with sync on, holdover follows nominal, and the
			// holdover setter may then recalculate.
			if (Sync_Holdover_Bandwidth_To_Nominal_Bandwidth)
				Holdover_Bandwidth = Bandwidth;
		}

		/// <summary>
		/// With a usable plan, the plan computes the values for this PLL and the event is raised;
		/// without one, only history is recorded and the actual values stay as they were. Any
		/// exception is logged and all three actual values become NaN, so UI and checks see no
		/// result instead of stale numbers.
		/// </summary>
		void Calc_Bandwidth()
		{
			try
			{
				//------ CALL LIBRARY TO UPDATE THE ACTUAL BW VALUE ------
				if (Design != null)
				{
					if (Design.Plan != null)
					{
						if (Design.Plan.Has_Error == false)
						{
							Design.Plan.Calc_Bandwidth(this);
							//------ RAISE NOTIFY TO REDRAW BANDWIDTH ACTUAL FLOAT BOX ------
							Raise_Bandwidth_Recalculated();
							return;
						}
					}
				}

				Design?.Backup_History("Calc_Bandwidth");
			}
			catch(Exception ex)
			{
				ex.Log("Error Calculating Bandwidth.");
				Bandwidth_Actual			= double.NaN;
				Fastlock_Bandwidth_Actual	= double.NaN;
				Holdover_Bandwidth_Actual	= double.NaN;
				
				Raise_Bandwidth_Recalculated();
			}
		}

		/// <summary>
		/// Like Calc_Bandwidth, but a failure is only logged and Holdover_Exit_Ramp_Rate_Actual
		/// keeps its previous value.
		/// </summary>
		internal void Holdover_Exit_Ramp_Rate_Changed()
		{
			try
			{
				if (Design != null)
				{
					if (Design.Plan != null)
					{
						if (Design.Plan.Has_Error == false)
						{
							Calc_Exit_Ramp_Rate();
							return;
						}
					}
				}

				//------ NO USABLE PLAN -> BACKUP HISTORY ------
				Design?.Backup_History("Holdover_Exit_Ramp_Rate_Changed");
				
			}
			catch (Exception ex)
			{
				ex.Log("Error Calculating Exit Ramp Rate.");
			}
		}

		/// <summary>
		/// Calculates the actual exit ramp rate from what user asked for.
		/// </summary>
		void Calc_Exit_Ramp_Rate()
		{
			//------ SEARCH ALL REGISTER COMBINATIONS ------
			double HO_RAMP_STEP_ADJ_LIMIT = Holdover_Exit_Ramp_Rate <= 2.9 ? 1 : Holdover_Exit_Ramp_Rate <= 45 ? 16 : double.MaxValue;

			// The limit set above caps the step-adjust value: a request at or below 2.9 allows
			// only 1, 0.25 and 0.5; at or below 45 also 4 and 16; above that all eight. Every
			// HO_RAMP_RATE code is tried with each allowed step adjust, and since step adjust 1
			// always passes, results is never empty.
			var results = new List<RampRate>();

			for (byte HO_RAMP_RATE = 0; HO_RAMP_RATE < HO_RAMP_RATES.Length; HO_RAMP_RATE++)
			{
				var ho_ramp_rate = HO_RAMP_RATES[HO_RAMP_RATE];
				for (byte RAMP_STEP_ADJ = 0; RAMP_STEP_ADJ < RAMP_STEP_ADJS.Length; RAMP_STEP_ADJ++)
				{
					var ramp_step_adj = RAMP_STEP_ADJS[RAMP_STEP_ADJ];

					if (ramp_step_adj > HO_RAMP_STEP_ADJ_LIMIT)
						continue;
					
					// rate = Fvco / HO_RAMP_RATES[i] x RAMP_STEP_ADJS[j] x 1e3 / 2^30. With an
					// Fvco of 13.5e9, code 0 (9216) and step 1 this is about 1.364, so a request
					// of 50 picks a much larger combination.
					var rate = Design.Plan.Fvco.GetDoubleFraction() / ho_ramp_rate * ramp_step_adj * 1e3 / Math.Pow(2, 30);

					// The selection below keeps the candidate with the smallest absolute error,
					// and on a tie the smaller step-adjust value; OrderBy is stable, so remaining
					// ties keep loop order.
					results.Add(new RampRate
					{
						Rate			= rate,
						Error			= Math.Abs(rate - Holdover_Exit_Ramp_Rate),
						HO_RAMP_RATE	= HO_RAMP_RATE,
						RAMP_STEP_ADJ	= RAMP_STEP_ADJ,
					});
				}
			}

			//------ JUST GET THE ONE WE WANT ------
			Holdover_Exit_Ramp_Rate_Actual = results.OrderBy(p => p.Error).ThenBy(p => RAMP_STEP_ADJS[p.RAMP_STEP_ADJ]).First();
		}

		/// <summary>
		/// Returns NaN when the list is null, has no entry at this index (a two-entry list with
		/// Index 2), or that entry is null.
		/// </summary>
		double Get_Actual_Bandwidth(Si538xLoopBandwidthList bandwidth_list)
		{
			if (bandwidth_list == null)
				return double.NaN;

			if (bandwidth_list.Count <= Index)
				return double.NaN;
			if (bandwidth_list[Index] == null)
				return double.NaN;

			return bandwidth_list[Index].Actual_Bandwidth;
		}

		#endregion


		#region -------------------- WINDOW AND TIME DEFAULTS --------------------

		/// <summary>
		/// Defaults that are in both value lists and keep delay below window.
		/// </summary>
		void Set_Default_Holdover_Times()
        {
			Holdover_Delay = 2;
			Holdover_Window = 9;
		}
		#endregion


		protected override bool Resend_NotifyPropertyChanged_To_Collection(string property_name)
		{
			// Changes to the three actual-bandwidth values are not forwarded to the owning
			// collection; every other property goes to the base decision.
			if (property_name == Bandwidth_Actual_Key || property_name == Fastlock_Bandwidth_Actual_Key || property_name == Holdover_Bandwidth_Actual_Key)
				return false;

			return base.Resend_NotifyPropertyChanged_To_Collection(property_name);
		}

		/// <summary>
		/// HOExitOnly with 50 per microseconds/volt; assigning the rate also recomputes the actual
		/// register combination.
		/// </summary>
		void Set_Default_Ramping()
		{
			Ramp_Mode = Si538xRampMode.HOExitOnly;
			Holdover_Exit_Ramp_Rate = 50;
		}

		/// <summary>
		/// Both bounds are inclusive: min 20 and max 4000 keep 20 and 4000.
		/// </summary>
		protected double[] Make_Bandwidth_Values(double min, double max)
		{
			return Bandwidth_Choices
					.Where(p => p >= min && p <= max)
					.ToArray();
		}

		internal void Raise_Bandwidth_Recalculated()
		{
			BandwidthRecalculated?.Invoke(this, new EventArgs());
		}

		#region -------------------- REGISTER WRITES --------------------

		/// <summary>
		/// Without I/O delay in use, assigned outputs, assigned inputs or an error-free plan, the
		/// untrimmed value is NaN, which makes IO_Delay_Range NaN and keeps Write_IO_Delay from
		/// enabling the delay.
		/// </summary>
		internal void Device_Trim_Updated()
		{
			//------ BAIL IF NO DESIGN ------
			if (Is_IO_Delay_Used == false || Assigned_Outputs.Any() == false || Assigned_Inputs.Any() == false || Design.Plan == null || Design.Plan.Has_Error)
			{
				IO_Delay_Untrimmed = double.NaN;
				return;
			}

			//------ DETERMINE USED OUTPUT TYPE ------
			var a = Assigned_Outputs.Count(p => p.Format.Is_Differential);
			var b = Assigned_Outputs.Count(p => p.Format.Is_LVCMOS);

			double ps_offset;
			double ps_diff = 0.58;
			double ps_lvc = 1.42;

			// All-differential outputs use 0.58, all-LVCMOS use 1.42, and mixed or neither use
			// their mean, 0.98. Outputs that are neither type are not counted in either a or b.
			if (a > 0 && b == 0)
				ps_offset = ps_diff;
			else if (b > 0 && a == 0)
				ps_offset = ps_lvc;
			else
				ps_offset = (ps_diff + ps_lvc) / 2;

			//------ CALCULATE TRIM ------
			try
			{
				// ref_MHz holds this PLL's Fpfd, pfd_MHz the plan's Fvco and M_MHz this PLL's
				// Fdco, all in MHz; the trace line labels them FREF, FPFD and FVCO_3.
				var ref_MHz = Design.Plan.Fpfd[Index].GetDoubleFraction() / 1E6;
				var pfd_MHz = Design.Plan.Fvco.GetDoubleFraction() / 1E6;
				var M_MHz = Design.Plan.Fdco[Index].GetDoubleFraction() / 1E6;

				var M_2 = pfd_MHz / M_MHz;
				var M_1 = M_MHz / ref_MHz;

				Log.Trace("Si538x Device_Trim_Updated for '{0}' ...", User_Name);
				Log.Trace("  FREF = {0:#,##0.0}; FVCO_3 = {1:#,##0.0}; FPFD = {2:#,##0.0}; IHS_RATIO = {3:#,##0.00}; FVCO_2 = {4:#,##0}", ref_MHz, M_MHz, pfd_MHz, M_1, M_2, ps_offset);

				var ho_fout = Math.Round(0 * 0.008 / ref_MHz, 2);

				var ps_ho_out_range = 0.001 * ho_fout * 4 / (ref_MHz * 1000) + ps_offset;

				// P1HS is the wrap length for the trim: nominal_trim is reduced into [0, P1HS),
				// then anything above half is shifted down by one P1HS. With P1HS 40, a nominal 95
				// becomes 15 and stays, while 70 becomes 30 and then -10.
				var P1HS = 1000 / ref_MHz;
				// MS is the smallest integer with MS x M_1 above 13, so tfp_HSdiv is positive: M_1
				// = 4 gives MS = 4 and tfp_HSdiv = 3, and M_1 = 13 gives MS = 2 and 13.
				var MS = Math.Floor(13 / M_1) + 1;
				var tfp_HSdiv = MS * M_1 - 13;

				var tdc_HSdiv = 1000 * tfp_HSdiv / M_MHz;
				var tdc_NCO = 1000 * (M_MHz / ref_MHz - 11) / M_MHz;
				var nominal_trim = ps_ho_out_range + tdc_HSdiv - tdc_NCO;
				var positive_nominal_trim = nominal_trim - Math.Floor(nominal_trim / P1HS) * P1HS;
				var negative_nominal_trim = positive_nominal_trim > P1HS / 2 ? positive_nominal_trim - P1HS : positive_nominal_trim;

				// Stored through Round_To_Digits(1); setting it raises a property change that
				// OnPropertyChanged routes back into this method.
				IO_Delay_Untrimmed = negative_nominal_trim.Round_To_Digits(1);
				Log.Trace("  Nominal Trim = {0} ps", IO_Delay_Untrimmed);
			}
			catch (Exception ex)
			{
				ex.Log("Unable to compute IO Delay Untrimmed value for {0}.", User_Name);

				IO_Delay_Untrimmed = double.NaN;
			}
		}

		/// <summary>
		/// Unavailable PLLs write nothing. Si5341 writes only input clock selection, and unused
		/// PLLs only disable their LOL clock; both return before Write_IO_Delay. Every other path
		/// ends with the I/O delay.
		/// </summary>
		public void Write(Si538xEasyDUT edut)
		{
			//------ BAIL ------
			if (Is_Available == false) return;

			edut.Debug("Si538x write_collection_pll(\"{0}\") ...", User_Name);

			//------ SPECIAL CASE: 5341 ------
			if (Design.Arch_ID == Si538xArchID.Si5341)
			{
				Input_Clock_Select.Write(Index, edut);
				return;
			}

			//------ IF PLL NOT USED, THEN DISABLE IT ------
			if (!Is_Used)
			{
				edut.Set_LOL_Clock_Enable(Index, false);
				return;
			}
			// Fastlock is written off whenever a 1 Hz input is assigned, whatever the user chose.
			edut.Set_LOL_Clock_Enable(Index, true);

			//------ NON-SPECIAL REGISTERS ------
			edut.Set_PLL_Fastlock_Enable(Index, !Has_1Hz_Input && Fastlock_Enable);

			if (Design.Meta.Is_PLL_Feature_Available(Si538xPLLFeature.FreeRun, Index))
				edut.Set_PLL_Holdover_Forced(Index, Free_Run_Enable);

			// Si5348 loop 1 is forced to manual, register-selected switching on the REF input and
			// skips input selection, priorities and ramping; its limits are written from revision
			// D on.
			if (Design.Arch_ID == Si538xArchID.Si5348 && Loop == 1)
			{
				//------ SPECIAL: 5348 PLLB ------
				edut.Set_Input_Switch_Mode(Index, Si538xEasyDUT.InputClockSwitchMode.Manual);
				edut.Set_Input_Switch_Manual_Mode(Si538xEasyDUT.ManualInputSelectMode.Register);
				edut.Set_Input_Manual_Select_Clock(1, Si538xInputPortID.REF);
				edut.Set_Input_Auto_Select_OOF_Enable(1, 3, false);

				if (Design.Regmap_Revision_For_Write >= Si538xRegmapRevision.D)
					Write_PLLB_Limits(edut);
			}
			else
			{
				// A 1 Hz input forces holdover on and hitless switching off and skips the
				// free-run-dependent block, but input selection and ramp checks still follow.
				if (Has_1Hz_Input)
				{
					edut.Set_PLL_Holdover_Enable(Index, true);
					edut.Set_PLL_Hitless_Switching_Enable(Index, false);
				}
				else
				{
					if (!Free_Run_Enable)
					{
						//------ DEVICE SUPPORT CHECK ------
						if (Supports_Hitless_Switching)
							edut.Set_PLL_Hitless_Switching_Enable(Index, Is_Hitless_Switching_Used);

						//------ HOLDOVER ------
						edut.Set_PLL_Holdover_Enable				(Index, Holdover_Enable);

						if (Holdover_Enable)
						{
							edut.Set_PLL_Holdover_Average_Time_Fuzzy(Index, Holdover_Window);
							edut.Set_PLL_Holdover_Delay_Time_Fuzzy(Index, Holdover_Delay);
							if (Design.Plan != null && Design.Plan.Has_Error == false)
							{
								edut.Set_PLL_Holdover_Settle_Time(Index, Design.Plan.Fpfd[Index]);
							}
						}

						// From revision D with a usable plan, Si5345-type PLLs get the fixed-field
						// limits and all others the per-name limits.
						if (Design.Regmap_Revision_For_Write >= Si538xRegmapRevision.D)
							if (Design.Plan != null && Design.Plan.Has_Error == false)
								if (Design.Meta.PLL_Type(Index) == Si538xPLLType.Si5345)
									Write_PLLB_Limits(edut);
								else
									Write_5347_RevC0_Limits(edut);
					}
				}


				//------ INPUT CLOCK SELECT ------
				Input_Clock_Select.Write(Index, edut);

				//------ INPUT CLOCK PRIORITY ------
				var auto_order = Input_Clock_Select.Reference_Clock_Select == Si538xInputClockSelect.SelectMode.Automatic;

				// Automatic selection renumbers DUT priorities 1, 2, ... in Priority order over
				// assigned, enabled inputs only. With Priority 2, 5 and 1 and the priority-5 input
				// unassigned, Priority 1 gets 1 and Priority 2 gets 2; the unassigned input keeps
				// its old DUT_Priority.
				if (auto_order)
				{
					int next_dut_priority = 1;
					foreach (var t in Inputs.OrderBy(p => p.Priority).Where(p => p.Assigned && p.Clock.Is_Enabled).ToList())
						t.DUT_Priority = next_dut_priority++;
				}

				//------ INPUT CONFIG ------
				foreach (var p in Inputs)
					p.Write(Index, auto_order, edut);

				//------ OOF & LOS MSK ------
				if (Design.Regmap_Revision_For_Write >= Si538xRegmapRevision.C)
				{
					// Sets bits 0 and 1 of both mask fields only for revisions C to E, PLL D, more
					// than four LOS-monitorable inputs, non-automatic selection and IN3 or IN4
					// assigned.
					if (Design.Regmap_Revision_For_Write <= Si538xRegmapRevision.E)
					{
						if (ID == Si538xPLLID.D)
						{
							if (Design.Meta.Num_Inputs_LOS_Monitorable > 4)
							{
								if (Input_Clock_Select.Reference_Clock_Select != Si538xInputClockSelect.SelectMode.Automatic)
								{
									if (Assigned_Inputs.Any(p => p.Index == 3 || p.Index == 4))		// IN3 or IN4
									{
										edut.Set_Bit(Si5380Field.OLD_LOS_MSK, 0, 1);
										edut.Set_Bit(Si5380Field.OLD_LOS_MSK, 1, 1);

										edut.Set_Bit(Si5380Field.OLD_OOF_MSK, 0, 1);
										edut.Set_Bit(Si5380Field.OLD_OOF_MSK, 1, 1);

									}
								}
							}
						}
					}
				}

				//------ RAMP TO ------
				if (Design.Regmap_Revision_For_Write >= Si538xRegmapRevision.C)
				{
					if (!Has_1Hz_Input)
					{
						if (!Free_Run_Enable)
						{
							// Register names are built from Name, so PLL B writes fields such as
							// OPLLB_HO_RAMP_RATE; these writes need revision C or later, no 1 Hz
							// input and free run off.
							if (Holdover_Exit_Ramp_Rate_Actual != null)
							{
								if (Is_Ramp_Rate_Used)
								{
									edut.Set($"OPLL{Name}_HO_RAMP_RATE", Holdover_Exit_Ramp_Rate_Actual.HO_RAMP_RATE);
									edut.Set($"OPLL{Name}_RAMP_STEP_ADJ", Holdover_Exit_Ramp_Rate_Actual.RAMP_STEP_ADJ);
								}
							}

							edut.Set($"OPLL{Name}_STEP_SKIP_DIS", 1);
							edut.Set($"OPLL{Name}_EXT_RAMP_START", 0);

							//------ MODE -> ON_HOLDOVER, TO_HOLDOVER_INPUT, RAMP_START ------
							bool RAMP_ENABLE, TO_HOLDOVER, TO_HOLDOVER_INPUT;

							// InputSwitchAndHOExit ramps on input switch and on holdover exit;
							// HOExitOnly only on exit. Both take the input-only flag from
							// Ramp_At_Initialization, and Disabled clears all three. Any other
							// mode throws, so Write stops before Write_IO_Delay.
							switch (Ramp_Mode)
							{
								case Si538xRampMode.InputSwitchAndHOExit:
									RAMP_ENABLE = true;
									TO_HOLDOVER = true;
									TO_HOLDOVER_INPUT = Ramp_At_Initialization;
									break;
								case Si538xRampMode.HOExitOnly:
									RAMP_ENABLE = true;
									TO_HOLDOVER = false;
									TO_HOLDOVER_INPUT = Ramp_At_Initialization;
									break;
								case Si538xRampMode.Disabled:
									RAMP_ENABLE = false;
									TO_HOLDOVER = false;
									TO_HOLDOVER_INPUT = false;
									break;
								default:
									throw new Exception("Invalid Ramp Mode.");
							}

							edut.Set($"OPLL{Name}_RAMP_DIS", !RAMP_ENABLE);
							edut.Set($"OPLL{Name}_RAMP_TO_HOLDOVER_MODE_ON_INPUT_SWITCH", TO_HOLDOVER);
							edut.Set($"OPLL{Name}_RAMP_TO_HOLDOVER_MODE_INPUT_ONLY", TO_HOLDOVER_INPUT);
							edut.Set($"OPLL{Name}_PRESERVE_HIST", Holdover_Preserve_History);
							// RAMP_START is written after the mode and history fields.
							edut.Set($"OPLL{Name}_RAMP_START", 1);

						}
					}
				}
			}

			//------ THIS IS THE REST OF THE REGISTER WRITES AS WELL ------
			Write_IO_Delay(edut);
		}

		/// <summary>
		/// Whenever the feature exists the register is always written: disabled with delay 0 when
		/// free-running, when I/O delay is off, without a plan, with a NaN untrimmed value or with
		/// Fpfd above the limit. At Fpfd 31250 the step is 1.953125e6 / 31250 x 0.5 = 31.25, and an
		/// offset of 1.3 gives 65536 x 1.3 / 31.25 = 2726.3, truncated toward zero to 2726.
		/// </summary>
		void Write_IO_Delay(Si538xEasyDUT edut)
        {
			if (!Is_Feature_Available(Si538xPLLFeature.IODelay)) 
				return;

			var enable = false;
			int delay = 0;

			if (Free_Run_Enable == false)
			{
				if (IO_Delay_Enable && Design.Plan != null)
				{
					var fpfd = Design.Plan.Fpfd[Index].GetDoubleFraction();
					if (!double.IsNaN(IO_Delay_Untrimmed) && !RationalFraction.GreaterThan(fpfd, IO_Delay_Max_Fpfd))
					{
						double step = 1.953125e6 * (1 / fpfd) * 0.5;
						delay = (int)(Math.Pow(2, 16) * IO_Delay_Offset / step);
						enable = true;
					}
				}
			}

			edut.Set_PLL_IO_Delay(Index, enable, delay);
		}

		/// <summary>
		/// Uses the plan's inner M. With M = 100, OUT_MAX_LMT = 0.001 x 100 x 65536 = 6553.6 and
		/// the settle target = 1e-8 x 100 x 2^28 = 268.4, written as 6553 and 268 after the ulong
		/// casts; both are capped at 65535, which OUT_MAX_LMT reaches near M = 1000.
		/// </summary>
		void Write_PLLB_Limits(Si538xEasyDUT edut)
		{
			const double out_max_target = 1000;
			const double odmin = 0.01;

			double M = Design.Plan.M_Inner.GetDoubleFraction();

			double OUT_MAX_LMT = Math.Min(out_max_target / 1E6 * M * Math.Pow(2, 16), Math.Pow(2, 16) - 1);
			double vctrl_ho_min = Math.Min(odmin / 1E6 * M * Math.Pow(2, 28), Math.Pow(2, 16) - 1);

			//------ WRITE A FEW REGISTERS ------
			edut.Set(Si5380Field.OLB_OUT_MAX_LMT_EN, 1);
			edut.Set(Si5380Field.OLB_OUT_MAX_LMT, (ulong)OUT_MAX_LMT);

			edut.Set(Si5380Field.OLB_HO_STTL_DET_EN, 1);
			edut.Set(Si5380Field.OLB_HO_STTL_TARGET, (ulong)vctrl_ho_min);
		}


		/// <summary>
		/// Same scheme with a 16000 target and this PLL's N divider, written to per-name fields. N
		/// = 10 gives 0.016 x 10 x 65536 = 10485.76 and 1e-8 x 10 x 2^28 = 26.8, written as 10485
		/// and 26. N[Index] must have a value.
		/// </summary>
		public void Write_5347_RevC0_Limits(Si538xEasyDUT edut)
		{
			const double pfd_target_kHz = 16000;
			const double odmin = 0.01;

			double N = Design.Plan.N[Index].Value.GetDoubleFraction();

			double OUT_MAX_LMT = Math.Min(pfd_target_kHz / 1E6 * N * Math.Pow(2, 16), Math.Pow(2, 16) - 1);
			double vctrl_ho_min = Math.Min(odmin / 1E6 * N * Math.Pow(2, 28), Math.Pow(2, 16) - 1);


			//------ WRITE A FEW REGISTERS ------
			edut.Set($"OPLL{Name}_OUT_MAX_LMT_EN", 1);
			edut.Set($"OPLL{Name}_OUT_MAX_LMT", (ulong)OUT_MAX_LMT);

			edut.Set($"OPLL{Name}_HO_STTL_DET_EN", 1);
			edut.Set($"OPLL{Name}_HO_STTL_TARGET", (ulong)vctrl_ho_min);
		}
		#endregion

		//------ Names the Si538x code reads the PLL's settings by ------

		// The PLL view's settings (Si538xPLLControl binds them by name)
		public bool Holdover_On_Elock_Fault_Only
		{
			// Stored by literal key with no static key field, like the two settings below.
			get => Get<bool>("Holdover_On_Elock_Fault_Only");
			set => Set("Holdover_On_Elock_Fault_Only", value);
		}

		public bool Sync_Fastlock_Bandwidth_To_Nominal_Bandwidth
		{
			get => Get<bool>("Sync_Fastlock_Bandwidth_To_Nominal_Bandwidth");
			set => Set("Sync_Fastlock_Bandwidth_To_Nominal_Bandwidth", value);
		}

		public int OLPD_Kv
		{
			get => Get<int>("OLPD_Kv");
			set => Set("OLPD_Kv", value);
		}

		/// <summary>
		/// Raised when the PLL's input assignment changes.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PLLAssignmentChanged;

		/// <summary>
		/// Forwards only changes to an input item's Assigned_Key property, with this PLL as sender
		/// and the same property name.
		/// </summary>
		void Inputs_Item_Changed(object sender, A.CL e)
		{
			if (e.Property_Name == Si538xClockInputPLLConfig.Assigned_Key)
				PLLAssignmentChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(e.Property_Name));
		}

		/// <summary>
		/// No input assigned: No_Connection; a 1 Hz input: the dedicated 1 Hz input; else an input.
		/// </summary>
		public Si538xPLLSourceID Source => !Assigned_Inputs.Any() ? Si538xPLLSourceID.No_Connection
			: Has_1Hz_Input ? Si538xPLLSourceID.Dedicated_1Hz : Si538xPLLSourceID.Input;

		/// <summary>
		/// Same value as ID.
		/// </summary>
		public Si538xPLLID PLL_ID_For_Counting => ID;

		/// <summary>
		/// Always OTHER for a PLL.
		/// </summary>
		public Si538xSignalFormatPLL.Signal_Type Signal_Format => Si538xSignalFormatPLL.Signal_Type.OTHER;

		/// <summary>
		/// The input the PLL selects by default: an input by number, or the reference.
		/// </summary>
		public Si538xClkInSelPLL Clkin_Sel => (Si538xClkInSelPLL)(int)Input_Clock_Select.Manual_Default_Input;

		/// <summary>
		/// What the PLL is set to carry, as the fractional-PM check reads it: the PLL itself.
		/// </summary>
		[XmlIgnore]
		public Si538xPLLConfig Workload => this;

		/// <summary>
		/// Configurable exactly when the design reports this PLL as available.
		/// </summary>
		public bool Is_Configurable => Is_Available;

		/// <summary>
		/// The design's N dividers, each Selected when it is on this PLL: the PLL that carries
		/// several N dividers has them all.
		/// </summary>
		[XmlIgnore]
		public List<Si538xNDividerSelection> N_Dividers => Enumerable.Range(0, Design.Meta.Max_Num_N_Dividers)
			.Select(i => new Si538xNDividerSelection { Enabled = true, Selected = Index == Design.Meta.PLL_Index_That_Multiple_N_Dividers_Are_On }).ToList();

		/// <summary>
		/// Hitless switching after the N divider, on when the PLL uses hitless switching.
		/// </summary>
		[XmlIgnore]
		public OnOffSetting Post_N_Divider_Hit_Less => new OnOffSetting(Is_Hitless_Switching_Used);

		/// <summary>
		/// Immutable wrapper around one on/off flag, used by Post_N_Divider_Hit_Less.
		/// </summary>
		public struct OnOffSetting
		{
			public readonly bool Is_On;
			public OnOffSetting(bool is_on) { Is_On = is_on; }
		}

		/// <summary>
		/// The PLL's first and second inputs.
		/// </summary>
		[XmlIgnore]
		public ISi538xRefOrInputConfig Ref_A => Inputs[0].Clock;
		/// <summary>
		/// With only one input, Ref_B falls back to the same clock as Ref_A.
		/// </summary>
		[XmlIgnore]
		public ISi538xRefOrInputConfig Ref_B => Inputs.Count > 1 ? Inputs[1].Clock : Inputs[0].Clock;
	}
}
