/*
 * Holds a solved frequency plan for an Si512x-family design and writes it into an Si512xEasyDUT
 * device model. Candidate mini-plans are kept in Plans, keyed by PFD range, and Selected_Plan_Id
 * picks one of them. Write drives the device in a fixed order: spread-spectrum mode (skipped on
 * Si5124), clock input, input pins, the selected mini-plan, output drive strength, muxes, and then
 * part-specific OE, reference-output and regulator fields. Plan_Calc_Successful and
 * Plan_Calc_Unsuccessful copy a recommended crystal into the "Q-MAIN" input, or clear it, when
 * crystal recommendation is on. Plans is left out of XML serialization, and Post_Deserialize
 * restores Design and each mini-plan's link back to this plan.
 */
namespace Com.ValmeRix.Timing.Device.Si512x.FrequencyPlan {
    using System;
    using System.Diagnostics;
    using System.Collections;
    using Com.ValmeRix.Timing.Device.FrequencyPlan;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.Device.Misc;
    using System.Linq;
    using Com.ValmeRix.Timing.Device.IO;
    using Com.ValmeRix.Timing.Device.Si512x.Data;
    using Com.ValmeRix.Timing.Device.Si512x.IO;
    using Com.ValmeRix.Timing.Device.Si512x.Misc;
    using System.Collections.Generic;
    
    
    /// <summary>
    /// Represents a frequency plan.
    /// </summary>
    [Serializable()]
    public class Si512xFreqPlan :  FreqPlan<Si512xDesign, Si512xEstimatedPowerSet, Si512xEasyDUT> {
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Si512xFreqPlan"/> class.
        /// </summary>
        public Si512xFreqPlan() {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Si512xFreqPlan"/> class.
        /// </summary>
        /// <param name="design">The design.</param>
        public Si512xFreqPlan(Si512xDesign design) {
            // The parameterless constructor leaves Plans unset, so Plans must be assigned before
            // Selected_Plan or Post_Deserialize is used.
            this.Design = design;
            this.Plans = new Dictionary<OperationalPfd, Si512xMiniFreqPlan>();
        }
        
        /// <summary>
        /// Reports the solver's version constant, not a value stored on this plan.
        /// </summary>
        public override int Planner_Version {
            get {
                return Si512xFreqPlanSolver.Version;
            }
        }
        
        /// <summary>
        /// Excluded from XML serialization, so Plans must be filled another way before
        /// Post_Deserialize walks its values.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dictionary<OperationalPfd, Si512xMiniFreqPlan> Plans {
            get;
            set;
        }
        
        public Si512xMiniFreqPlan Selected_Plan {
            get {
                Si512xMiniFreqPlan retval;
                // TryGetValue leaves retval null when Selected_Plan_Id has no entry, so this
                // returns null instead of throwing. Write and ToString both test for that null.
                this.Plans.TryGetValue(Selected_Plan_Id, out retval);
                return retval;
            }
        }
        
        /// <summary>
        /// A null value means no crystal was recommended, and the two Plan_Calc_ callbacks branch
        /// on that.
        /// </summary>
        public Com.ValmeRix.Timing.Misc.RationalFraction Recommended_Crystal {
            get;
            set;
        }
        
        /// <summary>
        /// Read only by Plan_Calc_Unsuccessful, which marks the crystal as unrecommendable only
        /// while this is false.
        /// </summary>
        public bool Recommend_Successful {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the score.
        /// </summary>
        /// <value>The score.</value>
        public double Score {
            get;
            set;
        }
        
        /// <summary>
        /// The selected plan identifier
        /// </summary>
        public OperationalPfd Selected_Plan_Id {
            get;
            set;
        }
        
        /// <summary>
        /// Pad 2 mux.
        /// </summary>
        /// <value>The pad 2 mux.</value>
        public ushort Mux_Pad_2 {
            get;
            set;
        }
        
        /// <summary>
        /// Pad 3 mux.
        /// </summary>
        /// <value>The pad 3 mux.</value>
        public ushort Mux_Pad_3 {
            get;
            set;
        }
        
        /// <summary>
        /// Pad 9 mux.
        /// </summary>
        /// <value>The pad 9 mux.</value>
        public ushort Mux_Pad_9 {
            get;
            set;
        }
        
        /// <summary>
        /// Vco clkin mux.
        /// </summary>
        /// <value>The vco clkin mux.</value>
        public ushort Mux_Vco_Clkin {
            get;
            set;
        }
        
        /// <summary>
        /// The contains outputs from pll
        /// </summary>
        public bool Contains_Outputs_From_PLL {
            get;
            set;
        }
        
        /// <summary>
        /// Writes this instance.
        /// </summary>
        public override void Write(Si512xEasyDUT edut) {
            // Checked before any device write, so a missing selected plan throws without leaving
            // the DUT partly configured.
            if ((this.Selected_Plan == null)) {
                throw new System.InvalidOperationException(ErrorString.CannotWriteANullFreqPlan);
            }
            // Spread spectrum is set here for every part except Si5124.
            if ((((Si512xDesign)(this.Design)).Part_ID != PartID.Si5124)) {
                Si512xEasyDUT.FunctionMode ssMode = Si512xEasyDUT.FunctionMode.Off;
                int ssPadNumber = 0;
                // With SSON enabled, the pad comes from the first pin in SS_On mode; if no such
                // pin exists, the pad number stays 0.
                if (((Si512xDesign)(this.Design)).Meta.Is_SSON_Enabled()) {
                    ssMode = Si512xEasyDUT.FunctionMode.From_Pin_Input;
                    Si512xIOPin ssOnPin = ((Si512xDesign)(this.Design)).Config.IO_Pins.FirstOrDefault(pin  => (pin.Pin_Mode == Si512xIOPinMode.SS_On));
                    if ((ssOnPin != null)) {
                        ssPadNumber = ssOnPin.Pad_Number;
                    }
                }
                // Tested after the SSON case, so when both are enabled the mode ends up On while
                // the pad number found above is still passed.
                if (((Si512xDesign)(this.Design)).Meta.Is_SS_Enabled()) {
                    ssMode = Si512xEasyDUT.FunctionMode.On;
                }
                // Write_Input_Pins later calls Set_SS_Mode again for each input pin in SS_On mode,
                // so those calls come after this one.
                edut.Set_SS_Mode(ssMode, ssPadNumber, this.Private_Calculate_Spread(((Si512xDesign)(this.Design)).Config.Misc.Spread_Spectrum_Modulation_Type));
            }
            // Each stage is labelled in the DUT's debug output before it runs; the "Write VCO"
            // label precedes the OE, reference-output and regulator writes that follow.
            edut.Debug("Write Input", new string[0]);
            this.Write_Input(edut);
            edut.Debug("Write Input Pins", new string[0]);
            this.Write_Input_Pins(edut);
            edut.Debug("Write Selected Plan", new string[0]);
            this.Selected_Plan.Write(edut);
            edut.Debug("Write Output Pin Configuration", new string[0]);
            this.Write_Output_Pin_Configuration(edut);
            edut.Debug("Write Mux", new string[0]);
            this.Write_Mux(edut);
            edut.Debug("Write VCO", new string[0]);
            // On parts other than Si5121 and Si5123, OE_PAD_3 is set to 3 when no pin is in
            // Out_Enable mode. This matches the value Write_Input_Output_Enable uses for an enable
            // pin on a pad other than 2 or 9.
            if (((((Si512xDesign)(this.Design)).Part_ID != PartID.Si5121) 
                        && (((Si512xDesign)(this.Design)).Part_ID != PartID.Si5123))) {
                if (Enumerable.All(((Si512xDesign)(this.Design)).Config.IO_Pins, pin => (pin.Pin_Mode != Si512xIOPinMode.Out_Enable))) {
                    edut.Set(Si512xField.OE_PAD_3, 3);
                }
            }
            // This reads all configured IO pins, not only the assigned ones that the pin writers
            // use.
            if (Enumerable.Any(((Si512xDesign)(this.Design)).Config.IO_Pins, pin => (pin.Pin_Mode == Si512xIOPinMode.Ref_Clk))) {
                edut.Set(Si512xField.REF_OUT_EN, 1);
            }
            // VREG_BP is written only for Si5123 when the target is Version_A10.
            if ((((Si512xDesign)(this.Design)).Part_ID == PartID.Si5123)) {
                if ((((Si512xDesign)(this.Design)).Target == DeviceTarget.Version_A10)) {
                    edut.Set(Si512xField.VREG_BP, 1);
                }
            }
        }
        
        /// <summary>
        /// Always true, so a plan with an error is still reported.
        /// </summary>
        public override bool Include_Plan_With_Error_In_Report {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Returns an empty result whatever the flag, so no design checks are run at this level.
        /// </summary>
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry) {
            return new DesignCheckResult();
        }
        
        public override void Plan_Calc_Successful() {
            // Both callbacks do nothing unless crystal recommendation is on, so the repeated
            // Recommend_Crystal test below is always true once reached.
            if (!this.Design.Meta.Recommend_Crystal) {
                return;
            }
            // With no recommended crystal the user frequency on Q-MAIN is cleared; otherwise the
            // crystal becomes both the input frequency and its recorded recommendation.
            if (((this.Recommended_Crystal == null) 
                        && this.Design.Meta.Recommend_Crystal)) {
                this.Design.Config.Inputs["Q-MAIN"].Frequency_User = string.Empty;
            }
            else {
                this.Design.Config.Inputs["Q-MAIN"].Frequency = this.Recommended_Crystal;
                this.Design.Config.Inputs["Q-MAIN"].Recommended_Crystal = this.Recommended_Crystal;
            }
        }
        
        public override void Plan_Calc_Unsuccessful() {
            if (!this.Design.Meta.Recommend_Crystal) {
                return;
            }
            // Changes the input only when no crystal was recommended and the recommendation did
            // not succeed; in every other case the input is left as it was.
            if (((this.Recommended_Crystal == null) 
                        && this.Design.Meta.Recommend_Crystal)) {
                if ((this.Recommend_Successful == false)) {
                    this.Design.Config.Inputs["Q-MAIN"].Frequency_User = string.Empty;
                    this.Design.Config.Inputs["Q-MAIN"].Unable_To_Recommend_Crystal = true;
                }
            }
        }
        
        /// <summary>
        /// include_protected is not read. Unlike Write, a missing selected plan yields an error
        /// string instead of an exception.
        /// </summary>
        public override string ToString(A.WXK include_protected) {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            if ((this.Selected_Plan == null)) {
                return ErrorString.CannotSerializeANullFreqPlan;
            }
            // With frequency select on, both FS0 and FS1 are shown, labelled and padded by 7;
            // otherwise only FS0 is shown, unlabelled and unpadded.
            if (this.Design.Meta.Is_Freq_Select_Enabled) {
                this.To_String_When_Freq_Select(stringBuilder);
            }
            else {
                this.To_String_When_Not_Freq_Select(stringBuilder);
            }
            return stringBuilder.ToString();
        }
        
        /// <summary>
        /// Sets Design before the mini-plans run their own Post_Deserialize, because they receive
        /// this plan and may read its Design.
        /// </summary>
        public override void Post_Deserialize(Si512xDesign design) {
            this.Design = design;
            foreach (Si512xMiniFreqPlan item in this.Plans.Values) {
                item.Post_Deserialize(this);
            }
        }
        
        private void Write_Input(Si512xEasyDUT edut) {
            // Only the "Q-MAIN" input is written, and a null entry throws before any input state
            // is set.
            Si512xClockInputConfig favoriteInput = ((Si512xDesign)(this.Design)).Config.Inputs["Q-MAIN"];
            if ((favoriteInput == null)) {
                throw new System.InvalidOperationException(ErrorString.CannotSerializeMissingInput);
            }
            // The A10_Or_B target always gets clock state regardless of input mode. A crystal
            // frequency is written only in crystal state.
            if (((favoriteInput.Input_Mode == Si512xClockInputConfig.Si512xClockInputMode.CLK_In) 
                        || (((Si512xDesign)(this.Design)).Target == DeviceTarget.A10_Or_B))) {
                edut.Set_Input_State(Si512xEasyDUT.InputClockState.Clock);
            }
            else {
                edut.Set_Input_State(Si512xEasyDUT.InputClockState.Crystal);
                edut.Set_Input_Crystal_Freq(favoriteInput.Frequency);
            }
        }
        
        public void Write_Input_Pins(Si512xEasyDUT edut) {
            // pins is a deferred query, so Any, the loop and each helper below re-run
            // Assigned_Pins and the filter.
            System.Collections.Generic.IEnumerable<Si512xIOPin> pins = Enumerable.Where(((Si512xDesign)(this.Design)).Meta.Assigned_Pins(), pin => pin.Is_Input);
            // With no input pins, the power-down, OE, SS and freq-select writers are skipped along
            // with the pad settings.
            if (!Enumerable.Any(pins)) {
                return;
            }
            foreach (Si512xIOPin pin in pins) {
                edut.Set_Pad_IO_Mode(pin.Pad_Number, Si512xEasyDUT.PinMode.Input);
                // Only pad 2 has pull and inversion attributes. Pull is disabled unless the pin
                // says Up or Down, and any mode other than Active_High inverts to Low.
                if ((pin.Pad_Number == 2)) {
                    Si512xEasyDUT.PadPullMode pad2PullMode = Si512xEasyDUT.PadPullMode.Disabled;
                    Si512xEasyDUT.PadInversion pad2InvertMode = Si512xEasyDUT.PadInversion.High;
                    if ((pin.Pull_Mode == Si512xIOPin.PinPullMode.Up)) {
                        pad2PullMode = Si512xEasyDUT.PadPullMode.Up;
                    }
                    else if ((pin.Pull_Mode == Si512xIOPin.PinPullMode.Down)) {
                        pad2PullMode = Si512xEasyDUT.PadPullMode.Down;
                    }
                    if ((pin.Active_Mode == Com.ValmeRix.Timing.Misc.LogicMode.Active_High)) {
                        pad2InvertMode = Si512xEasyDUT.PadInversion.High;
                    }
                    else {
                        pad2InvertMode = Si512xEasyDUT.PadInversion.Low;
                    }
                    edut.Set_Pad2_Attributes(pad2PullMode, pad2InvertMode);
                }
            }
            // The function writers run after every input pad has been put into input mode.
            this.Write_Input_Power_Down(edut, pins);
            this.Write_Input_Output_Enable(edut, pins);
            this.Write_Input_SS_On(edut, pins);
            this.Write_Input_Freq_Select(edut, pins);
        }
        
        public void Write_Output_Pin_Configuration(Si512xEasyDUT edut) {
            IEnumerable<Si512xIOPin> pins = ((Si512xDesign)(this.Design)).Meta.Assigned_Pins().Where(pin => pin.Is_Output);
            // Every assigned output pin gets drive strength x3; no per-pin setting is consulted.
            foreach (Si512xIOPin pin in pins) {
                edut.Set_Drive_Strength(pin.Pad_Number, Si512xEasyDUT.DriveStrength.x3);
            }
        }
        
        public void Write_Input_Output_Enable(Si512xEasyDUT edut, IEnumerable<Si512xIOPin> pins) {
            foreach (Si512xIOPin pin in pins.Where(pin => (pin.Pin_Mode == Si512xIOPinMode.Out_Enable))) {
                // An enable pin on pad 3 writes nothing here. Pad 2 sets oe3Mode 1, pad 9 sets 2,
                // and any other pad keeps 3. For pads 2 and 9, Si5124 swaps the OE_PAD_2 and
                // OE_PAD_9 values.
                if ((pin.Pad_Number != 3)) {
                    ulong oe3Mode = 3;
                    if ((pin.Pad_Number == 2)) {
                        oe3Mode = 1;
                        edut.Set(Si512xField.OE_PAD_2, ((uint)(((Si512xDesign)(this.Design)).Part_ID == PartID.Si5124 ? 0 : 1)));
                        edut.Set(Si512xField.OE_PAD_9, ((uint)(((Si512xDesign)(this.Design)).Part_ID == PartID.Si5124 ? 1 : 0)));
                    }
                    else if ((pin.Pad_Number == 9)) {
                        oe3Mode = 2;
                        edut.Set(Si512xField.OE_PAD_2, ((uint)(((Si512xDesign)(this.Design)).Part_ID == PartID.Si5124 ? 1 : 0)));
                        edut.Set(Si512xField.OE_PAD_9, ((uint)(((Si512xDesign)(this.Design)).Part_ID == PartID.Si5124 ? 0 : 1)));
                    }
                    // Example: an Si5122 enable pin on pad 9 writes OE_PAD_2=0, OE_PAD_9=1,
                    // OE_PAD_3=2. The part checked here is the one on the pin's own design.
                    if (((((Si512xDesign)(pin.Design)).Part_ID == PartID.Si5122) 
                                || (((Si512xDesign)(pin.Design)).Part_ID == PartID.Si5124))) {
                        edut.Set(Si512xField.OE_PAD_3, oe3Mode);
                    }
                }
            }
        }
        
        public void Write_Input_Power_Down(Si512xEasyDUT edut, IEnumerable<Si512xIOPin> pins) {
            // On Si5124 each power-down pin sets a pad-specific field and PD itself is never
            // written. Within this branch the part is Si5124, so pad 2 always maps to
            // RDBUSY_PAD_2.
            if ((((Si512xDesign)(this.Design)).Part_ID == PartID.Si5124)) {
                foreach (Si512xIOPin pin in pins.Where(pin => (pin.Pin_Mode == Si512xIOPinMode.Power_Down))) {
                    if ((pin.Pad_Number == 2)) {
                        // PD_PAD2 resides in both '21 and '24, though Si5124 will use it for ReadBusy, and Si512x
                        // for actual PD_PAD2...
                        edut.Set((((Si512xDesign)(this.Design)).Part_ID == PartID.Si5124 ? Si512xField.RDBUSY_PAD_2 : Si512xField.PD_PAD_2), 1);
                        
                    }
                    else {
                        // Any power-down pin on Si5124 that is not on pad 2 sets PD_PAD_9.
                        edut.Set(Si512xField.PD_PAD_9, 1);
                    }
                }
                return;
            }
            // On other parts a single global PD bit is set if at least one input pin is in
            // Power_Down mode.
            if (Enumerable.All(pins, pin => (pin.Pin_Mode != Si512xIOPinMode.Power_Down))) {
                return;
            }
            edut.Set(Si512xField.PD, 1);
        }
        
        public void Write_Input_SS_On(Si512xEasyDUT edut, IEnumerable<Si512xIOPin> pins) {
            // Each SS_On pin sets pin-input spread mode with the same modulation percentage that
            // Write uses.
            foreach (Si512xIOPin pin in pins.Where(pin => (pin.Pin_Mode == Si512xIOPinMode.SS_On))) {
                edut.Set_SS_Mode(Si512xEasyDUT.FunctionMode.From_Pin_Input, pin.Pad_Number, this.Private_Calculate_Spread(((Si512xDesign)(this.Design)).Config.Misc.Spread_Spectrum_Modulation_Type));
            }
        }
        
        public void Write_Input_Freq_Select(Si512xEasyDUT edut, IEnumerable<Si512xIOPin> pins) {
            // Each freq-select pin is passed by pad number only; the FS0/FS1 contents come from
            // the selected mini-plan.
            foreach (Si512xIOPin pin in pins.Where(pin => (pin.Pin_Mode == Si512xIOPinMode.Freq_Select))) {
                edut.Set_Freq_Select_Mode(pin.Pad_Number);
            }
        }
        
        private Si512xEasyDUT.SpreadSpectrumPercentage Private_Calculate_Spread(Si512xSpreadSpectrumModulationType type) {
            // Only the three center-spread types map to a percentage, and every other type yields
            // None.
            switch (type) {
                case Si512xSpreadSpectrumModulationType.Center_Spread_Low:
                    return Si512xEasyDUT.SpreadSpectrumPercentage.Plus_Minus_25;
                case Si512xSpreadSpectrumModulationType.Center_Spread_Mid:
                    return Si512xEasyDUT.SpreadSpectrumPercentage.Plus_Minus_5;
                case Si512xSpreadSpectrumModulationType.Center_Spread_High:
                    return Si512xEasyDUT.SpreadSpectrumPercentage.Plus_Minus_1;
                default:
                    return Si512xEasyDUT.SpreadSpectrumPercentage.None;
            }
        }
        
        private void Write_Mux(Si512xEasyDUT edut) {
            // The ushort mux values are narrowed to byte, so only their low 8 bits reach the DUT.
            edut.Set_Mux(Si512xEasyDUT.Mux.Pad2, ((byte)(this.Mux_Pad_2)));
            edut.Set_Mux(Si512xEasyDUT.Mux.Pad9, ((byte)(this.Mux_Pad_9)));
            edut.Set_Mux(Si512xEasyDUT.Mux.VCO_CLKIN, ((byte)(this.Mux_Vco_Clkin)));
            // The pad 3 mux is written only for Si5122 and Si5124, matching the parts where
            // Write_Input_Output_Enable writes OE_PAD_3.
            if (((((Si512xDesign)(this.Design)).Part_ID == PartID.Si5122) 
                        || (((Si512xDesign)(this.Design)).Part_ID == PartID.Si5124))) {
                edut.Set_Mux(Si512xEasyDUT.Mux.Pad3, ((byte)(this.Mux_Pad_3)));
            }
        }
        
        private void To_String_When_Freq_Select(System.Text.StringBuilder strb) {
            strb.Append("FS0: ");
            // The padding argument of 7 matches the width of the "FS0: " and "FS1: " labels.
            strb.AppendLine(Selected_Plan.FS0.ToString_With_Line_Pading(7));
            strb.Append("FS1: ");
            strb.AppendLine(Selected_Plan.FS1.ToString_With_Line_Pading(7));
        }
        
        private void To_String_When_Not_Freq_Select(System.Text.StringBuilder strb) {
            if ((Selected_Plan == null)) {
                return;
            }
            strb.Append(Selected_Plan.FS0.ToString_With_Line_Pading(0));
        }
        
        /// <summary>
        /// Creates the offline DUT.
        /// </summary>
        /// <returns>An offline DUT.</returns>
        protected override Si512xEasyDUT Create_Offline_DUT() {
            // The offline DUT is built for the design's part, so part-specific fields written
            // later apply to that part.
            return new Si512xEasyDUT(((Si512xDesign)(this.Design)).Part_ID);
        }
        
        /// <summary>
        /// Preferred operational ranges for PFD.
        /// </summary>
        [Serializable()]
        public enum OperationalPfd {
            
            /// <summary>
            /// Low is 0, the enum's default value, so Selected_Plan_Id is Low until it is set.
            /// </summary>
            Low = 0,
            
            Mid = 1,
            
            High = 2,
            
            Optimal = 3,
        }
    }
}
