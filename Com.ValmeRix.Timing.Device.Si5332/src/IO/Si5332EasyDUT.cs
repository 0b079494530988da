/*
 * Builds an Si5332 register image offline by turning clock-design choices into named field writes:
 * input clocks, crystal load trims, output formats and disabled states, dividers, spread spectrum
 * and pin functions. Most methods build a setting name by joining Si5332FieldPiece strings with an
 * index, a profile name or a prefix derived from the output name. They then hand that name to the
 * inherited Set, Set_Bit or Set_Bits, and the base class stores the values and resolves the names
 * against the register map. Higher-level entry points such as Enable_Output_Driver and
 * Set_PLL_Input_Source first pick codes and then call the lower setters in a fixed order. A block
 * of alias methods near the end forwards the names used by configs and plans to those setters, and
 * four of them refuse with NotSupportedException.
 */
namespace Com.ValmeRix.Timing.Device.Si5332.IO {
    
    using System;
    using System.ComponentModel;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.IO;
    using Com.ValmeRix.Timing.Device.Common1.IO;
    using Com.ValmeRix.Timing.Device.Si5332.Data;
    using Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum;
    using Com.ValmeRix.Timing.Device.Si5332.Misc;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Misc;
    
    /// <summary>Used only to represent a DUT when no onboard DUT exists. 
    ///  NOT THREAD SAFE! You must synchronize access to the base class.
    ///  </summary>
    public class Si5332EasyDUT : CommonOfflineDUT1<Si5332RegmapRevision, Si5332Field, Si5332DieRevision, Si5332RegmapSetting, Si5332RegmapRegister> {
        
        /// <summary>
        /// Each constructor passes Si5332Globals.Reg_Map to the base, so every instance resolves
        /// field names against that one map; this overload supplies only the part ID.
        /// </summary>
        public Si5332EasyDUT (PartID part_id) : 
                base(part_id, Si5332Globals.Reg_Map) {
        }
        
        /// <summary>
        /// Same as the part-only constructor, but the caller fixes the die revision instead of
        /// leaving it to the base.
        /// </summary>
        public Si5332EasyDUT (PartID part_id, Si5332DieRevision rev) : 
                base(part_id, rev, Si5332Globals.Reg_Map) {
        }
        
        /// <summary>
        /// Hands an existing Si5332DUT to the base together with the part ID and the register map.
        /// </summary>
        public Si5332EasyDUT (PartID part_id, Si5332DUT dut) : 
                base(part_id, dut, Si5332Globals.Reg_Map) {
        }
        
        /// <summary>Assumes newest revision.</summary>
        protected override Si5332DieRevision Default_Die_Revision {
            // Read_Die_Revision at the end of the class also returns A3 without looking at its
            // argument, so both ways of getting a revision agree.
            get {
                return (Si5332DieRevision.A3);
            }
        }
        
        /// <summary>
        /// Every string-keyed write in this class goes through this.Set, so it passes through this
        /// override, which forwards to the base unchanged.
        /// </summary>
        public override void Set(string setting_id, ulong value) {
            base.Set(setting_id, value);
        }
        
        /// <summary>
        /// Index 0 is the crystal oscillator and indices from 1 up are the clock inputs, numbered
        /// from zero in the field names: index 2 builds CKIN0_BUF_TYPE + "1" + CKIN0_UNUSED_Name.
        /// No range check is made here.
        /// </summary>
        internal void Set_Input_Clock_State(int input_clock_index, InputClockState state) {
            // The name is built before the index 0 test; for index 0 it would carry a "-1" suffix,
            // and the next branch replaces it.
            string id = ((Si5332FieldPiece.CKIN0_BUF_TYPE.ToString() + (input_clock_index - 1)) 
                        + Si5332FieldPiece.CKIN0_UNUSED_Name);
            // The oscillator uses its own unused flag rather than the per-input pattern.
            if ((input_clock_index == 0)) {
                id = Si5332FieldPiece.XO_UNUSED_Name.ToString();
            }
            // Unused writes 1 and Enabled writes 0, whatever numbers the enum members hold.
            this.Set(id, ((ulong)((state == InputClockState.Unused) 
                            ? 1 : 0)));
            // Might be unnecessary, but unset buf_type if unused set to true
            if (((input_clock_index > 0) 
                        && (state == InputClockState.Unused))) {
                // Runs only for clock inputs marked Unused; the buffer-type field of the same
                // input is forced to 0, and the oscillator gets no buffer-type write.
                string buf_type_id = ((Si5332FieldPiece.CKIN0_BUF_TYPE.ToString() + (input_clock_index - 1)) 
                            + Si5332FieldPiece.CKIN0_BUF_TYPE_Name);
                this.Set(buf_type_id, ((ulong)(0)));
            }
        }
        
        /// <summary>
        /// Uses the same index-1 numbering as Set_Input_Clock_State, with no oscillator case.
        /// Differential writes 1 and LVCMOS writes 3, so the field does not receive the enum's own
        /// values (0 and 1). Any other value writes nothing.
        /// </summary>
        internal void Set_Input_Clock_Type(int input_clock_index, InputClockType type) {
            string id = ((Si5332FieldPiece.CKIN0_BUF_TYPE.ToString() + (input_clock_index - 1)) 
                        + Si5332FieldPiece.CKIN0_BUF_TYPE_Name);
            if ((type == InputClockType.Differential)) {
                this.Set(id, ((ulong)(1)));
            }
            else {
                if ((type == InputClockType.LVCMOS)) {
                    this.Set(id, ((ulong)(3)));
                }
            }
        }
        
        /// <summary>
        /// Writes the internal-capacitor enable directly; Set_Input_Load_Capacitance also sets this
        /// field, so the later call decides its final value.
        /// </summary>
        public void Set_Load_Capacitance_Enable(bool enabled) {
            base.Set(Si5332Field.XOSC_CINT_ENA, enabled);
        }
        
        public void Set_Input_Load_Capacitance(double xtal_capacitance, double stray_capacitance) {
            // The remaining capacitance is the crystal load minus the board stray and minus the
            // internal stray from Si5332Globals; both trim codes below are derived from it.
            double cap = ((xtal_capacitance - stray_capacitance) - Si5332Globals.Internal_Stray_Capacitance);
            // External-mode code: twice the capacitance over 0.485, rounded. For cap = 10 this
            // gives round(20 / 0.485) = round(41.237) = 41. Math.Round rounds a .5 to the even
            // neighbour, so 40.5 becomes 40.
            double ext_code = Math.Round(((cap * 2.0) 
                            / 0.485));
            // Internal-mode code: the same formula after Internal_Chip_Capacitance from
            // Si5332Globals is taken off the doubled value.
            double int_code = Math.Round((((cap * 2.0) 
                            - Si5332Globals.Internal_Chip_Capacitance) 
                            / 0.485));
            // The external code is tried first and must fit in 0..63. A negative code, or one of
            // 64 or more, falls through to the internal branch. For cap = 20, 40 / 0.485 = 82.47
            // rounds to 82, which is out of range.
            if (((ext_code >= 0.0) 
                        && (ext_code < 64.0))) {
                // External mode keeps the internal capacitors off, and the same code goes to both
                // the XIN and XOUT trims.
                base.Set(Si5332Field.XOSC_CINT_ENA, false);
                base.Set(Si5332Field.XOSC_CTRIM_XIN, ((ulong)(ext_code)));
                base.Set(Si5332Field.XOSC_CTRIM_XOUT, ((ulong)(ext_code)));
            }
            else {
                if (((int_code >= 0.0) 
                            && (int_code < 64.0))) {
                    // Internal mode turns the internal capacitors on and writes the internal code
                    // to both trims.
                    base.Set(Si5332Field.XOSC_CINT_ENA, true);
                    base.Set(Si5332Field.XOSC_CTRIM_XIN, ((ulong)(int_code)));
                    base.Set(Si5332Field.XOSC_CTRIM_XOUT, ((ulong)(int_code)));
                }
                else {
                    // Every check comes before any write, so an out-of-range load throws with the
                    // image unchanged.
                    throw new System.Exception("Capacitance is out out range!");
                }
            }
        }
        
        /// <summary>
        /// This and the next two setters use the Si5332Field overload of the base directly, so they
        /// do not pass through the string Set override.
        /// </summary>
        internal void Set_Imux_Disable(bool disable) {
            base.Set(Si5332Field.IMUX_DIS, disable);
        }
        
        internal void Set_Pdiv_Disable(bool disable) {
            base.Set(Si5332Field.PDIV_DIS, disable);
        }
        
        internal void Set_Pll_Disable(bool disable) {
            base.Set(Si5332Field.PLL_DIS, disable);
        }
        
        /// <summary>
        /// The field name is OUT0_DIS + output_number + OUT0_DIS_Name, and the option's integer
        /// (0..3) is written. Select_Bank_Source forwards bank numbers here.
        /// </summary>
        internal void Set_Output_Mux_Sel0(int output_number, OutputMuxSel0Options sel) {
            string id = ((Si5332FieldPiece.OUT0_DIS.ToString() + output_number) 
                        + Si5332FieldPiece.OUT0_DIS_Name);
            this.Set(id, ((ulong)(((int)(sel)))));
        }
        
        /// <summary>
        /// Same prefix as the mux setters, with the CKIN0_UNUSED_Name suffix; the boolean is
        /// written as given. Set_Output_Register_Manager forwards here.
        /// </summary>
        internal void Set_Output_Disable(int output_number, bool disable) {
            string id = ((Si5332FieldPiece.OUT0_DIS.ToString() + output_number) 
                        + Si5332FieldPiece.CKIN0_UNUSED_Name);
            this.Set(id, disable);
        }
        
        /// <summary>
        /// Same prefix with the OUT0_SEL_Name suffix; OutputMuxSel1Options values 0..7 are written
        /// as integers.
        /// </summary>
        internal void Set_Output_Mux_Sel1(int output_number, OutputMuxSel1Options sel) {
            string id = ((Si5332FieldPiece.OUT0_DIS.ToString() + output_number) 
                        + Si5332FieldPiece.OUT0_SEL_Name);
            this.Set(id, ((ulong)(((int)(sel)))));
        }
        
        /// <summary>Enables the output driver. Also sets mode.</summary>
        internal void Enable_Output_Driver(string output_name, OutputModeID mode, double voltage, 
                double frequency, Si5332ClockOutputFormatSlewRate slew, Si5332ClockTerminationType term_type) {
            // The output name becomes the driver setting base. The CMOS impedance, slew and format
            // writes below all append their suffix to it.
            string drv_setting = this.Output_Setting_Base_From_Output_Name(output_name);
            // Starts at Off. A mode none of the branches matches, or an HCSL termination that is
            // neither Internal nor External, leaves Off and writes Off at the end.
            OutputDriverMode driver_mode = OutputDriverMode.Off;
            if ((mode == OutputModeID.LVDS)) {
                // At 2.5 V and above the 2.5/3.3 code is chosen (4), and below that the 1.8 code
                // (5). For example, 3.3 gives 4 and 1.8 gives 5.
                driver_mode = ((voltage >= 2.5) 
                            ? OutputDriverMode.LVDS_2p5_3p3 : OutputDriverMode.LVDS_1p8);
            }
            else {
                if ((mode == OutputModeID.LVDS_Negated)) {
                    // The negated LVDS mode uses the Fast codes: 6 at 2.5 V and above, 7 below.
                    driver_mode = ((voltage >= 2.5) 
                                ? OutputDriverMode.LVDS_2p5_3p3_Fast : OutputDriverMode.LVDS_1p8_Fast);
                }
                else {
                    if ((mode == OutputModeID.HCSL)) {
                        // Comparisons are exact on doubles, so 50.0 and 42.5 pass but 49.999
                        // throws. Through Configure_Output_Format this parameter carries the
                        // impedance value.
                        if (((frequency != 50) 
                                    && (frequency != 42.5))) {
                            throw new System.ArgumentOutOfRangeException("Frequency must be 50MHz or 42.5MHz");
                        }
                        // Both sides are cast to int before comparing. Internal termination gives
                        // 9 for 50 and 11 for 42.5.
                        if ((((int)(term_type)) 
                                    == ((int)(Si5332ClockTerminationType.Internal)))) {
                            driver_mode = ((frequency == 50) 
                                        ? OutputDriverMode.HCSL_50_Ohm_Internal : OutputDriverMode.HCSL_42p5_Ohm_Internal);
                        }
                        else {
                            if ((term_type == Si5332ClockTerminationType.External)) {
                                // External termination gives 8 for 50 and 10 for 42.5.
                                driver_mode = ((frequency == 50) 
                                            ? OutputDriverMode.HCSL_50_Ohm_External : OutputDriverMode.HCSL_42p5_Ohm_External);
                            }
                        }
                    }
                    else {
                        if ((mode == OutputModeID.LVPECL)) {
                            driver_mode = OutputDriverMode.LVPECL;
                        }
                        else {
                            if (((((mode == OutputModeID.CMOS_Dual) 
                                        || (mode == OutputModeID.CMOS_Negative)) 
                                        || (mode == OutputModeID.CMOS_Positive)) 
                                        || (mode == OutputModeID.CMOS))) {
                                // For the four CMOS modes the value must be exactly 50 or 25, and
                                // anything else throws before any write.
                                if (((frequency != 50) 
                                            && (frequency != 25))) {
                                    throw new System.ArgumentOutOfRangeException("Frequency must be 50MHz or 42.5MHz");
                                }
                                // The slew is converted before any write, so an unsupported slew
                                // throws with nothing changed.
                                OutputDriverCMOSSlew cmos_slew = this.Get_Driver_CMOS_Slew(slew);
                                // CMOS_Positive gives 1 and CMOS_Negative gives 2. Both CMOS_Dual
                                // and plain CMOS give 3.
                                driver_mode = ((mode == OutputModeID.CMOS_Positive) 
                                            ? OutputDriverMode.CMOS_Single_Positive : ((mode == OutputModeID.CMOS_Negative) 
                                            ? OutputDriverMode.CMOS_Single_Negative : OutputDriverMode.CMOS_Dual));
                                // 50 selects Ohms_50 (code 0) and 25 selects Ohms_25 (code 1).
                                // Impedance and slew are written before the format field.
                                this.Set_Output_Driver_CMOS_Impedance(drv_setting, ((frequency == 50) 
                                                ? OutputDriverCMOSImpedance.Ohms_50 : OutputDriverCMOSImpedance.Ohms_25));
                                this.Set_Output_Driver_CMOS_Slew(drv_setting, cmos_slew);
                            }
                        }
                    }
                }
            }
            // The format field is written last. For non-CMOS modes nothing was written earlier, so
            // a refusal by the part check in Set_Output_Driver_Mode leaves the image unchanged.
            this.Set_Output_Driver_Mode(drv_setting, driver_mode);
        }
        
        /// <summary>Set the disabled state of an output driver based on its output mode.</summary>
        public void Set_Output_Disabled_State(string output_name, OutputModeID mode, 
                OutputDisabledStateID state) {
            // Maps the output name to its driver base, then picks a helper by mode. Each helper
            // writes the PN, MN and DTYPE fields in that order. Modes outside the listed cases
            // throw before any write.
            string drv_setting = this.Output_Setting_Base_From_Output_Name(output_name);
            switch (mode) {
                case OutputModeID.LVDS:
                case OutputModeID.LVDS_Negated:
                case OutputModeID.LVPECL:
                case OutputModeID.HCSL:
                    this.Set_Output_Disabled_State_LVDS_LVPECL_HCSL(drv_setting, state);
                    break;
                case OutputModeID.CMOS_Dual:
                    this.Set_Output_Disabled_State_CMOS_Dual(drv_setting, state);
                    break;
                case OutputModeID.CMOS:
                    this.Set_Output_Disabled_State_CMOS(drv_setting, state);
                    break;
                case OutputModeID.CMOS_Positive:
                    this.Set_Output_Disabled_State_CMOS_Pos(drv_setting, state);
                    break;
                case OutputModeID.CMOS_Negative:
                    this.Set_Output_Disabled_State_CMOS_Neg(drv_setting, state);
                    break;
                default:
                    throw new Exception(String.Format("Do not know how to set disabled state for mode {0}.", mode));
            }
        }
        
        /// <summary>
        /// Differential formats: StopLow writes PN 0, MN 0, DTYPE 0; StopHigh writes 0, 0, 1; HiZ
        /// writes 1, 0, 0. Any other state throws InvalidEnumArgumentException before writing.
        /// </summary>
        private void Set_Output_Disabled_State_LVDS_LVPECL_HCSL(string output_name_driver, OutputDisabledStateID state) {
            string p_n_setting = (output_name_driver + Si5332FieldPiece.OUT0_DRV_DTYPE_PN_Name);
            string m_n_setting = (output_name_driver + Si5332FieldPiece.OUT0_DRV_DTYPE_MN_Name);
            string dtype_setting = (output_name_driver + Si5332FieldPiece.OUT0_DRV_DTYPE_Name);
            if ((state == OutputDisabledStateID.StopLow)) {
                this.Set(p_n_setting, ((ulong)(0)));
                this.Set(m_n_setting, ((ulong)(0)));
                this.Set(dtype_setting, ((ulong)(0)));
            }
            else {
                if ((state == OutputDisabledStateID.StopHigh)) {
                    this.Set(p_n_setting, ((ulong)(0)));
                    this.Set(m_n_setting, ((ulong)(0)));
                    this.Set(dtype_setting, ((ulong)(1)));
                }
                else {
                    if ((state == OutputDisabledStateID.HiZ)) {
                        this.Set(p_n_setting, ((ulong)(1)));
                        this.Set(m_n_setting, ((ulong)(0)));
                        this.Set(dtype_setting, ((ulong)(0)));
                    }
                    else {
                        throw new System.ComponentModel.InvalidEnumArgumentException("state");
                    }
                }
            }
        }
        
        /// <summary>
        /// Plain CMOS: StopLow and HiZ match the differential table, but StopHigh sets MN to 3
        /// (bits 0 and 1) instead of DTYPE to 1.
        /// </summary>
        private void Set_Output_Disabled_State_CMOS(string output_name_driver, OutputDisabledStateID state) {
            string p_n_setting = (output_name_driver + Si5332FieldPiece.OUT0_DRV_DTYPE_PN_Name);
            string m_n_setting = (output_name_driver + Si5332FieldPiece.OUT0_DRV_DTYPE_MN_Name);
            string dtype_setting = (output_name_driver + Si5332FieldPiece.OUT0_DRV_DTYPE_Name);
            if ((state == OutputDisabledStateID.StopLow)) {
                this.Set(p_n_setting, ((ulong)(0)));
                this.Set(m_n_setting, ((ulong)(0)));
                this.Set(dtype_setting, ((ulong)(0)));
            }
            else {
                if ((state == OutputDisabledStateID.StopHigh)) {
                    this.Set(p_n_setting, ((ulong)(0)));
                    // Set_Output_Driver_CMOS_Polarity treats bit 0 of MN as the p leg and bit 1 as
                    // the m leg, so 3 sets both bits.
                    this.Set(m_n_setting, ((ulong)(3)));
                    this.Set(dtype_setting, ((ulong)(0)));
                }
                else {
                    if ((state == OutputDisabledStateID.HiZ)) {
                        this.Set(p_n_setting, ((ulong)(1)));
                        this.Set(m_n_setting, ((ulong)(0)));
                        this.Set(dtype_setting, ((ulong)(0)));
                    }
                    else {
                        throw new System.ComponentModel.InvalidEnumArgumentException("state");
                    }
                }
            }
        }
        
        /// <summary>
        /// Dual CMOS: StopLow writes MN 2, StopHigh writes MN 1, and HiZ writes PN 1 together with
        /// MN 1. DTYPE stays 0 in all three.
        /// </summary>
        private void Set_Output_Disabled_State_CMOS_Dual(string output_name_driver, OutputDisabledStateID state) {
            string p_n_setting = (output_name_driver + Si5332FieldPiece.OUT0_DRV_DTYPE_PN_Name);
            string m_n_setting = (output_name_driver + Si5332FieldPiece.OUT0_DRV_DTYPE_MN_Name);
            string dtype_setting = (output_name_driver + Si5332FieldPiece.OUT0_DRV_DTYPE_Name);
            if ((state == OutputDisabledStateID.StopLow)) {
                this.Set(p_n_setting, ((ulong)(0)));
                this.Set(m_n_setting, ((ulong)(2)));
                this.Set(dtype_setting, ((ulong)(0)));
            }
            else {
                if ((state == OutputDisabledStateID.StopHigh)) {
                    this.Set(p_n_setting, ((ulong)(0)));
                    this.Set(m_n_setting, ((ulong)(1)));
                    this.Set(dtype_setting, ((ulong)(0)));
                }
                else {
                    if ((state == OutputDisabledStateID.HiZ)) {
                        this.Set(p_n_setting, ((ulong)(1)));
                        this.Set(m_n_setting, ((ulong)(1)));
                        this.Set(dtype_setting, ((ulong)(0)));
                    }
                    else {
                        throw new System.ComponentModel.InvalidEnumArgumentException("state");
                    }
                }
            }
        }
        
        /// <summary>
        /// Positive-only CMOS: StopHigh writes MN 1, which is bit 0 in the polarity layout; StopLow
        /// and HiZ match plain CMOS.
        /// </summary>
        private void Set_Output_Disabled_State_CMOS_Pos(string output_name_driver, OutputDisabledStateID state) {
            string p_n_setting = (output_name_driver + Si5332FieldPiece.OUT0_DRV_DTYPE_PN_Name);
            string m_n_setting = (output_name_driver + Si5332FieldPiece.OUT0_DRV_DTYPE_MN_Name);
            string dtype_setting = (output_name_driver + Si5332FieldPiece.OUT0_DRV_DTYPE_Name);
            if ((state == OutputDisabledStateID.StopLow)) {
                this.Set(p_n_setting, ((ulong)(0)));
                this.Set(m_n_setting, ((ulong)(0)));
                this.Set(dtype_setting, ((ulong)(0)));
            }
            else {
                if ((state == OutputDisabledStateID.StopHigh)) {
                    this.Set(p_n_setting, ((ulong)(0)));
                    this.Set(m_n_setting, ((ulong)(1)));
                    this.Set(dtype_setting, ((ulong)(0)));
                }
                else {
                    if ((state == OutputDisabledStateID.HiZ)) {
                        this.Set(p_n_setting, ((ulong)(1)));
                        this.Set(m_n_setting, ((ulong)(0)));
                        this.Set(dtype_setting, ((ulong)(0)));
                    }
                    else {
                        throw new System.ComponentModel.InvalidEnumArgumentException("state");
                    }
                }
            }
        }
        
        /// <summary>
        /// Negative-only CMOS: StopHigh writes MN 2, which is bit 1 in the polarity layout; StopLow
        /// and HiZ match plain CMOS.
        /// </summary>
        private void Set_Output_Disabled_State_CMOS_Neg(string output_name_driver, OutputDisabledStateID state) {
            string p_n_setting = (output_name_driver + Si5332FieldPiece.OUT0_DRV_DTYPE_PN_Name);
            string m_n_setting = (output_name_driver + Si5332FieldPiece.OUT0_DRV_DTYPE_MN_Name);
            string dtype_setting = (output_name_driver + Si5332FieldPiece.OUT0_DRV_DTYPE_Name);
            if ((state == OutputDisabledStateID.StopLow)) {
                this.Set(p_n_setting, ((ulong)(0)));
                this.Set(m_n_setting, ((ulong)(0)));
                this.Set(dtype_setting, ((ulong)(0)));
            }
            else {
                if ((state == OutputDisabledStateID.StopHigh)) {
                    this.Set(p_n_setting, ((ulong)(0)));
                    this.Set(m_n_setting, ((ulong)(2)));
                    this.Set(dtype_setting, ((ulong)(0)));
                }
                else {
                    if ((state == OutputDisabledStateID.HiZ)) {
                        this.Set(p_n_setting, ((ulong)(1)));
                        this.Set(m_n_setting, ((ulong)(0)));
                        this.Set(dtype_setting, ((ulong)(0)));
                    }
                    else {
                        throw new System.ComponentModel.InvalidEnumArgumentException("state");
                    }
                }
            }
        }
        
        /// <summary>Set the disabled output state.</summary>
        public void Set_Output_Disabled_State(string driver_name, OutputDriverDisabledState state) {
            // This overload takes a driver setting base rather than an output name. It writes the
            // enum integer straight into the PN field: Stop_Low 0, Stop_High 1, HiZ 3.
            string id = (driver_name + Si5332FieldPiece.OUT0_DRV_DTYPE_PN_Name);
            this.Set(id, ((ulong)(((int)(state)))));
        }
        
        public void Set_Output_Driver_CMOS_Slew(string driver_name, OutputDriverCMOSSlew slew) {
            // driver_name must already be a setting base; slew codes 0..3 are written as their
            // integers.
            string id = (driver_name + Si5332FieldPiece.OUT0_DRV_SLEW_Name);
            this.Set(id, ((ulong)(((int)(slew)))));
        }
        
        public void Set_Output_Driver_CMOS_Impedance(string driver_name, OutputDriverCMOSImpedance impedance) {
            // Also expects a setting base; Ohms_50 writes 0 and Ohms_25 writes 1.
            string id = (driver_name + Si5332FieldPiece.OUT0_DRV_CMOS_IMP_Name);
            this.Set(id, ((ulong)(((int)(impedance)))));
        }
        
        public void Set_Output_Driver_CMOS_Polarity(string driver_name, bool p_polarity, bool m_polarity) {
            // Only bits 0 (p) and 1 (m) of the MN field are addressed, through two separate
            // Set_Bit calls.
            string id = (driver_name + Si5332FieldPiece.OUT0_DRV_DTYPE_MN_Name);
            this.Set_Bit(id, 0, p_polarity);
            this.Set_Bit(id, 1, m_polarity);
        }
        
        public void Set_Output_Driver_Mode(string driver_name, OutputDriverMode mode) {
            // On the Si5332D part only the three CMOS modes and Off are accepted. The check runs
            // before the write, so a refused mode changes nothing.
            if ((base.Part_ID == PartID.Si5332D)) {
                if (((mode != OutputDriverMode.CMOS_Dual) 
                            && ((mode != OutputDriverMode.CMOS_Single_Negative) 
                            && ((mode != OutputDriverMode.CMOS_Single_Positive) 
                            && (mode != OutputDriverMode.Off))))) {
                    throw new System.Exception("Si5332D only supports CMOS output on outputs 0 and 1!");
                }
            }
            string id = (driver_name + Si5332FieldPiece.OUT0_DRV_FMT_Name);
            // The OutputDriverMode integer (0..12) is written into the format field.
            this.Set(id, ((ulong)(((int)(mode)))));
        }
        
        internal void Enable_Clock_Config_Mode(string output_name, ClockConfigMode mode) {
            // The channel flag uses the CKIN0_UNUSED_Name suffix and the output enable uses
            // OUT0_OE_ENx_Name, both under the output's setting base.
            string op_setting = this.Output_Setting_Base_From_Output_Name(output_name);
            string channel_setting = (op_setting + Si5332FieldPiece.CKIN0_UNUSED_Name);
            string clock_setting = (op_setting + Si5332FieldPiece.OUT0_OE_ENx_Name);
            switch (mode) {
                // Disabled writes channel 1 and enable 0, Enabled writes 0 and 1, and Stopped
                // writes 0 and 0. Both fields are written in every valid case.
                case ClockConfigMode.Disabled:
                    this.Set(channel_setting, ((ulong)(1)));
                    this.Set(clock_setting, ((ulong)(0)));
                    break;
                case ClockConfigMode.Enabled:
                    this.Set(channel_setting, ((ulong)(0)));
                    this.Set(clock_setting, ((ulong)(1)));
                    break;
                case ClockConfigMode.Stopped:
                    this.Set(channel_setting, ((ulong)(0)));
                    this.Set(clock_setting, ((ulong)(0)));
                    break;
                default:
                    // An undefined mode value throws before either field is written.
                    throw new System.ArgumentException("Invalid mode");
            }
        }
        
        internal void Set_Output_Driver_Impedance(string driver_name, int driver_impedance_setting) {
            // The check covers 0..7 inclusive and runs before the write, since the value must fit
            // the amplitude field's codes.
            if (((driver_impedance_setting < 0) 
                        || (driver_impedance_setting > 7))) {
                throw new System.ArgumentOutOfRangeException("Driver impedence must be an value from 0 to 7 inclusive.");
            }
            // Unlike the public driver setters, this one maps its name argument through the
            // output-name lookup first.
            string output_name = this.Output_Setting_Base_From_Output_Name(driver_name);
            string id = (output_name + Si5332FieldPiece.OUT0_AMP_Name);
            this.Set(id, ((ulong)(((uint)(driver_impedance_setting)))));
        }
        
        public void Set_Spread_Spectrum_State(int id_index, Profile profile, SpreadSpectrumDirection state) {
            // Enum concatenation uses the member name, so id_index 2 with Profile.B builds N5_N0 +
            // "2" + "B" + PROF_ID_SYNC_EN_NAME.
            string sync_en = (((Si5332FieldPiece.N5_N0.ToString() + id_index) 
                            + profile) + Si5332FieldPiece.PROF_ID_SYNC_EN_NAME);
            string direction = (((Si5332FieldPiece.N5_N0.ToString() + id_index) 
                            + profile) + Si5332FieldPiece.PROF_ID_SSCG_DIR_NAME);
            // The sync enable is 1 for Center and Down and 0 for Disabled.
            this.Set(sync_en, ((ulong)(((state != SpreadSpectrumDirection.Disabled) 
                            ? 1 : 0))));
            // The direction field gets the enum's byte value: Disabled 0, Center 1, Down 3.
            this.Set(direction, ((ulong)(((byte)(state)))));
        }
        
        public void Set_Spread_Spectrum_State(int id_index, Profile profile, 
                Si5332SpreadSpectrumDirection state) {
            // Center_Spread maps to Center and Down_Spread to Down. Every other value becomes
            // Disabled, which then writes 0 to both sync enable and direction.
            SpreadSpectrumDirection direction;
            if ((state == Si5332SpreadSpectrumDirection.Center_Spread)) {
                direction = SpreadSpectrumDirection.Center;
            }
            else {
                if ((state == Si5332SpreadSpectrumDirection.Down_Spread)) {
                    direction = SpreadSpectrumDirection.Down;
                }
                else {
                    direction = SpreadSpectrumDirection.Disabled;
                }
            }
            this.Set_Spread_Spectrum_State(id_index, profile, direction);
        }
        
        public void Clear_Pin_Functions() {
            // Clears the low and high power-down enables and the inversion mask, then zeroes the
            // fourteen fields APP_CTRL0 through APP_CTRL13. The PMUX_SEL bits are left as they
            // are.
            base.Set(Si5332Field.GPIO_PDWN_ENAL, ((ulong)(0)));
            base.Set(Si5332Field.GPIO_PDWN_ENAH, ((ulong)(0)));
            base.Set(Si5332Field.PMUX_INV, ((ulong)(0)));
            for (int i = 0; (i < 14); i++) {
                this.Set(String.Format("APP_CTRL{0}", i), ((ulong)(0)));
            }
        }
        
        internal void Set_Pin_Function(uint pin_number, Si5332PinControlledFunction pin_ctrl_func) {
            // Pins 0 to 7 use the low select register and every other pin uses the
            // high one. The bit index is pin - 8 for pins above 7, so pin 8 maps to bit 0 of the
            // high register.
            string id = String.Format("PMUX_SEL{0}", ((pin_number < 8) 
                            ? "L" : "H"));
            // The select bit is set only when the pin has no function and cleared otherwise. For
            // example, pin 10 addresses bit 2 of PMUX_SELH.
            this.Set_Bit(id, ((int)(((pin_number > 7) ? (pin_number - 8) : pin_number))), (pin_ctrl_func == Si5332PinControlledFunction.None));
            if ((pin_ctrl_func == Si5332PinControlledFunction.LOS)) {
                // LOS skips the function table and rewrites the whole APP_CTRL3 field.
                this.Set_Gpio_Los_Settings(pin_number);
            }
            else {
                // Every table entry is checked with no early exit, so each entry matching the
                // function has its setting written.
                foreach (Si5332Globals.ControlFunctionInfo info in Si5332Globals.Control_Function_Info) {
                    if (object.Equals(pin_ctrl_func, info.Control_Function)) {
                        if (Si5332Utils.Is_OEB_Function(info.Control_Function)) {
                            // Output-enable functions also set their own bit of PMUX_INV, at the
                            // entry's Index.
                            base.Set_Bit(Si5332Field.PMUX_INV, info.Index, true);
                        }
                        if (info.Lower_Nibble) {
                            // The pin number goes into bits 3..0 or bits 7..4 of the entry's
                            // setting, as the entry's Lower_Nibble flag says. Pin 5 in the upper
                            // nibble gives bits 7..4 = 5.
                            base.Set_Bits(info.Setting, 3, 0, ((ulong)(pin_number)));
                        }
                        else {
                            base.Set_Bits(info.Setting, 7, 4, ((ulong)(pin_number)));
                        }
                    }
                }
            }
        }
        
        /// <summary>Special func for Si5332*-D only. Only for GPIO_5.</summary>
        internal void Set_Gpio_Options() {
            // Writes 5 into bits 4..0 of PMUX_SEL11, then sets bit 5 of both the input-enable and
            // pull-up registers.
            this.Set_Bits(Si5332Field.PMUX_SEL11, 4, 0, 5);
            this.Set_Bit(Si5332Field.GPIO_DIN_ENAL, 5, true);
            this.Set_Bit(Si5332Field.GPIO_PUP_ENAL, 5, true);
        }
        
        internal void Set_Gpio_Los_Settings(uint pin_number) {
            uint pin_num = pin_number;
            int polarity = 0;
            int mode = 1;
            int pin_enable = 1;
            ulong value = 0;
            // Builds a byte from zero: pin in bits 3..0, polarity 0 in bit 4, mode 1 in bit 5,
            // enable 1 in bit 7, with bit 6 left 0. Pin 9 gives 0x80 | 0x20 | 9 = 0xA9 (169).
            value = value.Set_Bits(3, 0, ((ulong)(pin_num)));
            value = value.Set_Bits(4, 4, ((ulong)(polarity)));
            value = value.Set_Bits(5, 5, ((ulong)(mode)));
            value = value.Set_Bits(7, 7, ((ulong)(pin_enable)));
            // The value replaces all of APP_CTRL3, so its earlier contents are not kept.
            base.Set(Si5332Field.APP_CTRL3, value);
        }
        
        internal void Set_Pll_Int_Divider(RationalFraction frac) {
            // The name is R9_R0 + R8_R0_PRIMARY1 + R8_R0_INT_Name. Only the numerator is written,
            // cut to 16 bits, and null or zero throws in Set_Int_Divider. Set_P_Divider forwards
            // here.
            this.Set_Int_Divider(((Si5332FieldPiece.R9_R0.ToString() + (Si5332FieldPiece.R8_R0_PRIMARY1.ToString() + Si5332FieldPiece.R8_R0_INT_Name))), frac);
        }
        
        internal void Set_Pll_Loop_Bw(RationalFraction frac) {
            ulong pll_mode = 0;
            // Ranges are open below and closed above: (10M, 15M] gives 1 and (15M, 30M] gives 4.
            // The top band, (30M, 50M), is open at both ends and gives 8.
            if (((frac > 10000000) 
                        && (frac <= 15000000))) {
                pll_mode = 1;
            }
            else {
                if (((frac > 15000000) 
                            && (frac <= 30000000))) {
                    pll_mode = 4;
                }
                else {
                    if (((frac > 30000000) 
                                && (frac < 50000000))) {
                        pll_mode = 8;
                    }
                    else {
                        // Everything else, including 10,000,000 and below and 50,000,000 and
                        // above, gives 4. For example, 12,000,000 gives 1, 40,000,000 gives 8 and
                        // 50,000,000 gives 4.
                        pll_mode = 4;
                    }
                }
            }
            // Only bits 7..2 of PLL_MODE are written, so bits 1..0 keep their value.
            base.Set_Bits(Si5332Field.PLL_MODE, 7, 2, pll_mode);
        }
        
        internal void Set_Pll_Fractional_Divider(RationalFraction frac) {
            // Always uses the profile A name piece. The fractional setter appends the INT, RES and
            // DEN suffixes to this prefix.
            this.Set_Fractional_Divider(((Si5332FieldPiece.N5_N0.ToString() + Si5332FieldPiece.N4_Profile_A_Name) 
                            + Si5332FieldPiece.N4_N0_INT_NAME), frac);
        }
        
        public void Set_R_Divider(string output_name, RationalFraction divider) {
            string prefix = this.Output_Setting_Base_From_Output_Name(output_name);
            // The name is the output's setting base plus the R9_R0 piece, and only the numerator
            // is written, as for the P divider.
            this.Set_Int_Divider((prefix + Si5332FieldPiece.R9_R0.ToString()), divider);
        }
        
        public void Set_N_Divider(int n_index, RationalFraction frac, 
                ProfileConfiguration configuration = ProfileConfiguration.A) {
            // Configuration A selects the N4_Profile_A_Name piece and anything else selects
            // profile B. The same choice appears in the SS and X divider setters.
            string param_set = ((configuration == ProfileConfiguration.A) 
                        ? Si5332FieldPiece.N4_Profile_A_Name.ToString() : Si5332FieldPiece.N4_Profile_B_Name.ToString());
            this.Set_Fractional_Divider(((Si5332FieldPiece.N5_N0.ToString() + n_index) + param_set), frac);
        }
        
        /// <summary>Sets the SSCG divider.</summary>
        /// <param name="div_int">The value of the SSCG integer parameter.</param>
        /// <param name="div_res">The value of the SSCG fractional parameter.</param>
        public void Set_SS_Divider(int n_index, uint div_int, uint div_res, uint div_den, 
                ProfileConfiguration configuration = ProfileConfiguration.A) {
            // Both values are written as given under the N-divider prefix for the chosen profile,
            // without the 16-bit narrowing that Set_Fractional_Divider applies.
            string param_set = ((configuration == ProfileConfiguration.A) 
                        ? Si5332FieldPiece.N4_Profile_A_Name.ToString() : Si5332FieldPiece.N4_Profile_B_Name.ToString());
            string prefix = ((Si5332FieldPiece.N5_N0.ToString() + n_index) + param_set);
            this.Set((prefix + Si5332FieldPiece.N5_SS_N_INT_NAME), ((ulong)(div_int)));
            this.Set((prefix + Si5332FieldPiece.N5_SS_N_RES_NAME), ((ulong)(div_res)));
        }
        
        /// <summary>Sets the spread-spectrum step_num.
        /// The SS_STEP_NUM register (steps=num_steps+1) configures the spread-spectrum period in terms of spread-spectrum clock cycles.</summary>
        /// <param name="step_num">Length of period =step_num+1 in clock cycles.</param>
        public void Set_SS_Step_Num(int n_index, uint step_num, 
                ProfileConfiguration configuration = ProfileConfiguration.A) {
            string param_set = ((configuration == ProfileConfiguration.A) 
                        ? Si5332FieldPiece.N4_Profile_A_Name.ToString() : Si5332FieldPiece.N4_Profile_B_Name.ToString());
            string prefix = ((Si5332FieldPiece.N5_N0.ToString() + n_index) + param_set);
            // Written as given: per the summary, a period of 100 clock cycles is a step_num of 99.
            this.Set((prefix + Si5332FieldPiece.N5_SS_N_STEP_NUM_NAME), ((ulong)(step_num)));
        }
        
        /// <summary>Enable or disable a spread-spectrum divider.</summary>
        public void Set_SS_Enable(int n_index, bool enabled, 
                ProfileConfiguration configuration = ProfileConfiguration.A) {
            string param_set = ((configuration == ProfileConfiguration.A) 
                        ? Si5332FieldPiece.N4_Profile_A_Name.ToString() : Si5332FieldPiece.N4_Profile_B_Name.ToString());
            string prefix = ((Si5332FieldPiece.N5_N0.ToString() + n_index) + param_set);
            // Writes the same PROF_ID_SYNC_EN_NAME suffix as Set_Spread_Spectrum_State, but under
            // the profile-name piece instead of the Profile enum's name.
            this.Set((prefix + Si5332FieldPiece.PROF_ID_SYNC_EN_NAME), ((ulong)(((enabled == true) 
                                ? 1 : 0))));
        }
        
        /// <summary>Sets the divider to the constituent fraction value.</summary>
        public void Set_N_Divider(int n_index, uint div_int, uint div_res, uint div_den, 
                ProfileConfiguration configuration = ProfileConfiguration.A) {
            string param_set = ((configuration == ProfileConfiguration.A) 
                        ? Si5332FieldPiece.N4_Profile_A_Name.ToString() : Si5332FieldPiece.N4_Profile_B_Name.ToString());
            // The three parts go to the four-argument Set_Fractional_Divider, which narrows each
            // to 16 bits.
            this.Set_Fractional_Divider(((Si5332FieldPiece.N5_N0.ToString() + n_index) + param_set), div_int, div_res, div_den);
        }
        
        /// <summary>If active, output N-divider Ni is referenced to its value in configuration A. Otherwise, referenced to its value in configuration B.</summary>
        public ProfileConfiguration Read_N_Active_Configuration(IDUT dut, int n_index) {
            // Reads from the dut passed in, not from this image; 0 means A and any other value
            // means B.
            string setting = ((Si5332FieldPiece.N5_N0.ToString() + n_index) + Si5332FieldPiece.N5_N_ACTIVE_Name);
            if ((dut.Read_Setting(setting) == 0)) {
                return ProfileConfiguration.A;
            }
            return ProfileConfiguration.B;
        }
        
        public void Set_N_Active_Configuration(IDUT dut, int n_index, 
                ProfileConfiguration configuration) {
            string setting = ((Si5332FieldPiece.N5_N0.ToString() + n_index) + Si5332FieldPiece.N5_N_ACTIVE_Name);
            // Writes to the dut passed in, not to this image: A as 0 and B as 1.
            dut.Write_Setting(setting, ((ulong)(((int)(configuration)))));
        }
        
        internal void Set_X_Divider(int x_index, RationalFraction frac, 
                ProfileConfiguration configuration = ProfileConfiguration.A) {
            // A zero fraction is refused before any write; this check does not test for null.
            if (frac.Is_Zero()) {
                throw new System.ArgumentException("Value given for frac is out of range.");
            }
            string param_set = ((configuration == ProfileConfiguration.A) 
                        ? Si5332FieldPiece.N4_Profile_A_Name.ToString() : Si5332FieldPiece.N4_Profile_B_Name.ToString());
            // The name is X5_X0 + x_index + profile piece + R9_R0, and only the numerator N is
            // written.
            this.Set((((Si5332FieldPiece.X5_X0.ToString() + x_index) + param_set) + Si5332FieldPiece.R9_R0.ToString()), 
                    ((ulong)(frac.N)));
        }
        
        internal void Set_X_Enable(int x_index, bool enabled) {
            // The boolean goes unchanged into the field with the CKIN0_UNUSED_Name suffix under
            // the X index. Set_O_Power_Down passes its flag here as is.
            string id = ((Si5332FieldPiece.X5_X0.ToString() + x_index) + Si5332FieldPiece.CKIN0_UNUSED_Name);
            this.Set(id, enabled);
        }
        
        internal void Set_N_Enable(int n_index, bool enabled) {
            // Same pattern as Set_X_Enable, under the N5_N0 prefix; Set_N_Power_Down passes its
            // flag here unchanged.
            string id = ((Si5332FieldPiece.N5_N0.ToString() + n_index) + Si5332FieldPiece.CKIN0_UNUSED_Name);
            this.Set(id, enabled);
        }
        
        internal void Set_Output_Enable(string output_name, bool enabled) {
            string control_setting = this.Output_Setting_Base_From_Output_Name(output_name);
            // Uses the output's setting base with the CKIN0_UNUSED_Name suffix and writes the
            // boolean as given.
            string id = (control_setting + Si5332FieldPiece.CKIN0_UNUSED_Name);
            this.Set(id, enabled);
        }
        
        /// <summary>Converts Output Name to its setting base.</summary>
        private string Output_Setting_Base_From_Output_Name(string output_name) {
            // The part ID is passed along with the name, so the lookup can take the part variant
            // into account.
            return Si5332Utils.Output_Setting_Base_From_Output_Name(base.Part_ID, output_name);
        }
        
        /// <summary>
        /// Register change notifications are ignored, so writes trigger no further action in this
        /// class.
        /// </summary>
        protected override void OnChangedRegister(uint address, byte value) {
        }
        
        protected override Si5332Field Tool_Version_Setting_ID {
            get {
                // Names TOOL_NVM as the field the base uses for the tool version.
                return Si5332Field.TOOL_NVM;
            }
        }
        
        /// <summary>Sets a user design ID in NVM.</summary>
        internal void Set_Design_Id(IUserScratchBasedDesignID id) {
            // The base writes the design ID under the USER_CFG0_U_NVM field piece.
            base.Set_Design_ID(Si5332FieldPiece.USER_CFG0_U_NVM.ToString(), id);
        }
        
        internal void RA(string cmd, params object[] args) {
            // cmd is used as a composite format string, with args filling its placeholders, and
            // the result is written to the console.
            Console.WriteLine(cmd, args);
        }
        
        public void Set_PLL_Input_Source(string input_source) {
            // Matching is exact and case-sensitive, so "xtal" or "IN1 " throws.
            if ((input_source == "XTAL")) {
                this.Set_PLL_Input_Source(Inputs.XTAL);
                // XTAL writes IMUX_SEL 1 and sets the buffer types of IN1 and IN2 to 0; the
                // crystal itself gets no buffer write.
                this.Enable_Input_Disable_Buffer(Inputs.XTAL, Inputs.IN1, Inputs.IN2);
            }
            else {
                if ((input_source == "IN1")) {
                    this.Set_PLL_Input_Source(Inputs.IN1);
                    // IN1 writes IMUX_SEL 2, sets IN1's buffer type to 1 and IN2's to 0. The IN2
                    // branch below does the reverse with IMUX_SEL 3.
                    this.Enable_Input_Disable_Buffer(Inputs.IN1, Inputs.IN2);
                }
                else {
                    if ((input_source == "IN2")) {
                        this.Set_PLL_Input_Source(Inputs.IN2);
                        this.Enable_Input_Disable_Buffer(Inputs.IN2, Inputs.IN1);
                    }
                    else {
                        throw new Com.ValmeRix.Timing.Misc.TimingUtilsException("Input clock IN_{0} is not available.", input_source);
                    }
                }
            }
        }
        
        /// <summary>Not for general use. use: Set_PLL_Input_Source(string).</summary>
        public void Set_PLL_Input_Source(Inputs input_source) {
            // The Inputs integer is written directly: XTAL 1, IN1 2, IN2 3.
            base.Set(Si5332Field.IMUX_SEL, ((ulong)(((int)(input_source)))));
        }
        
        /// <summary>Not for general use. use: Set_PLL_Input_Source(string).</summary>
        public void Enable_Input_Disable_Buffer(Inputs enable, params Inputs[] disable) {
            // Stays empty for XTAL, which skips the enable write below. IN1 maps to the
            // CKIN0_UNUSED piece and IN2 to the CKIN1_UNUSED piece.
            string enable_setting = String.Empty;
            // Set_PLL_Input_Source passes only IN1 and IN2 as inputs to disable.
            string[] disable_setting = new string[disable.Length];
            if ((enable == Inputs.IN1)) {
                enable_setting = Si5332FieldPiece.CKIN0_UNUSED.ToString();
            }
            else {
                if ((enable == Inputs.IN2)) {
                    enable_setting = Si5332FieldPiece.CKIN1_UNUSED.ToString();
                }
            }
            for (int i = 0; (i < disable.Length); i++) {
                if ((disable[i] == Inputs.IN1)) {
                    disable_setting[i] = Si5332FieldPiece.CKIN0_UNUSED.ToString();
                }
                else {
                    if ((disable[i] == Inputs.IN2)) {
                        disable_setting[i] = Si5332FieldPiece.CKIN1_UNUSED.ToString();
                    }
                }
            }
            if ((enable_setting != String.Empty)) {
                // The enabled input's buffer type is set to 1, and each listed input then gets 0,
                // in list order.
                this.Set((enable_setting + Si5332FieldPiece.CKIN0_BUF_TYPE_Name), ((ulong)(1)));
            }
            foreach (string s in disable_setting) {
                if ((s != String.Empty)) {
                    this.Set((s + Si5332FieldPiece.CKIN0_BUF_TYPE_Name), ((ulong)(0)));
                }
            }
        }
        
        /// <summary>Grade ~ A.k.a: device revision.</summary>
        internal void Set_Device_Grade(string grade) {
            // Si5332Utils turns the grade string into a number, which is written into
            // DEVICE_GRADE.
            uint grade_setting = Si5332Utils.Device_Grade_From_String(grade);
            base.Set(Si5332Field.DEVICE_GRADE, ((ulong)(grade_setting)));
        }
        
        public void Set_I2C_Base_Address(byte address) {
            // All eight bits of the byte are written into the address field as given.
            base.Set(Si5332Field.I2C_NR_DEV_ADDR, ((ulong)(address)));
        }
        
        /// <summary>Converts setting_id into cmos slew rate.</summary>
        private OutputDriverCMOSSlew Get_Driver_CMOS_Slew(Si5332ClockOutputFormatSlewRate setting_id) {
            // Fastest maps to 0, Slow to 1, Slower to 2 and Slowest to 3; any other slew value
            // throws ArgumentException.
            if ((setting_id == Si5332ClockOutputFormatSlewRate.Fastest)) {
                return OutputDriverCMOSSlew.fastest;
            }
            if ((setting_id == Si5332ClockOutputFormatSlewRate.Slow)) {
                return OutputDriverCMOSSlew.slow;
            }
            if ((setting_id == Si5332ClockOutputFormatSlewRate.Slower)) {
                return OutputDriverCMOSSlew.slower;
            }
            if ((setting_id == Si5332ClockOutputFormatSlewRate.Slowest)) {
                return OutputDriverCMOSSlew.slowest;
            }
            throw new System.ArgumentException("Invalid slew rate", "setting_id");
        }
        
        protected override Si5332RegmapSetting Get_Setting_Info(Si5332Field setting_id) {
            // Looks up the field's register and bit layout in the base class's register map.
            return (base.Reg_Map[setting_id]);
        }
        
        internal void Set_Fractional_Divider(string divider_name, RationalFraction frac) {
            // Null is refused before the fraction is converted into the Si5332 divider form, which
            // supplies the Int, Res and Den parts.
            if ((frac == null)) {
                throw new System.ArgumentNullException("Frac is null!");
            }
            Si5332DUTDividerFraction dut_frac = new Si5332DUTDividerFraction(frac);
            this.Set_Fractional_Divider(divider_name, dut_frac);
        }
        
        internal void Set_Fractional_Divider(string divider_name, Si5332DUTDividerFraction dut_frac) {
            // Each part is narrowed to ushort without overflow checks, so values above 65535 keep
            // only their low 16 bits. For example, 70000 becomes 70000 - 65536 = 4464.
            this.Set_Fractional_Divider(divider_name, ((uint)(((ushort)(dut_frac.Int)))), ((uint)(((ushort)(dut_frac.Res)))), ((uint)(((ushort)(dut_frac.Den)))));
        }
        
        internal void Set_Fractional_Divider(string divider_name, uint divider_numerator, 
                uint divider_fraction, uint divider_denominator) {
            // The INT, RES and DEN fields under divider_name are written in that order, each again
            // narrowed to 16 bits.
            this.Set((divider_name + Si5332FieldPiece.R8_R0_INT_Name), ((ulong)(((ushort)(divider_numerator)))));
            this.Set((divider_name + Si5332FieldPiece.R8_R0_RES_Name), ((ulong)(((ushort)(divider_fraction)))));
            this.Set((divider_name + Si5332FieldPiece.R8_R0_DEN_Name), ((ulong)(((ushort)(divider_denominator)))));
        }
        
        protected void Set_Int_Divider(string divider_name, RationalFraction frac) {
            // Null and zero are both refused before the write, so a divider field never receives 0
            // from this path.
            if ((frac == null)) {
                throw new System.ArgumentNullException("Frac is null!");
            }
            if (frac.Is_Zero()) {
                throw new System.ArgumentException("Frac is zero! Can't divide by zero");
            }
            // Only the numerator is written, narrowed to 16 bits: a fraction with N = 3 writes 3.
            this.Set(divider_name, ((ulong)(((ushort)(frac.N)))));
        }
        
        /// <summary>Makes sure the index given is valid.</summary>
        protected void Validate_Input_Index(int input_clock_index) {
            // Accepts indices 0 through 3 inclusive; anything outside throws before the caller
            // continues.
            if (((input_clock_index < 0) 
                        || (input_clock_index > 3))) {
                throw new System.ArgumentOutOfRangeException("Input Index Out Of Range");
            }
        }
        
        /// <summary>
        /// The dut argument is not read; A3 is returned every time.
        /// </summary>
        protected override Si5332DieRevision Read_Die_Revision(IDUT dut) {
            return Si5332DieRevision.A3;
        }
        
        /// <summary>
        /// A serializable holder with five public fraction fields. The fraction overloads of
        /// Set_N_Divider, Set_SS_Divider and Set_SS_Step_Num take values of this kind.
        /// </summary>
        [Serializable]
        public class SpreadSpectrumSettings {
            public RationalFraction N_Int;
            public RationalFraction N_Den;
            public RationalFraction N_Res;
            public RationalFraction SS_Step_Num;
            public RationalFraction SS_Step_Res;
        }
        
        [Serializable]
        public enum InputClockState {
            Enabled = 0,
            Unused = 1,
        }
        
        [Serializable]
        public enum InputClockType {
            Differential = 0,
            LVCMOS = 1,
        }
        
        /// <summary>
        /// These integers are written directly into IMUX_SEL, so changing them changes the selector
        /// codes.
        /// </summary>
        [Serializable]
        public enum Inputs {
            XTAL = 1,
            IN1 = 2,
            IN2 = 3,
        }
        
        [Serializable]
        public enum OutputClockState {
            Enabled = 0,
            Disabled = 1,
            Unused = 2,
        }
        
        /// <summary>
        /// The integer of the chosen member is written into the CMOS impedance field.
        /// </summary>
        [Serializable]
        public enum OutputDriverCMOSImpedance {
            Ohms_50 = 0,
            Ohms_25 = 1,
        }
        
        /// <summary>
        /// The integer of the chosen member (0..3) is written into the CMOS slew field.
        /// </summary>
        [Serializable]
        public enum OutputDriverCMOSSlew {
            fastest = 0,
            slow = 1,
            slower = 2,
            slowest = 3,
        }
        
        /// <summary>
        /// Written directly into the PN field by one of the Set_Output_Disabled_State overloads; no
        /// member has the value 2.
        /// </summary>
        [Serializable]
        public enum OutputDriverDisabledState {
            Stop_Low = 0,
            Stop_High = 1,
            HiZ = 3,
        }
        
        /// <summary>
        /// Each integer is the code written into the driver format field, so the order and values
        /// must not change.
        /// </summary>
        [Serializable]
        public enum OutputDriverMode {
            Off = 0,
            CMOS_Single_Positive = 1,
            CMOS_Single_Negative = 2,
            CMOS_Dual = 3,
            LVDS_2p5_3p3 = 4,
            LVDS_1p8 = 5,
            LVDS_2p5_3p3_Fast = 6,
            LVDS_1p8_Fast = 7,
            HCSL_50_Ohm_External = 8,
            HCSL_50_Ohm_Internal = 9,
            HCSL_42p5_Ohm_External = 10,
            HCSL_42p5_Ohm_Internal = 11,
            LVPECL = 12,
        }
        
        /// <summary>
        /// Written as its integer into the mux field that Set_Output_Mux_Sel0 names.
        /// </summary>
        [Serializable]
        public enum OutputMuxSel0Options {
            XTAL_Before_Prescaler = 0,
            XTAL_After_Prescaler = 1,
            IN1 = 2,
            IN2 = 3,
        }
        
        /// <summary>
        /// Written as its integer (0..7) into the OUT0_SEL_Name field of the output.
        /// </summary>
        [Serializable]
        public enum OutputMuxSel1Options {
            HSDIV0 = 0,
            HSDIV1 = 1,
            HSDIV2 = 2,
            HSDIV3 = 3,
            HSDIV4 = 4,
            ID0 = 5,
            ID1 = 6,
            Mux_Sel0 = 7,
        }
        
        /// <summary>
        /// Joined into field names by its member name ("A" or "B"), not by its numeric value.
        /// </summary>
        [Serializable]
        public enum Profile {
            A = 0,
            B = 1,
        }
        
        /// <summary>
        /// Selects the profile name piece in the divider setters; its integer is also written by
        /// Set_N_Active_Configuration.
        /// </summary>
        [Serializable]
        public enum ProfileConfiguration {
            A = 0,
            B = 1,
        }
        
        /// <summary>
        /// The byte value goes into the spread direction field; no member has the value 2.
        /// </summary>
        [Serializable]
        public enum SpreadSpectrumDirection {
            Disabled = 0,
            Center = 1,
            Down = 3,
        }

        // The names under which the Si5332 configs and plan write this DUT. Each hands on to the
        // setter above that writes the same thing; the few whose fields the code does not state
        // refuse.
        
        internal void Configure_Output(string output_name, ClockConfigMode mode) {
            // Each valid mode writes both the channel flag and the output enable.
            this.Enable_Clock_Config_Mode(output_name, mode);
        }
        
        internal void Configure_Output_Format(string output_name, OutputModeID mode, double voltage, 
                double impedance, Si5332ClockOutputFormatSlewRate slew, Si5332ClockTerminationType term_type) {
            // The impedance argument fills Enable_Output_Driver's frequency parameter, so it must
            // be exactly 50 or 42.5 for HCSL, and 50 or 25 for CMOS.
            this.Enable_Output_Driver(output_name, mode, voltage, impedance, slew, term_type);
        }
        
        internal void Set_Part_Grade(string grade) {
            // Converted by Si5332Utils and stored in DEVICE_GRADE.
            this.Set_Device_Grade(grade);
        }
        
        internal void Set_P_Divider(RationalFraction frac) {
            // Writes only the numerator of the fraction into the P integer divider field.
            this.Set_Pll_Int_Divider(frac);
        }
        
        internal void Set_Fpfd(RationalFraction frac) {
            // The value picks the PLL_MODE code through the bands in Set_Pll_Loop_Bw.
            this.Set_Pll_Loop_Bw(frac);
        }
        
        internal void Set_M_Divider(RationalFraction frac) {
            // Always writes into the profile A fractional divider.
            this.Set_Pll_Fractional_Divider(frac);
        }
        
        internal void Set_O_Divider(int o_index, RationalFraction frac, ProfileConfiguration configuration) {
            // The O index is used as the X divider index, and a zero fraction throws.
            this.Set_X_Divider(o_index, frac, configuration);
        }
        
        /// <summary>The divider's field is its disable flag, so power-down is written as is.</summary>
        internal void Set_O_Power_Down(int o_index, bool power_down) {
            this.Set_X_Enable(o_index, power_down);
        }
        
        internal void Set_N_Power_Down(int n_index, bool power_down) {
            // Like Set_O_Power_Down, the flag goes into the field unchanged.
            this.Set_N_Enable(n_index, power_down);
        }
        
        internal void Select_Bank_Source(int bank, OutputMuxSel0Options sel) {
            // The bank number stands in the field name where the output number would go.
            this.Set_Output_Mux_Sel0(bank, sel);
        }
        
        internal void Select_Bank_PLL_Source(int bank, OutputMuxSel1Options sel) {
            // Writes the second mux selection for the bank, using codes 0..7.
            this.Set_Output_Mux_Sel1(bank, sel);
        }
        
        // The spread-spectrum settings hold their parts as fractions; each is written as its
        // integer value.
        public void Set_N_Divider(int n_index, RationalFraction div_int, RationalFraction div_res, RationalFraction div_den, 
                ProfileConfiguration configuration = ProfileConfiguration.A) {
            // All five parts are converted before the call, and each is then narrowed to 16 bits
            // inside Set_Fractional_Divider.
            this.Set_N_Divider(n_index, (uint)div_int, (uint)div_res, (uint)div_den, configuration);
        }
        
        public void Set_SS_Divider(int n_index, uint div_int, RationalFraction div_res, RationalFraction div_den, 
                ProfileConfiguration configuration = ProfileConfiguration.A) {
            // Only the RES value needs converting; the integer part is already a uint.
            this.Set_SS_Divider(n_index, div_int, (uint)div_res, (uint)div_den, configuration);
        }
        
        public void Set_SS_Step_Num(int n_index, RationalFraction step_num, 
                ProfileConfiguration configuration = ProfileConfiguration.A) {
            // The converted value is written as given, so it counts steps minus one.
            this.Set_SS_Step_Num(n_index, (uint)step_num, configuration);
        }
        
        internal void Set_PLL_Shutdown(bool shutdown) {
            // true sets PLL_DIS to 1 through the direct field overload.
            this.Set_Pll_Disable(shutdown);
        }
        
        /// <summary>A bank (output mux) with no output in use is disabled.</summary>
        internal void Set_Output_Register_Manager(int bank, bool disable) {
            this.Set_Output_Disable(bank, disable);
        }
        
        /// <summary>
        /// Writes to this offline register image take effect at once, so the context has nothing
        /// to hold back or commit when it ends.
        /// </summary>
        internal IDisposable Si5332_TransactionContext {
            // A new context is returned on each read, so it can be wrapped in a using block;
            // disposing it writes nothing.
            get {
                return new WriteContext();
            }
        }
        
        private sealed class WriteContext : IDisposable {
            public void Dispose() {
            }
        }
        
        /// <summary>
        /// Only builds the exception; each caller throws it, putting its own method name into the
        /// message.
        /// </summary>
        static Exception Not_Stated(string what) {
            return new NotSupportedException("The Si5332 field that " + what + " writes is not stated in this source.");
        }
        
        internal void Select_Source(string output_name, ClockConfigMode mode) {
            // Throws on every call before touching the image, whatever the arguments.
            throw Not_Stated("Select_Source");
        }
        
        internal void Set_Output_Skew(string output_name, int skew_steps) {
            // Refuses every skew value, zero included, without writing anything.
            throw Not_Stated("Set_Output_Skew");
        }
        
        internal void Set_Auto_PBypass_Enabled(bool value) {
            // Throws for both true and false.
            throw Not_Stated("Set_Auto_PBypass_Enabled");
        }
        
        internal void Set_Auto_VCO_Shutdown_Enabled(bool value) {
            // Throws for both true and false, leaving the image unchanged.
            throw Not_Stated("Set_Auto_VCO_Shutdown_Enabled");
        }
    }
}
