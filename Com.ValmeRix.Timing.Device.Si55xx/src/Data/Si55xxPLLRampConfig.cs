using System;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using Com.ValmeRix.Timing.Device.PyDesign;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
	/// <summary>
	/// Base class for <see cref="Si55xxLCHConfig"/> and <see cref="Si55xxHLSConfig"/>
	/// </summary>
	[Serializable]
	public abstract class Si55xxPLLRampConfig : Si55xxNotifyPropertyChanged, Device.Data.IDesignCheck
	{
		#region Public Enums

		/// <summary>
		/// Identifies what this PLL ramp configuration is to be used for in the Si55xx design. 
		/// The <see langword="enum"/> <see cref="RampUse"/> defines the use cases
		/// </summary>
		public enum RampUse
		{
			/// <summary>
			/// Initial lock ramping configuration
			/// </summary>
			[AttrDescription("Initial Lock")]
			[AttrShortPyName("init")]
			InitialLock,

			/// <summary>
			/// Switching ramping configuration
			/// </summary>
			[AttrDescription("Switching")]
			[AttrShortPyName("csw")]
			Switching,

			/// <summary>
			/// Exit from holdover ramping configuration
			/// </summary>
			[AttrDescription("Exit from Holdover")]
			[AttrShortPyName("exit")]
			HoldoverExit
		};

		#endregion // Public Enums

		#region Abstract and virtual properties

		/// <summary>
		/// Ramp use
		/// </summary>
		public abstract RampUse Ramp_Use { get; }

		#endregion // Abstract and virtual properties

		#region Constructor

		/// <summary>
		/// Default construct. Just to avoid the compiler's error because the constructor below has parameters
		/// </summary>
		internal Si55xxPLLRampConfig()
		{
			Auto_Set_Rate = true;
		}

		/// <summary>
		/// Constructor used at <see cref="Si55xxPLLConfig"/> construct to set default values
		/// </summary>
		/// <param name="pll"></param>
		internal Si55xxPLLRampConfig(Si55xxPLLConfig pll)
		{
			Enable = true;
			// Default stored rate; it applies only while Auto_Set_Rate is turned off.
			Rate = 5e-6;
			Auto_Set_Rate = true;

			// Must run after the property sets above: the setters check Design, which is only
			// attached here, so the defaults do not trigger a plan recalculation.
			Initialize(pll);
		}

		#endregion // Constructor

		#region Ramp Rate

		/// <summary>
		/// Check box indicating the presence of <see langword="this"/> ramp. If <see cref="Enable"/> is <see langword="true"/> then 
		/// the <see cref="PLL"/> will take its attributes from <see langword="this"/> for the ramping purpose defined in <see cref="Ramp_Use"/>.
		/// Otherwise, when only the basic HS/LS ramping is defined, this attribute is false and there's not configuration output 
		/// for the additional ramping
		/// </summary>
		public bool Enable
		{
			get
			{
				// A fixed value overrides the stored flag, so a holdover-exit ramp stored as
				// enabled cannot read as disabled on parts without the exit-holdover feature.
				if (Enable_Fixed_Value != null)
					return Enable_Fixed_Value.Value;

				return GetPropertyValue<bool>();
			}
			set
			{
				if (SetPropertyValue(value) && Design?.Is_Constructing_Or_Deserializing == false)
					Design.OnFreqPlanNeedsCalc();
			}
		}

		/// <summary>
		/// Fixed enable value for these conditions: an <code>Si55xxLCHConfig</code> whose <code>Enabled=true</code> is always enabled for the corresponding
		/// ramping item for parts that do not support <code>Exit from Holdover</code> feature
		/// </summary>
		public GenericNullable<bool> Enable_Fixed_Value
		{
			get
			{
				// Reads the stored flag by name rather than through Enable, which would call back
				// into this getter and recurse without end.
				if (GetPropertyValue<bool>(nameof(Enable)) && Ramp_Use == RampUse.HoldoverExit && !Device.Dev.Has_Exit_Holdover)
					return new GenericNullable<bool>(true);
				else
					return null;
			}
		}

		/// <summary>
		/// Check box indicating that he ramp rate is set by the system to utilize the widest range possible. In this state, 
		/// <see cref="Rate"/> cannot be adjusted by the user who has no control over the ramp amount but whatever the system has made
		/// </summary>
		public bool Auto_Set_Rate
		{
			get
			{
				return GetPropertyValue<bool>();
			}
			set
			{
				bool changed = SetPropertyValue(value);

				// Rate's getter depends on this flag, so bindings to Rate must refresh when it
				// flips.
				if(Design?.Is_Constructing_Or_Deserializing == false)
				{
					OnPropertyChanged(nameof(Rate));
					if (changed)
						Design.OnFreqPlanNeedsCalc();
				}
			}
		}

		public readonly static string Enable_Key = Device.PyDesign.PyKeys.Enable_Detail;

		public readonly static string Auto_Set_Rate_Key = Device.PyDesign.PyKeys.Auto_Set_Rate;

		/// <summary>
		/// Ramp rate in ppm per second
		/// </summary>
		public double Rate
		{
			get
			{
				// While the design is constructing or deserializing the stored value is returned
				// instead, so serialization round-trips the user's rate rather than an
				// engine-derived one.
				if (Auto_Set_Rate && Design?.Is_Constructing_Or_Deserializing == false)
					return Auto_Rate();

				return GetPropertyValue<double>();
			}
			set
			{
				if (SetPropertyValue(value) && Design?.Is_Constructing_Or_Deserializing == false)
					Design.OnFreqPlanNeedsCalc();
			}
		}

		public readonly static string Rate_Key = Device.PyDesign.PyKeys.Rate_Detail;

		/// <summary>
		/// String version of <see cref="Rate"/>
		/// </summary>
		public String Rate_String
		{
			get
			{
				return To_Rate_String(Rate);
			}
		}

		/// <summary>
		/// Actual ramp rate computed by the Python engine in ppm per second
		/// </summary>
		public double Rate_Actual
		{
			get
			{
				// Unlike the min and max keys, this key lower-cases the PLL ID, so the three keys
				// differ in case when Py_ID has capitals.
				return Get_Engine_Rate(Device.Py.PyKeys.Internal + PLL.Py_ID.ToLower() + "_" + Ramp_Py_ID + "_rate_ppm_per_s");
			}
		}

		/// <summary>
		/// String version of <see cref="Rate_Actual"/>
		/// </summary>
		public String Rate_Actual_String
		{
			get
			{
				return To_Rate_String(Rate_Actual);
			}
		}

		/// <summary>
		/// Minimum ramp rate, in ppm per second, that the DUT is capable of, given the operating conditions 
		/// such as input clock frequency, output frequency, DUT model etc…
		/// </summary>
		public double Rate_Min
		{
			get
			{
				return Get_Engine_Rate(Device.Py.PyKeys.Internal + PLL.Py_ID + "_" + Ramp_Py_ID + "_rate_ppm_per_s_min");
			}
		}

		/// <summary>
		/// Display string versoin of <see cref="Rate_Min"/> and <see cref="Rate_Max"/>
		/// </summary>
		/// <returns></returns>
		public string Rate_Range_String
		{
			get
			{
				// Both bounds come from the engine and are NaN when no valid plan exists.
				if (!double.IsNaN(Rate_Min) && !double.IsNaN(Rate_Max))
					return (To_Rate_String(Rate_Min) + " to " + To_Rate_String(Rate_Max));
				return "N/A";
			}
		}

		/// <summary>
		/// Maximum ramp rate, in ppm per second, that the DUT is capable of, given the operating conditions 
		/// such as input clock frequency, output frequency, DUT model etc…
		/// </summary>
		public double Rate_Max
		{
			get
			{
				return Get_Engine_Rate(Device.Py.PyKeys.Internal + PLL.Py_ID + "_" + Ramp_Py_ID + "_rate_ppm_per_s_max");
			}
		}

		#endregion // Ramp Rate

		#region Parent PLL

		/// <summary>
		/// Parent PLL to which <see langword="this"/> is owned
		/// </summary>
		[XmlIgnore]
		public Si55xxPLLConfig PLL { get; private set; }

		/// <summary>
		/// String version of <see cref="Ramp_Use"/>
		/// </summary>
		public string Ramp_Use_Label
		{
			get
			{
				return Ramp_Use.Get_Description();
			}
		}

		/// <summary>
		/// Ramp suffix in Python ID system
		/// </summary>
		string Ramp_Py_ID
		{
			get
			{
				return Ramp_Use.Get_Short_Py_Name();
			}
		}

		#endregion // Parent PLL

		#region Write Config

		/// <summary>
		/// Writes python variable. This uses <see cref="PLL"/> so this object must not be dettached from the PLL.
		/// </summary>
		/// <param name="vars"></param>
		public void Write(Device.PyDesign.PyCBProDictionary vars)
		{
			// The disable flag is always written; the rate only when enabled.
			vars.Set(Device.Py.PyKeys.Internal + PLL.Py_ID + "_" + Ramp_Py_ID + Device.Py.PyKeys._disable, !Enable);

			if (Enable)
			{
				// Rate is in ppm per second and is scaled by 1e6 before it is written, e.g. 5e-6
				// becomes 5.
				vars.Set(Device.Py.PyKeys.Internal + PLL.Py_ID + "_" + Ramp_Py_ID + Device.Py.PyKeys._ppm_per_s, new Com.ValmeRix.Timing.Misc.RationalFraction(Rate * 1e6));
			}
		}

		#endregion // Write Config

		#region To String

		/// <summary>
		/// Converts to detailed string shown in project's embded text box
		/// </summary>
		/// <returns></returns>
		public string ToDetailedString()
		{
			if(!Enable)
				return "Disabled";

			return "Rate = "+Rate_String + "; Actual Rate = "+Rate_Actual_String + " ppm/s";
		}

		/// <summary>
		/// Converts to string shown in <see cref="Si55xxPLLConfig.PLL_Ramp_Setting"/>
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			if(!Enable)
				return "Disabled";

			string ret = "Rate = ";
			// Falls back to the requested rate when the engine has no actual rate, such as before
			// a plan calculation or after one fails.
			if (double.IsNaN(Rate_Actual))
				return ret + Rate_String;
			else
				return ret + Rate_Actual_String + " ppm/s";
		}

		#endregion // To String

		#region Design Check

		/// <summary>
		/// Checks for range
		/// </summary>
		/// <param name="ignore_incomplete_data_entry"></param>
		/// <returns></returns>
		public Device.Data.DesignCheckResult Check(bool ignore_incomplete_data_entry)
		{
			Device.Data.DesignCheckResult ret = new Device.Data.DesignCheckResult();

			// Range limits are only meaningful after an error-free plan; otherwise Rate_Min and
			// Rate_Max are NaN and no error is reported.
			if (Design?.Plan?.Has_Error == false)
			{
				if (PLL.Enabled && Enable)
				{
					// A NaN bound makes both comparisons false, so a missing bound never raises an
					// error here.
					if (Rate < Rate_Min || Rate > Rate_Max)
						ret.Add_Error(Device.Data.PlanCalc.Default, PLL.User_Name + " " + Ramp_Use_Label + " ramp rate " + Rate_String + " is out of range " + Rate_Range_String + ".");
				}
			}

			return ret;
		}

		#endregion // Design Cheeck

		#region Event Handling

		/// <summary>
		/// After each plan calculation every engine-derived value, including an automatic Rate, may
		/// have changed, so bindings are refreshed.
		/// </summary>
		private void On_Freq_Plan_Calculated(object sender, EventArgs e)
		{
			OnPropertyChanged(nameof(Enable_Fixed_Value));
			OnPropertyChanged(nameof(Rate_Actual));
			OnPropertyChanged(nameof(Rate_String));
			OnPropertyChanged(nameof(Rate));
		}

		#endregion  // Event Handling

		#region Internal Methods

		/// <summary>
		/// The constructor to be used by derived classes instead instead of <see cref="Si55xxPLLRampConfig()"/>
		/// </summary>
		/// <param name="pll">Parent PLL</param>
		internal void Initialize(Si55xxPLLConfig pll)
		{
			// The handler added here keeps this object reachable from the design; no matching
			// unsubscribe happens in this class.
			PLL = pll;
			Design = pll.Design;
			Design.FreqPlanCalculated += On_Freq_Plan_Calculated;
		}

		#endregion // Internal Methods

		#region Privte and Private Protected Methods

		double Get_Engine_Rate(string key)
		{
			// "!= false" also covers a null design or plan, so any missing piece gives NaN instead
			// of a stale or throwing read.
			if (Design?.Plan?.Has_Error != false || Design?.Plan?.Py == null)
				return double.NaN;

			// Rounds the engine value to 3 decimals and scales it by 1e-6, e.g. 1.2345678 becomes
			// 1.235e-6.
			return Math.Round(Design.Plan.Py.Get_Var_Double_Or_Default(key, double.NaN), 3) * 1e-6;
		}

		static string To_Rate_String(double value)
		{
			return ((double?)value).ToMetric_Prefix(0, 3);
		}

		/// <summary>
		/// Chooses a preferred rate by use case and clamps it into the engine range, so with NaN
		/// bounds the result depends on RangeDouble.Clamp.
		/// </summary>
		double Auto_Rate()
		{
			double timing_engine_helper;
			// A PPS input takes a much slower preferred rate than any use case, whatever the ramp
			// use.
			if (PLL.Has_PPS_Input)
				timing_engine_helper = 0.05e-6;
			else
			{
				switch(Ramp_Use)
				{
				case RampUse.InitialLock:
					timing_engine_helper = 50e-6;
					break;
				default:
					timing_engine_helper = 1e-6;
					break;
				}
			}

			return new Com.ValmeRix.Timing.Misc.RangeDouble(Rate_Min, Rate_Max).Clamp(timing_engine_helper);
		}

		#endregion // Private and Private Protected Methods
	}
}
