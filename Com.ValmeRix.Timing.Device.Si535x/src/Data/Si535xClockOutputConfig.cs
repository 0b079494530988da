/*
 * Holds one Si535x clock output's settings: format, drive strength, disabled state, feature flags,
 * pin-controlled function, a frequency-select child config and a phase delay, each kept in the
 * base property store under a key. An instance is built either with defaults or from an XML
 * element, where legacy boolean attributes are folded into the Features flags; Post_Deserialize
 * reattaches the child objects to the design afterwards. Write turns the output off, clears its
 * pin masks when the design has no target, and then, for supported outputs only, sets mode,
 * OE/FSel masks, multisynth phase offset and invert flag. Crosstalk is rolled up against
 * neighbouring outputs and can be cached on the object.
 */
using Com.ValmeRix.Timing.Device.Data;
using static Com.ValmeRix.Timing.Device.Data.Crosstalk;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Misc;
using NativeInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using RangeList = A.FrequencyRangeList;

namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
    [Serializable]
    [DesignMarker]
    public class Si535xClockOutputConfig : DesignCrosstalkativeClockOutputConfig<Si535xDesign, ClockOutputFormat, FixedPLLID>
    {
        #region Key Constants

        /// <summary>
        /// Property-store keys: each accessor below reads and writes its value under one of these
        /// names.
        /// </summary>
        public static string Disabled_State_Key = "Disabled_State";
        public static string Output_Features_Key = "Output_Features";
        public static string Pin_Controlled_Functions_Key = "Pin_Controlled_Functions";
        public static string Clock_Config_FS_Key = "Clock_Config_FS";
        public static string Drive_Strength_Key = "Drive_Strength";
        public static string Phase_Delay_Key = "Phase_Delay";

        #endregion

        #region Constructors

        /// <summary>
        /// Sets only the pin-controlled function; because that setter first reads the stored value
        /// into Previous_Pin_Controlled_Functions, the store must already answer Get_Prop for that
        /// key.
        /// </summary>
        public Si535xClockOutputConfig()
        {
            Pin_Controlled_Functions = PinControlledFunction.Output_Enable_0;
        }

        /// <summary>
        /// Chains to the defaults constructor using the index and name read from the element, then
        /// replaces Frequency, Mode, Disabled_State and Features with the stored values.
        /// </summary>
        internal Si535xClockOutputConfig(Si535xDesign design, XmlElement source_xml_element) 
            : this(   design, 
                    source_xml_element.Dear<int>(ClockConfig.Refine_Index), 
                    source_xml_element.Dear<string>(ClockConfig.Refine_Output_Name)
                )
        {
            // The frequency is kept as text in the XML and parsed back into a RationalFraction.
            Frequency = source_xml_element.Obtain(Frequency_Key, (string s) => new RationalFraction(s));
            Mode = ClockConfigMode.Off;
            // Mode is read from the XML only when the stored frequency is nonzero; a zero
            // frequency leaves the mode Off.
            if(Frequency != 0.0)
            {
                Mode = source_xml_element.Obtain<ClockConfigMode>(Mode_Key);
            }
            // Replaces the StopLow default set by the chained constructor.
            Disabled_State = source_xml_element.Obtain<OutputDisabledStateID>(Disabled_State_Key);

            //
            // Backward compatible.
            //

            if (source_xml_element.Obtain<bool>(ClockOutputFeature.Invert.ToString(), (string s) => Boolean.Parse(s)))
            {
                // Each legacy attribute named after a flag, such as Invert with the value true, is
                // ORed into Features. Features starts as None, so several true attributes add up
                // rather than replace each other.
                this.Features |= ClockOutputFeature.Invert;
            }
            if (source_xml_element.Obtain<bool>(ClockOutputFeature.SpreadSpectrum.ToString(), (string s) => Boolean.Parse(s)))
            {
                this.Features |= ClockOutputFeature.SpreadSpectrum;
            }
            if (source_xml_element.Obtain<bool>(ClockOutputFeature.VCXO.ToString(), (string s) => Boolean.Parse(s)))
            {
                this.Features |= ClockOutputFeature.VCXO;
            }

            // The pin function is forced to Output_Enable_0 whatever the XML holds.
            Pin_Controlled_Functions = PinControlledFunction.Output_Enable_0;
        }

        /// <summary>
        /// Defaults: LVCMOS at 1.8 V, drive strength 8, StopLow, no features. The FS config and the
        /// phase delay get a back reference to this output plus the same design and index.
        /// </summary>
        internal Si535xClockOutputConfig(Si535xDesign design, int index, string name)
            : base( design, index, name)
        {
            Clock_Config_FS = new Si535xFSelClockOutputConfig(this, design, index, name);
            this.Format = new ClockOutputFormat { Mode = OutputModeID.LVCMOS, IO_Voltage = 1.8 };
            Drive_Strength = 8;
            Disabled_State = OutputDisabledStateID.StopLow;
            this.Features = ClockOutputFeature.None;
            Phase_Delay = new Si535xPhaseDelayForOutput(this) {
                Design = design,
                Index = index
            };
        }

        #endregion

        /// <summary>
        /// When false, Write stops right after turning the output off and clearing masks. MSOP_10
        /// crosstalk neighbours are filtered by this value.
        /// </summary>
        public bool Is_Supported
        {
            get { return Si535xUtils.IsOutputIndexAllowed(this.Design, this); }
        }

        public OutputDisabledStateID Disabled_State
        {
            get { return Get_Prop<OutputDisabledStateID>(Disabled_State_Key); }
            set { Set_Prop(Disabled_State_Key, value); }
        }

        public ClockOutputFeature Features
        {
            get { return Get_Prop<ClockOutputFeature>(Output_Features_Key); }
            set { Set_Prop(Output_Features_Key, value); }
        }

        internal PinControlledFunction Previous_Pin_Controlled_Functions { get; set; }
        /// <summary>
        /// The setter records the currently stored value before overwriting it, so Previous holds
        /// the value from before the last assignment, even when that assignment changed nothing.
        /// </summary>
        public PinControlledFunction Pin_Controlled_Functions
        {
            get { return Get_Prop<PinControlledFunction>(Pin_Controlled_Functions_Key); }
            set
            {
                Previous_Pin_Controlled_Functions = Pin_Controlled_Functions;
                Set_Prop(Pin_Controlled_Functions_Key, value);
            }
        }

        /// <summary>
        /// The output driver's source setting that the Si535x clock output control watches.
        /// </summary>
        public int Si535x_Output_Driver_Source_AL { get; set; }

        public Si535xFSelClockOutputConfig Clock_Config_FS
        {
            get { return Get_Prop<Si535xFSelClockOutputConfig>(Clock_Config_FS_Key); }
            set { Set_Child_Prop(Clock_Config_FS_Key, value); }
        }

        /// <summary>
        /// True for either frequency-select pin function, FS0 or FS1.
        /// </summary>
        public bool Is_Fsel
        {
            get
            {
                return Pin_Controlled_Functions == PinControlledFunction.Frequency_Select_0 ||
                    Pin_Controlled_Functions == PinControlledFunction.Frequency_Select_1; 
            }
        }

        public int Drive_Strength
        {
            get { return Get_Prop<int>(Drive_Strength_Key); }
            set { Set_Prop(Drive_Strength_Key, value); }
        }

        public Si535xPhaseDelayForOutput Phase_Delay
        {
            get { return Get_Prop<Si535xPhaseDelayForOutput>(Phase_Delay_Key); }
            set { Set_Child_Prop(Phase_Delay_Key, value); }
        }

        /// <summary>
        /// Device writes, range limits and neighbour lookup all use this mapped index rather than
        /// Index.
        /// </summary>
        public override int Driver_Index
        {
            get { return Si535xUtils.MapOutputIndex(this); }
        }

        /// <summary>
        /// Only the first range entry is adjusted. Driver 6 or 7 gets both a 150 MHz ceiling and an
        /// 18.75 kHz floor; driver 8 gets the ceiling only; drivers 0 to 5 keep the base limits.
        /// </summary>
        public override RangeList Frequency_Ranges()
        {
            var result = base.Frequency_Ranges();

            if (this.Driver_Index > 5)
            {
                result[0].Max = 150e6;
            }

            if(this.Driver_Index == 6 || this.Driver_Index == 7)
            {
                result[0].Min = 18750.0;
            }

            return result;
        }

        public void Write(Si535xEasyDUT edut)
        {
            // The output is turned off before any mask changes, so an unsupported output is left
            // off.
            edut.Set_Output_State(this.Driver_Index, ClockConfigMode.Off);

            Set_Pin_Control_Mask(edut);

            if (!Is_Supported) { return; }

            edut.Set_Output_State(this.Driver_Index, Mode);

            // OE masks are written only for 5350 designs. FSel masks also need a device target;
            // with no target they stay cleared by Set_Pin_Control_Mask.
            if(Design.Is_5350)
            {
                Set_OE_Mask(edut);
                if(Design.Target != DeviceTarget.None)
                {
                    Set_FSel_Mask(edut);
                }
            }

            Set_Phase_Delay_Register_Masks(edut);

            edut.SetInvertedFlagByIndex(this.Driver_Index, Features.HasFlag(ClockOutputFeature.Invert));
        }

        /// <summary>
        /// Descriptors are gathered into a fresh local list so they can be appended to the caller's
        /// list, which may be null, and also cached. With persist false, the cached descriptors and
        /// crosstalk state stay as they were.
        /// </summary>
        public override CrosstalkRollup Compute_Crosstalk(List<CrosstalkDescriptor> caller_collector, bool persist) {
            List<CrosstalkDescriptor> local = new List<CrosstalkDescriptor>();
            var result = CrosstalkCalculator.RollupCrosstalk(this, this.Have_Crosstalk_With(), local);

            if (caller_collector != null) {
                caller_collector.AddRange(local);
            }

            if (persist) {
                Cached_Crosstalk_Descriptors = local;
                this.Set_Crosstalk_State(result.Crosstalk_State, result.Total_Score);
            }

            return result;
        }

        /// <summary>
        /// The phase delay's issues are appended to the base result, which is returned.
        /// </summary>
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            var result = base.Check(ignore_incomplete_data_entry);
            
            var phase_dly_checks = Phase_Delay.Check(ignore_incomplete_data_entry);

            result.Issues.AddRange(phase_dly_checks.Issues);

            return result;
        }

        /// <summary>
        /// The base handler runs first. Switching Mode to Off clears only the Invert flag; other
        /// features are kept.
        /// </summary>
        public override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);

            if(property == Mode_Key)
            {
                if(this.Mode == ClockConfigMode.Off)
                {
                    this.Features = this.Features.Turn(ClockOutputFeature.Invert, false);
                }
            }
        }

        /// <summary>
        /// Always false, so the crosstalk check never treats this output as LVCMOS, even with the
        /// LVCMOS default format.
        /// </summary>
        protected override bool Is_LVCMOS_For_Crosstalk_Check()
        {
            return false;
        }

        #region Misc

        /// <summary>
        /// Runs only when the design has no target. It clears both FSel masks, all three OE masks,
        /// the multisynth offset (drivers 0 to 5 only), the invert flag, and restores StopLow. With
        /// a target, nothing is reset here.
        /// </summary>
        private void Set_Pin_Control_Mask(Si535xEasyDUT edut)
        {
            if (Design.Target != DeviceTarget.None)
            {
                return;
            }

            edut.Set_FSel_Mask(Si535xEasyDUT.FselProfile.FS0, this.Driver_Index, false);
            edut.Set_FSel_Mask(Si535xEasyDUT.FselProfile.FS1, this.Driver_Index, false);
            edut.Set_OE_Mask(Si535xEasyDUT.OePin.OE0, this.Driver_Index, false);
            edut.Set_OE_Mask(Si535xEasyDUT.OePin.OE1, this.Driver_Index, false);

            if(this.Driver_Index < 6)
            {
                edut.Set_Multisynth_Offset((uint)this.Driver_Index, 0);
            }

            edut.SetOutputDisabledState(this.Driver_Index, OutputDisabledStateID.StopLow);

            edut.Set_OE_Mask(Si535xEasyDUT.OePin.OE2, this.Driver_Index, false);
            edut.SetInvertedFlagByIndex(this.Driver_Index, false);
        }

        /// <summary>
        /// A mask bit is set only when this output and the design-level config pick the same FS
        /// pin. For example, output FS0 with config FS1 clears both bits.
        /// </summary>
        private void Set_FSel_Mask(Si535xEasyDUT edut)
        {
            bool fsel0 = this.Pin_Controlled_Functions == PinControlledFunction.Frequency_Select_0;
            bool fsel1 = this.Pin_Controlled_Functions == PinControlledFunction.Frequency_Select_1;

            bool config_fsel0 = this.Design.Config.Pin_Controlled_Functions == PinControlledFunction.Frequency_Select_0;
            bool config_fsel1 = this.Design.Config.Pin_Controlled_Functions == PinControlledFunction.Frequency_Select_1;

            edut.Set_FSel_Mask(Si535xEasyDUT.FselProfile.FS0, this.Driver_Index, fsel0 && config_fsel0);
            edut.Set_FSel_Mask(Si535xEasyDUT.FselProfile.FS1, this.Driver_Index, fsel1 && config_fsel1);
        }

        /// <summary>
        /// Drivers above 5, or a delay with no actual time, leave the offset register untouched. On
        /// target-less designs, Set_Pin_Control_Mask has already zeroed it.
        /// </summary>
        private void Set_Phase_Delay_Register_Masks(Si535xEasyDUT edut)
        {
            if(this.Driver_Index > 5) { return; }

            if(Phase_Delay.Delay_Time_Actual == null)
            {
                return;
            }

            var register = Phase_Delay.Encode().Register;
            edut.Set_Multisynth_Offset((uint)this.Driver_Index, (ulong)register);
        }

        void Set_OE_Mask(Si535xEasyDUT edut)
        {
            bool oe0 = this.Pin_Controlled_Functions == PinControlledFunction.Output_Enable_0;
            bool oe1 = this.Pin_Controlled_Functions == PinControlledFunction.Output_Enable_1;
            bool oe2 = this.Pin_Controlled_Functions == PinControlledFunction.Output_Enable_2;

            var design = this.Design;
            var meta = this.Design.Meta;
            // The design-level function is taken over pins 0 through Maximum_Pin_Index; the end
            // bound is passed as Maximum_Pin_Index + 1.
            var config_pcf = design.Config.Pin_Controlled_Functions_By_Range(0, meta.Maximum_Pin_Index + 1);
            bool config_oe0 = config_pcf == PinControlledFunction.Output_Enable_0;
            bool config_oe1 = config_pcf == PinControlledFunction.Output_Enable_1;
            bool config_oe2 = config_pcf == PinControlledFunction.Output_Enable_2;

            edut.Set_OE_Mask(Si535xEasyDUT.OePin.OE0, this.Driver_Index, oe0 && config_oe0);
            edut.Set_OE_Mask(Si535xEasyDUT.OePin.OE1, this.Driver_Index, oe1 && config_oe1);

            // OE2 is written when the config selects OE2 or the target is not Merged. On a Merged
            // target without OE2 in the config, the OE2 mask keeps its previous value.
            if (config_oe2 || design.Target != DeviceTarget.Merged)
            {
                edut.Set_OE_Mask(Si535xEasyDUT.OePin.OE2, this.Driver_Index, oe2 && config_oe2);
            }
        }

        /// <summary>
        /// On MSOP_10, every supported output other than this driver is a neighbour. Otherwise
        /// outputs pair as even/odd: driver 4 gets output 5, driver 5 gets output 4, and an even
        /// driver with no successor in Outputs gets an empty list. The Outputs list is indexed by
        /// Driver_Index.
        /// </summary>
        IEnumerable<Si535xClockOutputConfig> Have_Crosstalk_With()
        {
            var others = new ClockConfigList<Si535xClockOutputConfig>();

            if (this.Design.Config.Package_Type == Si535xPackageType.MSOP_10)
            {
                return this.Design.Config.Outputs.Items.Where(x => Should_Care_Output(x));
            }

            if ( (this.Driver_Index % 2) == 0)
            {
                if ((this.Driver_Index + 1) < this.Design.Config.Outputs.Count)
                {
                    var other = this.Design.Config.Outputs[this.Driver_Index + 1];
                    others.Add(other);
                }
            }
            else
            {
                var other = this.Design.Config.Outputs[this.Driver_Index - 1];
                others.Add(other);
            }

            return others;
        }

        /// <summary>
        /// The comparison uses Driver_Index, so any output mapped to the same driver is excluded as
        /// well.
        /// </summary>
        bool Should_Care_Output(Si535xClockOutputConfig config)
        {
            return config.Is_Supported && config.Driver_Index != this.Driver_Index;
        }

        #endregion

        #region Post Deserial

        /// <summary>
        /// Reattaches the FS config and phase delay to the design and this output's index. Non-5350
        /// designs are forced back to Output_Enable_0, since only 5350 designs write OE masks.
        /// </summary>
        protected override void Post_Deserialize(Si535xDesign design)
        {
            base.Post_Deserialize(design);
            Clock_Config_FS.Post_Deserialize(this, design);
            Phase_Delay.Design = design;
            Phase_Delay.Index = this.Index;

            if (!design.Is_5350)
            {
                Pin_Controlled_Functions = PinControlledFunction.Output_Enable_0;
            }
        }

        /// <summary>
        /// Like the overload above, but the phase delay first gets its own Post_Deserialize with
        /// this output before its design and index are set.
        /// </summary>
        protected internal override void Post_Deserialize(Si535xDesign design, int index)
        {
            base.Post_Deserialize(design, index);
            Clock_Config_FS.Post_Deserialize(this, design);
            Phase_Delay.Post_Deserialize(this);
            Phase_Delay.Design = design;
            Phase_Delay.Index = this.Index;

            if (!design.Is_5350)
            {
                Pin_Controlled_Functions = PinControlledFunction.Output_Enable_0;
            }
        }

        #endregion
    }
}
