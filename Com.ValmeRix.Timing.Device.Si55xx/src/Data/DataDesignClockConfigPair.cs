/*
 * Settings objects for output clock pairs and for per-PLL phase loss-of-lock. The 1PPS pair is a
 * single-group, non-integer pair whose parent must share its divider. The JESD204 pair derives the
 * SYSREF-to-DCLK delay offset and its text, and allows the pulser mode only for frequencies from
 * 8e3 to 125e6. The phase-LOL config keeps its settings in keyed storage through As and Set_Value.
 * When its PLL is Is_Anti_PTP_PLLB, the getters defer to PLL A's config. Write puts the enables
 * and the thresholds, in picoseconds, into the register dictionary.
 */
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using static Com.ValmeRix.Timing.Device.PyDesign.PyCBProEngine;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;


namespace Com.ValmeRix.Timing.Device.Si55xx.Data {
	public class Si55xxOutputOnePPSConfig : Si55xxClockPairConfig {
		public Si55xxOutputOnePPSConfig() {
		}

		public Si55xxOutputOnePPSConfig(Si55xxDesign design, Si55xxOutputConfig clock)
				: base(design, clock) {
		}

		public override ClockPairConfigMode Config_Mode { get { return ClockPairConfigMode.NonIntGroup; } }

		public override bool One_PPS_Is_Single_Group { get { return true; } }

		/// <summary>
		/// A parent is accepted only if the base accepts it and its Divider equals this pair's
		/// clock Divider.
		/// </summary>
		public override bool Parent_Supported(Si55xxOutputConfig parent_output) {
			return  base.Parent_Supported(parent_output)
					&& parent_output?.Divider == Clock.Divider;
		}
	}


	//--- Output configs

	public class Si55xxOutputJESD204Config : Si55xxClockPairConfig {
		public static string SYSREF_Pulser_Mode_Key = "SYSREF_Pulser_Mode";

		public Si55xxOutputJESD204Config() {
		}

		public Si55xxOutputJESD204Config(Si55xxDesign design, Si55xxOutputConfig clock)
				: base(design, clock) {
			// New pairs start as Continuous; this is also what the getter falls back to.
			SYSREF_Pulser_Mode = Si55xxJESD204SysrefPulserMode.Continuous;
		}

		public override ClockPairConfigMode Config_Mode { get { return ClockPairConfigMode.IntGroup; } }

		public RationalFraction Sysref_Offset_From_DCLK {
			// Returns null when not SYSREF, when there is no DCLK, or when either static delay is
			// unknown. Otherwise it returns SYSREF minus DCLK delay, e.g. 5 − 2 = 3, meaning
			// SYSREF lags.
			get {
				if (Mode != ClockPairMode.SYSREF)
					return null;
				if (DCLK == null)
					return null;
				if (Clock.Delay.Static.Actual == null || DCLK.Delay.Static.Actual == null)
					return null;
				return Clock.Delay.Static.Actual - DCLK.Delay.Static.Actual;
			}
		}

		public string Sysref_Offset_From_DCLK_Formatted {
			get {
				if (!Is_JESD || Mode != ClockPairMode.SYSREF)
					return "";
				var val = Sysref_Offset_From_DCLK;
				if (val == null)
					return "";
				if (val == 0)
					return "DCLK and SYSREF are aligned";
				// A negative offset means SYSREF's delay is smaller, so it leads.
				return (val < 0 ? "SYSREF leads DCLK by " : "SYSREF lags DCLK by ") +
					Si55xxUtils.Format_Delay(val);
			}
		}

		public Si55xxJESD204SysrefPulserMode SYSREF_Pulser_Mode {
			get {
				// Outside construction or deserialization, an unsupported frequency reads as
				// Continuous while the stored value is kept. During loading, or with no Design,
				// the stored value is returned unchanged.
				if (Design?.Is_Constructing_Or_Deserializing == false && !Is_SYSREF_Pulser_Supported)
					return Si55xxJESD204SysrefPulserMode.Continuous;
				return As<Si55xxJESD204SysrefPulserMode> ("SYSREF_Pulser_Mode");
			}

			set { Set_Value("SYSREF_Pulser_Mode", value); }
		}

		public string SYSREF_Pulser_Mode_Label {
			get {
				if (!Clock.JESD204.Is_JESD)
					return "This output is not SYSREF";
				return Si55xxUtils.Format(SYSREF_Pulser_Mode);
			}
		}

		public double SYSREF_Pulser_Min_Frequency { get { return 8e3; } }

		public double SYSREF_Pulser_Max_Frequency { get { return 125e6; } }

		/// <summary>
		/// Both bounds are inclusive, and a null frequency counts as unsupported.
		/// </summary>
		public bool Is_SYSREF_Pulser_Supported
			{ get { return Clock.Frequency != null && Clock.Frequency>=SYSREF_Pulser_Min_Frequency
				&& Clock.Frequency<=SYSREF_Pulser_Max_Frequency; } }

		public string Reason_SYSREF_Pulser_Not_Supported {
			get {
				if (!Is_SYSREF_Pulser_Supported)
					return "Frequency must range from " +((double?) SYSREF_Pulser_Min_Frequency).Format() +
							" to " +((double?) SYSREF_Pulser_Max_Frequency).Format();
				// An empty string means the pulser is supported.
				return "";
			}
		}
	}


	//--- Phase LOL Configuration

	public class Si55xxPhaseLOLConfig : Si55xxNotifyPropertyChanged, IDesignCheck {
		/// <summary>
		/// These keys match the literal strings that the property getters and setters pass to As
		/// and Set_Value.
		/// </summary>
		public static string Enable_Key						= "Enable";
		public static string Clear_Threshold_Key			= "Clear_Threshold";
		public static string Set_Threshold_Key				= "Set_Threshold";
		public static string Auto_Set_Thresholds_Key		= "Auto_Set_Thresholds";
		public static string Enable_Cycle_Slip_Detect_Key	= "Enable_Cycle_Slip_Detect";

		public Si55xxPhaseLOLConfig() {
		}

		/// <summary>
		/// Auto mode is set before the reset, so new configs start with thresholds of 2e-9 and
		/// 4e-9.
		/// </summary>
		public Si55xxPhaseLOLConfig(Si55xxPLLConfig pll)
				: base(pll.Design) {
			PLL = pll;
			Auto_Set_Thresholds = true;
			Enable = true;
			Enable_Cycle_Slip_Detect = true;

			Reset_Thresholds_Based_On_Auto_Mode();
		}

		[XmlIgnore]
		public Si55xxPLLConfig PLL { get; private set; }

		public bool Enable {
			get {
				// Reads defer to PLL A's config, but setters still store on this object.
				if (PLL.Is_Anti_PTP_PLLB)
					return LOLB.Enable;
				return As<bool> ("Enable");
			}

			set { Set_Value("Enable", value); }
		}

		public double Clear_Threshold {
			get {
				if (PLL.Is_Anti_PTP_PLLB)
					return LOLB.Clear_Threshold;
				return As<double> ("Clear_Threshold");
			}

			set { Set_Value("Clear_Threshold", value); }
		}

		public RangeDouble Clear_Threshold_Range {
			get {
				// Values are in seconds (0.25 ns to 350 µs); Write scales them by 1e12 to
				// picoseconds.
				return new TimeRangeDouble(.25e-9, 350e-6);
			}
		}

		public double Set_Threshold {
			get {
				if (PLL.Is_Anti_PTP_PLLB)
					return LOLB.Set_Threshold;
				return As<double> ("Set_Threshold");
			}

			set { Set_Value("Set_Threshold", value); }
		}

		/// <summary>The phase-LOL view's "alarm enabled at startup" (a plain setting: nothing in the plan reads it).</summary>
		public bool Assert_From_Startup {
			get { return As<bool> ("Assert_From_Startup"); }
			set { Set_Value("Assert_From_Startup", value); }
		}

		public RangeDouble Set_Threshold_Range {
			get {
				// The lower bound follows the current clear threshold; e.g. a clear threshold of 2
				// ns gives a minimum of 4 ns, which is the auto default.
				return new TimeRangeDouble(2 * Clear_Threshold, 700e-6);
			}
		}

		public bool Auto_Set_Thresholds {
			get {
				if (PLL.Is_Anti_PTP_PLLB)
					return LOLB.Auto_Set_Thresholds;
				return As<bool> ("Auto_Set_Thresholds");
			}

			set {
				Set_Value("Auto_Set_Thresholds", value);
				// Skipped while loading, so stored thresholds are not overwritten by the auto
				// values.
				if (Design?.Is_Constructing_Or_Deserializing == false)
					Reset_Thresholds_Based_On_Auto_Mode();
			}
		}

		public bool Enable_Cycle_Slip_Detect {
			get {
				if (PLL.Is_Anti_PTP_PLLB)
					return LOLB.Enable_Cycle_Slip_Detect;
				return As<bool> ("Enable_Cycle_Slip_Detect");
			}

			set { Set_Value("Enable_Cycle_Slip_Detect", value); }
		}

		Si55xxPhaseLOLConfig LOLB
			{ get { return Design.Config.PLLs[Si55xxPLLID.A].Phase_LOL; } }

		public void Write(PyCBProDictionary vars) {
			// Nothing is written when the PLL lacks the phase-LOL feature.
			bool has_lol = PLL.Is_Feature_Available (Si55xxPLLFeature.PhaseLOL);
			if (has_lol) {
				vars.Set_Bit("LOL" + PLL.Py_ID + "_PH_ENB", Enable);
				// The register is a disable bit, so the flag is inverted.
				vars.Set_Bit ("LOL" + PLL.Py_ID + "_PH_CYCSLIP_DIS", !Enable_Cycle_Slip_Detect);
				if (has_lol) {
					// Example: a threshold of 2e-9 s gives 2000 after scaling and rounding.
					vars.Set_Rounded_Int(
							"LOL" + PLL.Py_ID + "_PH_LOS_THR", (RationalFraction) (Clear_Threshold * 1e12));
					vars.Set_Rounded_Int(
							"LOL" + PLL.Py_ID + "_PH_LOL_THR", (RationalFraction) (Set_Threshold * 1e12));
				}
			}
		}

		public DesignCheckResult Check(bool ignore_incomplete_data_entry) {
			// No checks are made; the result is always empty.
			return new DesignCheckResult();
		}

		/// <summary>
		/// Rebinds the config to another PLL and its design. With auto mode off, the stored
		/// thresholds are kept.
		/// </summary>
		internal void Reset_Design_PLL(Si55xxPLLConfig design_pll) {
			Design = design_pll.Design;
			PLL = design_pll;
			Reset_Thresholds_Based_On_Auto_Mode();
		}

		void Reset_Thresholds_Based_On_Auto_Mode() {
			if (Auto_Set_Thresholds) {
				Clear_Threshold = 2e-9;
				Set_Threshold = 4e-9;
			}
		}
	} // Si55xxPhaseLOLConfig
}
