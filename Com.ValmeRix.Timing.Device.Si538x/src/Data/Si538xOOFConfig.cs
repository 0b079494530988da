/*
 * Holds the out-of-frequency (OOF) monitoring settings of a Si538x design, namely a reference
 * clock choice plus per-input precision and fast enables and thresholds, and turns them into
 * register values. Write walks slots 0–4 through the private indexer, picks a power-of-two divider
 * per used input, resolves the reference to its OOF index, fills enables, thresholds and ratio
 * words into an OOFConfig struct and passes it to the device object. Check reports a reference
 * that is Off and clear thresholds above trigger thresholds. Design must be set, through the
 * design constructor or VY, before Write, Check, the indexer or the range properties run, since
 * each dereferences it.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    using System;
    using System.Xml.Serialization;
    using Com.ValmeRix.Timing.Device.Si538x.IO;
	using A;
    using Com.ValmeRix.Timing.Device.Data;
	using System.Collections.Generic;
	using Com.ValmeRix.Timing.Device.Si538x.Misc;
	using Com.ValmeRix.Timing.Misc;

    [VT]
    [Serializable]
    public class Si538xOOFConfig : Si538xNotifyPropertyChanged, IDesignCheck
	{
        public static readonly string Reference_Clock_Key = XDF.ZZ(265041);
        public static readonly string Inputs_Key = XDF.ZZ(263058);

		/// <summary>
		/// The port chosen here is resolved in Write to its OOF_Index, which becomes REF_SEL, and
		/// Check tests its mode.
		/// </summary>
		public Si538xInputPortID Reference_Clock
		{
			get
			{
				return SLZ<Si538xInputPortID>(Reference_Clock_Key);
			}

			set
			{
				TLZ(Reference_Clock_Key, value);
			}
		}

        public enum Event { Trigger, Clear };
        public enum Type { Precise, Fast };

        [XmlArrayItem(ElementName = "Input", IsNullable = true)]
		public InputConfigList Inputs
		{
			get
			{
				return SLZ<InputConfigList>(Inputs_Key);
			}
			
			set
			{
				OLZ(Inputs_Key, value);
			}
		}
	

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; an object built this way has no
        /// Design and no Inputs until they are assigned, for example Design through VY.
        /// </summary>
        public Si538xOOFConfig()
        {
        }

        public Si538xOOFConfig(Si538xDesign design)
            : base(design)
        {
			// Default reference: XA_XB on the Si5348, IN3 on the other architectures.
			Reference_Clock = design.Arch_ID == Si538xArchID.Si5348 ? Si538xInputPortID.XA_XB : Si538xInputPortID.IN3;
			Inputs = new InputConfigList(design);
        }

		public void Write(Si538xEasyDUT edut)
		{
			edut.Debug(XDF.ZZ(264358));

			// create a struct to hold all out of frecuency configuration values
			// and initialize it to sane values.
			Si538xEasyDUT.OOFConfig config = new Si538xEasyDUT.OOFConfig();
     
			// Step 1: Configure the REF_SEL, DIV_SEL and RATIO_REF registers so that the device 
			//      can monitor each for an out-of-frequency condition.
			ISi538xInputPortClock ref_input = Design.Meta.OOF_Ref_Clock;
			// Maps slot index to the chosen 2^div_sel. Only slots whose divider search succeeds
			// get an entry, and the ratio step below reads it by key.
			Dictionary<int, double> input_scale = new Dictionary<int, double>();		
			// Slots 0–4 as mapped by the indexer, where 4 is always XA_XB.
			for (int input = 0; input <= 4; input++)
			{
				ISi538xInputPortClock in_input = this[input];
				// Input_Enabled is true only for External_Differential. A null slot or any other
				// mode gives false.
				config.Input_Enabled[input] = in_input == null ? false : in_input.Mode == ClockConfigMode.External_Differential ? true : false;

				// if the input is used
				if (in_input != null && in_input.Mode != ClockConfigMode.Off && in_input.Frequency_Double != 1)
				{
					// find scale factor to inc/decrease source clock frequency 
					int final_div = -1;
					// Scale runs 1, 2, 4 … 65536. The loop stops at the first div_sel that lands
					// inside both bounds, so the smallest workable divider is kept.
					for (byte div_sel = 0; div_sel <= 16; div_sel++)
					{
						double scale = Math.Pow(2, div_sel);
						RationalFraction input_in_hz = RationalFraction.HZ(in_input.Frequency, RationalFraction.OA(scale));

						// if the resulting frequency is in DPLL range (8 - 16 KHZ), then use it  
						if (RationalFraction.AA(input_in_hz, 8000))
						{
							if (RationalFraction.ZA(input_in_hz, 16000))
							{
								final_div = div_sel;
								input_scale[input] = scale;
								break;
							}
						}
					}

					// If the input frequency can not be brought down to allowed range, throw an exception
					if (final_div == -1)
					{
						// No divider from 0 to 16 fitted, so Write stops before anything reaches
						// the device.
						throw new AGL(XDF.ZZ(264397), in_input.Port_ID, in_input);
					}

					// store the divider value
					config.DIV_SEL[input] = (byte)final_div;
				}
			}

			// A null port or an OOF_Index of -1 means the selected reference cannot drive OOF
			// monitoring, so an AGL exception is thrown.
			ISi538xInputPortClock ref_input16khz = Design.Meta.Input_Or_Reference(Reference_Clock);
			if (ref_input16khz == null || ref_input16khz.OOF_Index == -1)
			{
				throw new AGL(XDF.ZZ(264476), this.Reference_Clock);
			}
			config.REF_SEL = (byte)ref_input16khz.OOF_Index;

			// configure the input RATIO_REFs based on the frequency of the reference clock
			var iIO = Design.Arch_ID == Si538xArchID.Si5348 ? 4 : Design.Meta.Num_Inputs_OOF_Monitorable;
			// The count is fixed at 4 on the Si5348 and otherwise comes from
			// Num_Inputs_OOF_Monitorable. The same count is passed to Set_OOF_Config.
			for (int index = 0; index < iIO; index++)
			{
				ISi538xInputPortClock in_input = this[index];

				// check to make sure that the input cna be used for OOF
				if (in_input == null || in_input.Frequency_Double == 1 || !Design.Meta.Supports_OOF(in_input.OOF_Index))
				{
					// Both enables are cleared for unusable slots. Thresholds and RATIO_REF keep
					// the struct's initial values.
					config.EN[index] = false;
					config.FAST_EN[index] = false;
				}
				// if the input is not the reference in slot 3
				else if (index != 3 || !(in_input is Si538xRefConfig))
				{
					// check to see if the the source is used!!
					if (in_input.Mode != ClockConfigMode.Off)
					{		
						// Slot 3 holding a Si538xRefConfig, which is the Si5348 case where the
						// indexer returns Ref, skips this block. So does a mode of Off, which
						// leaves the slot's registers untouched.
						config.EN[index] = Inputs[index].Precision_OOF_Enable;
						config.FAST_EN[index] = Inputs[index].Fast_OOF_Enable;

						// Splits the precision threshold into a coarse byte (x) and an extension
						// byte (y). See ConvertThresholdToRegs.
						ThresholdRegs tt = this.ConvertThresholdToRegs(this.Inputs[index].Precision_OOF_Trigger_Threshold);
						config.TRG_THR[index] = tt.x;
						config.TRG_THR_EXT[index] = tt.y;

						ThresholdRegs td = this.ConvertThresholdToRegs(this.Inputs[index].Precision_OOF_Clear_Threashold);
						config.CLR_THR[index] = td.x;
						config.CLR_THR_EXT[index] = td.y;

						// Fast thresholds are stored in 1000 steps minus one: 1000 gives 0, 4000
						// gives 3 and 16000 gives 15.
						config.FAST_TRG_THR[index] = (byte)(this.Inputs[index].Fast_OOF_Trigger_Threshold/1000 - 1);
						config.FAST_CLR_THR[index] = (byte)(this.Inputs[index].Fast_OOF_Clear_Threashold/1000 - 1);
                        config.DETWIN_SEL[index] = 5;
						// The fast detection window depends on die revision: 1 from revision 4 on,
						// otherwise 3.
						config.FAST_DETWIN_SEL[index] = (byte)((int)Design.Die_Revision_For_Write >= 4 ? 1 : 3);

						// calculate the ratio values
						string input_name = XDF.ZZ(302) + index + XDF.ZZ(188781);

						// make sure that it will fit into whole bits
						RationalFraction ratio = RationalFraction.HZ(
							RationalFraction.MZ(in_input.Frequency, RationalFraction.OA(input_scale[ref_input.OOF_Index])),
							RationalFraction.MZ(ref_input.Frequency, RationalFraction.OA(input_scale[index]))
						);
						if (RationalFraction.FA(ratio.QZ(), (double)VXK.DZ(NUM_WHOLE_BITS)))
						{
							throw new AGL(XDF.ZZ(264545), input_name, ratio);
						}

						// calculate the register values
						byte whole = RationalFraction.GA(ratio.QZ());
						RationalFraction fract = RationalFraction.PZ(ratio, RationalFraction.OA(whole));
						// RATIO_REF packs the whole part above NUM_FRAC_BITS (24) fractional bits.
						// With whole 1 and value 8388608 it becomes 16777216 + 8388608 = 25165824.
						uint fract_scale = (uint)Math.Pow(2, NUM_FRAC_BITS);
						uint value = RationalFraction.GA(RationalFraction.MZ(RationalFraction.OA(fract_scale), fract));

						//store the reslts
						config.RATIO_REF[index] = (uint)whole * fract_scale + value;

					}
				}
			}

			// configure the ref
			if (ref_input.OOF_Index <= 3)
			{
				// The reference's own monitors are forced on, overriding the user flags read in
				// the loop, when it sits in slots 0–3.
				config.EN[ref_input.OOF_Index] = true;
				config.FAST_EN[ref_input.OOF_Index] = true;
			}

			// disbale in8 (XAXB), as it isn't supported on the silicon
			if (Design.Arch_ID == Si538xArchID.Si5348)
			{
				// 1 << 24 is 16777216, which is whole part 1 with a zero fraction in the 24-bit
				// layout. This runs after the reference step, so EN[3] ends up false even when the
				// reference is slot 3.
				config.RATIO_REF[3] = 1 << 24;
				config.EN[3] = false;
			}

			//ask edut to set the OOF config
			edut.Set_OOF_Config(config, iIO);
		}
	
		/// <summary>
		/// Collects errors instead of throwing. A reference that is Off is reported only when
		/// ignore_incomplete_data_entry is false. Threshold ordering errors are always reported.
		/// </summary>
		public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
		{
			DesignCheckResult results = new DesignCheckResult();
			
			ISi538xInputPortClock ref_port = this.Design.Meta.Input_Or_Reference(this.Reference_Clock);
			if (ref_port.Mode == ClockConfigMode.Off)
			{
				if (!ignore_incomplete_data_entry)
				{
					results.Add_Error(PlanCalc.OOF, XDF.ZZ(264666), ref_port.Name);
				}
			}

			// Check all inputs
			for (int i = 0; i < this.Design.Meta.Num_Inputs_OOF_Monitorable; i++)
			{
				ISi538xInputPortClock port = (ISi538xInputPortClock)this[i];

				// Skip inputs that aren't configured as differential inputs.
				if (port == null || port.Mode != ClockConfigMode.External_Differential)
				{
					// Only External_Differential slots have their thresholds checked.
					continue;
				}

				// Make sure the OOF threshold settings are valid.
				if (this.Inputs[i].Precision_OOF_Clear_Threashold > this.Inputs[i].Precision_OOF_Trigger_Threshold)
				{
					// Clear may equal trigger. For example, a clear of 120 with a trigger of 100
					// is reported.
					results.Add_Error(PlanCalc.OOF, XDF.ZZ(264771), port.Name);
				}

				if (this.Inputs[i].Fast_OOF_Clear_Threashold > this.Inputs[i].Fast_OOF_Trigger_Threshold)
				{
					results.Add_Error(PlanCalc.OOF, XDF.ZZ(264911), port.Name);
				}
			}

			return results;
		}

		/// <summary>
		/// With Design null, the ?. yields a null bool?, which does not equal false, so nothing is
		/// changed.
		/// </summary>
		public void Fixup()
		{
			// if the project device doesn't support Precision OOF Extensions
			// the precision threshold settings are rounded
			if (this.Design?.Meta.Supports_Precision_OOF_Extension == false)
			{
				for (int i = 0; i < this.Inputs.Count; i++)
				{
					this.Inputs[i].Precision_OOF_Clear_Threashold = IBL.OL(this.Inputs[i].Precision_OOF_Clear_Threashold, 2);
					this.Inputs[i].Precision_OOF_Trigger_Threshold = IBL.OL(this.Inputs[i].Precision_OOF_Trigger_Threshold, 2);
				}
			}
		}

		/// <summary>
		/// Attaches design to this object and to every InputConfig in Inputs, which must already be
		/// non-null.
		/// </summary>
		internal void VY(Si538xDesign design)
		{
			this.Design = design;
			foreach (InputConfig input_config in this.Inputs)
			{
				input_config.Design = design;
			}
		}

		/// <summary>
		/// Maps a slot to a port. On the Si5348 slot 3 is Ref. Slot 4 is always XA_XB and is
		/// checked before the part's input count. Lower slots come from Config.Inputs while below
		/// Num_Inputs, otherwise null. For example, on a two-input part other than the Si5348,
		/// slots 2 and 3 return null.
		/// </summary>
		private ISi538xInputPortClock this[int index]
		{
			get
			{
				// the Si5348 doesn't have IN3 and use XA_XB as IN4
				if (Design.Arch_ID == Si538xArchID.Si5348 && index == 3)
				{
					return Design.Config.Ref;
				}
				if (index == 4)
				{
					return Design.Config.XA_XB;
				}
				if (index < Design.Part.Num_Inputs)
				{
					return Design.Config.Inputs[index];
				}
				return null;
			}
		}

        /// <summary>
        /// Per-input OOF settings. Write reads them by slot index, so list position must match the
        /// indexer's slot numbering.
        /// </summary>
        public class InputConfig : Si538xNotifyPropertyChanged
        {
					
			public static readonly string Precision_OOF_Enable_Key = XDF.ZZ(312780);
			public static readonly string Precision_OOF_Trigger_Threshold_Key = XDF.ZZ(312821);
			public static readonly string Precision_OOF_Clear_Threashold_Key = XDF.ZZ(312884);
			public static readonly string Fast_OOF_Enable_Key = XDF.ZZ(312945);
			public static readonly string Fast_OOF_Trigger_Threshold_Key = XDF.ZZ(312976);
			public static readonly string Fast_OOF_Clear_Threashold_Key = XDF.ZZ(313029);
			public static double Precision_Extension_Resolution;

            // The FOTF tool's name for it.
            public bool Use_Precision_OOF { get { return Precision_OOF_Enable; } set { Precision_OOF_Enable = value; } }

            public bool Precision_OOF_Enable
			{
				get
				{
					return SLZ<bool>(Precision_OOF_Enable_Key);
				}
				
				set
				{
					TLZ(Precision_OOF_Enable_Key, value);
				}
			}
            
            public double Precision_OOF_Trigger_Threshold
			{
				get
				{
					return SLZ<double>(Precision_OOF_Trigger_Threshold_Key);
				}
				
				set
				{
					TLZ(Precision_OOF_Trigger_Threshold_Key, value);
				}
			}

			public double Precision_OOF_Clear_Threashold
			{
				get
				{
					return SLZ<double>(Precision_OOF_Clear_Threashold_Key);
				}
				
				set
				{
					TLZ(Precision_OOF_Clear_Threashold_Key, value);
				}
			}

			public bool Fast_OOF_Enable
			{
				get
				{
					return SLZ<bool>(Fast_OOF_Enable_Key);
				}

				set
				{
					TLZ(Fast_OOF_Enable_Key, value);
				}
			}

			public int Fast_OOF_Trigger_Threshold
			{
				get
				{
					return SLZ<int>(Fast_OOF_Trigger_Threshold_Key);
				}
				
				set
				{
					TLZ(Fast_OOF_Trigger_Threshold_Key, value);
				}
			}

			public int Fast_OOF_Clear_Threashold
			{
				get
				{
					return SLZ<int>(Fast_OOF_Clear_Threashold_Key);
				}
				
				set
				{
					TLZ(Fast_OOF_Clear_Threashold_Key, value);
				}
			}

			/// <summary>
			/// True if either monitor type is enabled.
			/// </summary>
			public bool Is_OOF_Enabled
            {
				get
				{
					return this.Fast_OOF_Enable || this.Precision_OOF_Enable;
				}
			}

			[XmlIgnore]
			public SettingRange Precision_OOF_Trigger_Threshold_Range
			{
				get
				{
					// With the precision extension the minimum and step are 0.0625 and the maximum
					// is 512 − 0.0625 = 511.9375. Without it they are 2 and 510.
					double res;
				    double def;
                    double max;
					if (this.Design.Meta.Supports_Precision_OOF_Extension)
					{
                        res = extension_resolution;
                        def = extension_resolution;
                        max = 16 * 32 - def;
					}
					else
					{
                        res = regular_resolution;
                        def = regular_resolution;
                        max = 16 * 32 - def;
					}

					return new SettingRange(def, max, res);
				}
			}

			[XmlIgnore]
			public SettingRange Precision_OOF_Clear_Threshold_Range
			{
				get
				{
					// Clear range shares the trigger's minimum and step, and its maximum is the
					// current trigger value, matching Check's ordering rule.
					return new SettingRange(this.Precision_OOF_Trigger_Threshold_Range.Minimum, this.Precision_OOF_Trigger_Threshold, this.Precision_OOF_Trigger_Threshold_Range.Resolution);
				}
			}

			[XmlIgnore]
			public SettingRange Fast_OOF_Trigger_Threshold_Range
			{
				get
				{
					// 1000 to 16000 in 1000 steps, which Write encodes as 0 to 15.
					return new SettingRange(1000, 16000, 1000);
				}
			}

			[XmlIgnore]
			public SettingRange Fast_OOF_Clear_Threshold_Range
			{
				get
				{
					return new SettingRange(this.Fast_OOF_Trigger_Threshold_Range.Minimum, this.Fast_OOF_Trigger_Threshold, this.Fast_OOF_Trigger_Threshold_Range.Resolution);
				}
			}

            public InputConfig()
            {
				this.Init();
			}

            public InputConfig(Si538xDesign design)
                : base(design)
            {
				this.Init();
			}

			/// <summary>
			/// Defaults used by both constructors: precision thresholds 100 and fast thresholds
			/// 4000, with both monitors enabled.
			/// </summary>
			private void Init()
			{
				this.Precision_OOF_Trigger_Threshold = 100;
				this.Precision_OOF_Clear_Threashold = 100; 
				this.Precision_OOF_Enable = true;
				this.Fast_OOF_Trigger_Threshold = 4000;
				this.Fast_OOF_Clear_Threashold = 4000;
				this.Fast_OOF_Enable = true;
			}
        }
					
        public class InputConfigList : Si538xInputObservableCollection<InputConfig>
        {
            public InputConfigList()
            { }
            
            /// <summary>
            /// The loop only replaces entries already present after the base constructor, so the
            /// list length is whatever that constructor created.
            /// </summary>
            public InputConfigList(Si538xDesign design)
                : base(design)
            {
                for(int i=0; i < this.Count; i++)
                {
                    this[i] = new InputConfig(design);
                }
            }
			
        }


        private class ThresholdRegs
        {
			public byte x;
			public byte y;
        }

		/// <summary>
		/// Example with the extension: 100.5 gives x = (byte)(100.5 / 2) = 50, and y = (100.5 −
		/// 100) / 0.0625 = 8. Without it y stays 0 and the cast truncates, so 101 also gives x =
		/// 50. Values of 512 or more overflow the byte casts.
		/// </summary>
		private ThresholdRegs ConvertThresholdToRegs(double input)
		{

			// the default resolution for the wholw number part
			ThresholdRegs res = new ThresholdRegs();
			res.x = (byte)(input / regular_resolution);

			// if use can have pecision resolution values
			if (this.Design.Meta.Supports_Precision_OOF_Extension)
			{
				// calculate the rather part
				res.y = (byte)((input - (res.x * regular_resolution)) / extension_resolution);
			}

			return res;
		}

		private const double regular_resolution = 2;
		private const double extension_resolution = 0.0625;

		/// <summary>
		/// Gives fract_scale = 2^24 in Write. NUM_WHOLE_BITS feeds the ratio bound check there.
		/// </summary>
		private byte NUM_FRAC_BITS = 24;
		private byte NUM_WHOLE_BITS = 2;
	}
}
