/*
 * Holds one PLL's frequency loss-of-lock settings: a clear and a set threshold, an auto-threshold
 * switch, and four stage-by-stage (STB) thresholds, all kept in the base class's keyed property
 * store. The PLL constructor binds the PLL and seeds defaults, and Attach_PLL rebinds Design and
 * PLL later. Both then rerun Auto_Set_Thresholds_Updated, which overwrites the two thresholds with
 * fixed values while auto mode is on. Write exports these settings into the design tool dictionary
 * under keys built from the PLL's Py_ID.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Register;
using Com.ValmeRix.Timing.Misc;
using C = Com.ValmeRix.Timing.Device.Si55xx.Si55xxFieldPython;
using System;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
 

namespace Com.ValmeRix.Timing.Device.Si55xx.Data {
	using Python = Com.ValmeRix.Timing.Device.Si55xx.Register.Python;
	public class Si55xxFrequencyLOLConfig : Si55xxNotifyPropertyChanged, IDesignCheck   {

		private Si55xxPLLConfig _PLL;

		public Si55xxFrequencyLOLConfig() {
		}

		public Si55xxFrequencyLOLConfig(Si55xxPLLConfig pll) : base(pll.Design) {
			PLL = pll;
			Auto_Set_Thresholds = true;
			STB_Enable = true;
			// Defaults fall from STB3 (8E-3) through STB2 (1E-4) and STB1 (4E-6) to STB0 (5E-7).
			STB3 = RationalFraction.OA(8 * .001);
			STB2 = RationalFraction.OA(1 * .0001);
			STB1 = RationalFraction.OA(4 * .000001);
			STB0 = RationalFraction.OA(5 * .0000001);
			// Called explicitly because the Auto_Set_Thresholds setter above only refreshes the
			// thresholds outside construction and deserialization.
			Auto_Set_Thresholds_Updated();
		}

		// ---------- Properties ---------

		public static string Clear_Threshold_Key = Python.CLEAR_THRESHOLD;
		[XmlIgnore]
		public Si55xxPLLConfig PLL {
			get { return _PLL;}
			private set { _PLL = value; }}
		public RationalFraction Clear_Threshold {
			get { return Get_Property<RationalFraction>(Clear_Threshold_Key);}
			set { Set_Property(Clear_Threshold_Key, value);}}
		public RangeDouble Clear_Threshold_Range {
			get { return new PctRangeDouble(.0000005, .00025);} }				

		public static string Set_Threshold_Key = Python.SET_THRESHOLD;
		public RationalFraction Set_Threshold {
			get { return Get_Property<RationalFraction>(Set_Threshold_Key);}
			set { Set_Property(Set_Threshold_Key, value);
			}
		}
		public RangeDouble Set_Threshold_Range {
			// Lower bound is 0 when KA(Clear_Threshold, null) is true, otherwise GA of
			// Clear_Threshold divided by 1000, so a clear value of 1E-06 gives 1E-09.
			get { return new PctRangeDouble(RationalFraction.KA(Clear_Threshold, null)?0:(double)RationalFraction.GA(Clear_Threshold)/1000, .00025);
			}
		}

		public static string Auto_Set_Thresholds_Key = Python.AUTO_SET_THRESHOLD;
		public bool Auto_Set_Thresholds {
			get { return Get_Property<bool>(Auto_Set_Thresholds_Key);}
			set {
				Set_Property(Auto_Set_Thresholds_Key, value);
				// If Design is null, the lifted comparison yields false, so the thresholds are not
				// refreshed.
				if (Design?.Is_Constructing_Or_Deserializing == false)
					Auto_Set_Thresholds_Updated();
			} 
		}
		#region  STB
		public static string
		STB_Enable_Key = Python.STB_ENABLE,
		STB3_Key = Python.STB3_VALUE, 
		STB2_Key = Python.STB2_VALUE, 
		STB1_Key = Python.STB1_VALUE, 
		STB0_Key = Python.STB0_VALUE;

		public bool STB_Enable {
			get { return Get_Property<bool>(STB_Enable_Key); }
			set { Set_Property(STB_Enable_Key, value);
			}
		}

		public RationalFraction STB3 {
			get { return Get_Property<RationalFraction>(STB3_Key);}
			set { Set_Property(STB3_Key, value);
			}}

		public RationalFraction STB2 {
			get { return Get_Property<RationalFraction>(STB2_Key);}
			set { Set_Property(STB2_Key, value);}}

		public RationalFraction STB1 {
			get { return Get_Property<RationalFraction>(STB1_Key);}
			set { Set_Property(STB1_Key, value);
			}}

		public RationalFraction STB0 {
			get { return Get_Property<RationalFraction>(STB0_Key);}
			set { Set_Property(STB0_Key, value);}}

		public RangeDouble STB_Range {
			get { return new PctRangeDouble(.00000025, .016); }}
		#endregion
		#region IDesignCheck
		/// <summary>
		/// Fixed at 4 to match the indices 0 to 3 that STB(int) accepts.
		/// </summary>
		public int Num_STB{
			get { return 4; }
		}
		#endregion

		internal void Attach_PLL(Si55xxPLLConfig pll) {
			Design = pll.Design;
			PLL = pll;
			Auto_Set_Thresholds_Updated();
		}

		// ------ python design tool interface ------
		public void Write(Com.ValmeRix.Timing.Device.PyDesign.PyCBProDictionary vars) {
			bool Available = PLL.Is_Feature_Available(Si55xxPLLFeature.FrequencyLOL);
			// The same availability flag drives both the available bit and the enable bit, so
			// frequency LOL is enabled whenever the PLL offers it.
			vars.Set_Bit(C.PLL + PLL.Py_ID + C.FREQ_LOCK_LOSS_AVAIL, Available);
			vars.Set_Bit(C.PLL + PLL.Py_ID + C.EN_FREQ_LOL, Available);
			
			// Stage-by-stage bits need both feature availability and STB_Enable.
			vars.Set_Bit(C.PLL + PLL.Py_ID + C.EN_STAGE_BY_STAGE_FREQ_LOL, Available && STB_Enable);
			vars.Set_Bit(C.PLL + PLL.Py_ID + C.FAST_INIT_STAGE_BY_STAGE_FREQ_LOL, Available && STB_Enable);
			if (Available){
				// Thresholds go through MZ with 1E+9 and are rounded to integers, while the stage
				// values below use 1E+6 and are written with Set.
				vars.Set_Rounded_Int(C.PLL + PLL.Py_ID + C.FREQ_LOSS_CT_FTW, RationalFraction.MZ(Clear_Threshold, RationalFraction.OA(1E+9)));
				vars.Set_Rounded_Int(C.PLL + PLL.Py_ID + C.FREQ_LOSS_ST_FTW, RationalFraction.MZ(Set_Threshold, RationalFraction.OA(1E+9)));
				if (STB_Enable){
					for (int i=0;i<Num_STB;i++){
						// The key uses i+1, so STB0 becomes stage 1 and STB3 becomes stage 4.
						vars.Set(string.Format(C.PLL + "{0}_LOL_FREQ_STAGE_{1}_FTW", PLL.Py_ID, i+1), 
							RationalFraction.MZ(STB(i), RationalFraction.OA(1E+6)));
					}
				}
			}
		}

		// ---------- IDesignCheck ---------

		public DesignCheckResult Check(bool ignore_incomplete_data_entry) {
			// Returns a fresh result with no entries, whatever the flag.
			var ret = new DesignCheckResult();
			return ret;
		}

		// ---------- Misc ---------

		public RationalFraction STB(int index) {
			switch(index){
				case 3:  return STB3;
				case 2:  return STB2;
				case 1:  return STB1;
				case 0:  return STB0;
				// Any index other than 0 to 3 throws.
				default: throw new ArgumentException();
			}
		}
		// ------------ Helper ------------

		private void Auto_Set_Thresholds_Updated() {
			// With auto off, both thresholds keep their current values; with it on, the set
			// threshold (10E-06) is ten times the clear threshold (1E-06).
			if(Auto_Set_Thresholds){
				Clear_Threshold = RationalFraction.OA(1E-06);
				Set_Threshold = RationalFraction.OA(10E-06);
			}
		}
	}
}
