/*
 * Builds an offline register image for the Si538x family on top of CommonOfflineDUT1 and fills it
 * from a Si538xDesign. Each public Set_* method turns one feature (inputs, outputs, PLL loop,
 * LOS/OOF/LOL monitoring, interrupt masks, ID and scratch registers) into writes of named register
 * fields through the inherited Set, Set_Bit and related calls. Setting names are assembled from c_
 * string prefixes with PLL_Name, Driver_Index or an input index. Many methods branch on
 * Variant_ID, Die_Revision, the register-map revision or Part.Num_PLLs to choose which fields to
 * write. Every constructor ends, directly or through a chained constructor, in initialize, which
 * stores the Design that later calls read. The Fill overloads instead copy raw register values
 * from a PTE NVM file or a live DUT.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;

using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;

using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;

#endregion

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    public partial class Si538xEasyDUT : CommonOfflineDUT1<Si538xRegmapRevision, Si5380Field, Si538xDieRevision,
        Si538xRegmapSetting, Si538xRegmapRegister>
    {
        #region enums

        public enum InputClockState
        {
            Enabled,
            Unused
        };

        /// <summary>
        /// Set_Input_Switch_Mode writes these members as their numbers (Manual 0,
        /// AutomaticNonRevertive 1, AutomaticRevertive 2), so reordering them changes the register
        /// code.
        /// </summary>
        public enum InputClockSwitchMode
        {
            Manual = 0,
            AutomaticNonRevertive,
            AutomaticRevertive
        }

        public enum FastLockMode
        {
            Disabled = 0,
            Automatic = 1,
            Forced = 2
        }

        /// <summary>
        /// Set_Output_State maps each member to a pair of common-mode writes; the member numbers
        /// themselves are never written.
        /// </summary>
        public enum OutputClockState
        {
            Enabled = 0,
            Disabled,
            Unused
        }

        /// <summary>
        /// Cast to byte and written as the driver format field, numbered from 1 (NormalSwing) to 4
        /// (LVCMOS).
        /// </summary>
        public enum OutputFormat
        {
            NormalSwing = 1,
            HighSwing,
            RailToRailSwing,
            LVCMOS,
        }

        /// <summary>
        /// Written as its number (V3P3 0, V1P8 1, V2P5 2) when a driver config supplies a VDD
        /// selection.
        /// </summary>
        public enum VddSel
        {
            V3P3 = 0,
            V1P8,
            V2P5
        }

        /// <summary>
        /// Cast to byte and written to XOSC_EXTCLK_SEL, with XTAL as 0 and ExtClock as 1.
        /// </summary>
        public enum ExtClockSelect
        {
            XTAL = 0,
            ExtClock = 1
        }

        /// <summary>
        /// Set_Input_Switch_Manual_Mode writes Pin as 0 and Register as 1.
        /// </summary>
        public enum ManualInputSelectMode
        {
            Pin,
            Register
        }

        #endregion

        #region Fields

        /// <summary>
        /// Backing field for Design, assigned only by initialize through the private setter.
        /// </summary>
        private Si538xDesign m_design;

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Takes the part, the die revision for write and the matching register map from the design
        /// itself, then keeps that same design.
        /// </summary>
        public Si538xEasyDUT(Si538xDesign design) : base(design.Part_ID, design.Die_Revision_For_Write,
                                                         Si538xGlobals.Reg_Map(design.Part_ID,
                                                                               design.Die_Revision_For_Write))
        {
            initialize(design);
        }

        public Si538xEasyDUT(PartID part_id, Si538xRegisterMap reg_map) : base(part_id, reg_map)
        {
            // The caller passes no die revision to this overload, so one is derived from the
            // register map's revision before a fresh design is built for it.
            Die_Revision = Si538xGlobals.Revisions.Die_Rev(part_id, reg_map.Revision);
            initialize(new Si538xDesign(part_id, Die_Revision));
        }

        /// <summary>
        /// Converts the device revision to a die revision and continues in the die-revision
        /// constructor.
        /// </summary>
        public Si538xEasyDUT(PartID part_id, Si538xDeviceRevision device_rev)
                : this(part_id, Si538xGlobals.Revisions.Die_Rev(part_id, device_rev))
        {
        }

        public Si538xEasyDUT(PartID part_id, Si538xDieRevision die_rev)
                : base(part_id, die_rev, Si538xGlobals.Reg_Map(part_id, die_rev))
        {
            initialize(new Si538xDesign(part_id, die_rev));
        }

        /// <summary>
        /// The register map comes from the source DUT's die revision, while the new design uses
        /// this object's Die_Revision as it stands after the base constructor.
        /// </summary>
        public Si538xEasyDUT(PartID part_id, Si538xDUT dut) : base(part_id, dut, Si538xGlobals.Reg_Map(part_id, dut.Die_Revision))
        {
            initialize(new Si538xDesign(part_id, Die_Revision));
        }

        public Si538xEasyDUT(Si538xPTENVMFile pte_nvm) : this(pte_nvm.Header.Part_ID, pte_nvm.Device_Revision)
        {
            // After chaining through the device-revision constructor, the NVM bytes are copied
            // into the image at their volatile addresses.
            Fill(pte_nvm);
        }

        #endregion

        #region Examples / boilerplate code

        #region Set

        public void Set_Input_Clock_State(int input_clock_index, InputClockState state)
        {
            Validate_Input_Index(input_clock_index);

            // Only Enabled sets the REFCLK_EN bit; Unused clears it.
            Set_Bit(Si5380Field.REFCLK_EN, input_clock_index, state == InputClockState.Enabled);
        }

        public void Set_Input_Switch_Mode(int pll_index, InputClockSwitchMode mode)
        {
            var setting = c_pll + PLL_Name(pll_index) + c_input_switch_mode;
            Set(setting, (ulong) mode);
        }

        public void Set_Input_Switch_Manual_Mode(ManualInputSelectMode mode)
        {
            // Si5341 keeps the pin/register choice in IL_IN_SEL_REGCTRL; every other variant uses
            // OLB_IN_SEL_REGCTRL.
            if (Variant_ID == Si538xArchID.Si5341)
            {
                Set(Si5380Field.IL_IN_SEL_REGCTRL, (ulong) mode);
            }
            else
            {
                Set(Si5380Field.OLB_IN_SEL_REGCTRL, (ulong) mode);
            }
        }

        public void Set_Input_Manual_Select_Clock(int pll_index, Si538xInputPortID clock_id)
        {
            byte? data = null;

            // First pass: IN0–IN2 map to codes 0–2, and IN3 maps to 3 except on Si5341 and Si5348.
            // Any other port leaves data null for the variant-specific step below.
            switch (clock_id)
            {
                case Si538xInputPortID.IN0:
                    data = 0;
                    break;

                case Si538xInputPortID.IN1:
                    data = 1;
                    break;

                case Si538xInputPortID.IN2:
                    data = 2;
                    break;

                case Si538xInputPortID.IN3:

                    //NOTE intentional summation of if expressions.
                    if (Variant_ID != Si538xArchID.Si5341 && Variant_ID != Si538xArchID.Si5348)
                    {
                        data = 3;
                    }
                    break;
                default:
                    break;
            }


            string setting;
            // Si5341 uses a single NDIV_IN_SEL field whatever pll_index is, and adds XA_XB as code
            // 3. Variant_ID reads the same architecture as this test.
            if (Si538xUtils.Architecture(Part.ID) == Si538xArchID.Si5341)
            {
                setting = "NDIV_IN_SEL";

                if (clock_id == Si538xInputPortID.XA_XB)
                {
                    data = 3;
                }
            }
            else
            {
                // On Si5348 the PLL at index 3 takes IN3 as 4 and IN4 as 5, and REF is code 3 for
                // any PLL. For example, Si5348 with pll_index 3 and IN3 ends with data 4, after
                // the first pass left it null.
                if (Variant_ID == Si538xArchID.Si5348)
                {
                    if (pll_index == 3)
                    {
                        switch (clock_id)
                        {
                            case Si538xInputPortID.IN3:
                                data = 4;
                                break;

                            case Si538xInputPortID.IN4:
                                data = 5;
                                break;
                        }
                    }

                    if (clock_id == Si538xInputPortID.REF)
                    {
                        data = 3;
                    }
                }

                setting = c_pll + PLL_Name(pll_index) + c_input_switch_manual_mode;
            }

            // A port with no code for this variant and PLL arrives here with data still null and
            // throws, so nothing is written.
            if (!data.HasValue)
            {
                throw new AGL_DATA_Error("Si538xEasyDUT: Cannot set Input '{0}' as PLL '{1}' input clock.", clock_id, Design.Meta.PLL_Name(pll_index));
            }

            Set(setting, data.Value);
        }

        public void Set_Input_Priority(int pll_index, int input_clock_index, byte priority)
        {
            Validate_Input_Index(input_clock_index);

            if (priority > 4)
            {
                throw new ArgumentOutOfRangeException("Input priority must be from 0 to 3");
            }

            // The name embeds the input number, so input 2 gives PLL name + "_PRIOR_IN2_FREE"
            // after c_pll.
            var setting = c_pll + PLL_Name(pll_index) + "_PRIOR_IN" + input_clock_index + "_FREE";

            Set(setting, priority);
        }

        public void Set_Input_Auto_Select_OOF_Enable(int pll_index, int input_clock_index, bool enable)
        {
            Validate_Input_Index(input_clock_index);

            var setting = c_pll + PLL_Name(pll_index) + c_input_auto_select_oof_disable;
            // The register bit disables automatic selection, so it holds the inverse of enable at
            // the input's bit position.
            Set_Bit(setting, input_clock_index, !enable);
        }

        public void Set_Input_Auto_Select_LOS_Enable(int pll_index, int input_clock_index, bool enable)
        {
            Validate_Input_Index(input_clock_index);

            var setting = c_pll + PLL_Name(pll_index) + c_input_auto_select_los_disable;
            Set_Bit(setting, input_clock_index, !enable);
        }

        public void Set_Input_Buffer_Mode(int input_clock_index, Si538xInputBufferMode buffer_mode)
        {
            Validate_Input_Index(input_clock_index);

            // Standard, pulsed and non-standard CMOS count as CMOS; any other buffer mode clears
            // the CMOS enable bit.
            var is_cmos = buffer_mode == Si538xInputBufferMode.Standard_CMOS ||
                          buffer_mode == Si538xInputBufferMode.Pulsed_CMOS ||
                          buffer_mode == Si538xInputBufferMode.Non_Standard_CMOS;

            Set_Bit(Si5380Field.REFCLK_CMOS_MODE_EN, input_clock_index, is_cmos);

            // USE18 is written only from die revision B0 and only for CMOS modes: set for
            // Standard_CMOS, cleared for pulsed or non-standard CMOS. Non-CMOS modes leave it
            // unchanged.
            if (Die_Revision >= Si538xDieRevision.B0 && is_cmos)
            {
                Set_Bit(Si5380Field.REFCLK_CMOS_USE18, input_clock_index,
                        buffer_mode == Si538xInputBufferMode.Standard_CMOS);
            }
        }

        public void Set_Input_Other(int input_clock_index, bool input_is_used, RationalFraction p, bool los_enabled)
        {
            // Si5341 routes a used input to CLK2PLL_EN and other variants to CLK2OLPD_EN; the two
            // conditions are complements, so exactly one bit is written.
            if (Variant_ID != Si538xArchID.Si5341)
            {
                Set_Bit(Si5380Field.REFCLK_CLK2OLPD_EN, input_clock_index, input_is_used);
            }

            if (Variant_ID == Si538xArchID.Si5341)
            {
                Set_Bit(Si5380Field.REFCLK_CLK2PLL_EN, input_clock_index, input_is_used);
            }

            // The fractional P clock runs only for a used input whose P divider is non-integer; in
            // every other case its disable bit is set.
            Set_Bit(Si5380Field.FRACNP_CLK_DIS, input_clock_index, !input_is_used || p.Integer);
        }

        public void Set_Output_State(int output_index, OutputClockState state)
        {
            var oj = Driver_Index(output_index);
            var die_vcm = c_tx_die + oj + c_output_tx_die_cm;
            var die_vcm_oe = c_tx_die + oj + c_output_tx_die_cm_oe;

            // The two common-mode fields (die_vcm, die_vcm_oe) encode the state: Unused (1, 0),
            // Disabled (0, 0), Enabled (0, 1).
            switch (state)
            {
                case OutputClockState.Unused:
                    Set(die_vcm, 1);
                    Set(die_vcm_oe, 0);
                    break;

                case OutputClockState.Disabled:
                    Set(die_vcm, 0);
                    Set(die_vcm_oe, 0);
                    break;


                case OutputClockState.Enabled:
                    Set(die_vcm, 0);
                    Set(die_vcm_oe, 1);
                    break;

                default:
                    // Reached only for a value outside the three defined members, such as an
                    // integer cast to the enum.
                    throw new ArgumentException("Invalid value for OutputClockState");
            }
        }

        public void Set_Output_State(string output_name, OutputClockState state)
        {
            Set_Output_State(Output_Index(output_name), state);
        }

        public void Set_Output_PLL_And_N_Divider_Assignment(int output_index, int? pll_index, int n_index)
        {
            //+1 for PLL because value 0 is reserved for 'disabled'

            var oj = Driver_Index(output_index);
            // n_index is truncated to a byte and written as the output's source selection.
            var setting0 = c_tx_die + oj + c_out_source_sel;
            Set(setting0, (byte) n_index);

            var setting1 = c_tx_die + oj + c_output_tx_mux_sel;
            // A null pll_index writes 0, PLL 0 writes 1, PLL 1 writes 2, and so on.
            var mux_data = pll_index.HasValue ? (byte) (pll_index.Value + 1) : (byte) 0;
            Set(setting1, mux_data);
        }

        public void Set_Output_PLL(string output_name, int? pll_index, int n_index)
        {
            Set_Output_PLL_And_N_Divider_Assignment(Output_Index(output_name), pll_index, n_index);
        }

        /// <summary>
        /// Plain holder for one output driver's fields. Set_Output_Driver_Config writes FMT through
        /// INV as given, and writes the VDD pair only when both nullable fields are set.
        /// </summary>
        public class OutputDriverConfig
        {
            #region Fields

            public OutputFormat FMT;
            public bool SYNC_EN;
            public byte DIS_ST;
            public byte IDRV;
            public byte CM;
            public byte AMPL;
            public byte INV;
            public bool? VDD_SEL_EN;
            public VddSel? VDD_SEL;

            #endregion
        }

        public void Set_Output_Driver_Config(int output_index, OutputDriverConfig config)
        {
            var oj = Driver_Index(output_index);

            // All field names for this output start with c_tx_die followed by the driver index as
            // text.
            var root = c_tx_die + oj.ToString();

            Set(root + c_idrv, config.IDRV);
            Set(root + c_dis_st, config.DIS_ST);
            Set(root + c_sync_en, config.SYNC_EN);
            Set(root + c_format, (byte) config.FMT);
            Set(root + c_ampl, config.AMPL);
            Set(root + c_cm, config.CM);
            Set(root + c_inv, config.INV);

            // VDD_SEL_EN and VDD_SEL are written together or not at all: if either is null,
            // neither field is touched.
            if (config.VDD_SEL_EN.HasValue)
            {
                if (config.VDD_SEL.HasValue)
                {
                    Set(root + c_ocmb_vdd_sel_en, config.VDD_SEL_EN);
                    Set(root + c_ocmb_vdd_sel, (byte) config.VDD_SEL.Value);
                }
            }
        }

        public void Set_Output_Driver_Config(string output_name, OutputDriverConfig format)
        {
            Set_Output_Driver_Config(Output_Index(output_name), format);
        }

        public void Set_LOL_Clock_Enable(int pll_index, bool used)
        {
            // Only multi-PLL parts get this write, which stores the inverse of used in the per-PLL
            // LOL clock disable; single-PLL parts ignore the call.
            if (Is_Multi_PLL)
            {
                Set(c_pll + PLL_Name(pll_index) + c_rbx_die_lol_clk_dis, !used);
            }
        }

        public void Set_PLL_Coefficients(
                int pll_index,
                Si538xBandwidthCoefficients coeff_nominal,
                Si538xBandwidthCoefficients coeff_fastlock,
                Si538xBandwidthCoefficients coeff_holdover
                )
        {
            // Each coefficient set is optional, and a null set skips its six filter fields.
            if (coeff_nominal != null)
            {
                set_coeff(pll_index, "NOMBW", coeff_nominal);
            }

            if (coeff_fastlock != null)
            {
                set_coeff(pll_index, "FSTBW", coeff_fastlock);
            }

            if (coeff_holdover != null)
            {
                // Holdover coefficients are dropped without error below die revision A4.
                if (Die_Revision >= Si538xDieRevision.A4)
                {
                    set_coeff(pll_index, "HLDBW", coeff_holdover);
                }
            }
        }

        public void Set_PLL_Fastlock_Enable(int pll_index, bool enabled)
        {
            Set(c_pll + PLL_Name(pll_index) + c_fastlock_enable, enabled);
        }

        public void Set_PLL_Hitless_Switching_Enable(int pll_index, bool enable)
        {
            var setting = c_pll + PLL_Name(pll_index) + c_hitless_switch_enable;

            Set(setting, enable);
        }

        public void Set_PLL_Holdover_Enable(int pll_index, bool enable)
        {
            var setting = c_pll + PLL_Name(pll_index) + c_holdover_enable;

            Set(setting, enable);
        }

        public void Set_PLL_Holdover_Settle_Time(int pll_index, RationalFraction fpfd)
        {
            var setting = c_pll + PLL_Name(pll_index) + c_holdover_settle_time_reg;

            var time_code = RationalFraction.HZ(RationalFraction.HZ(RationalFraction.OA(100), fpfd),
                                                RationalFraction.OA(6e-8)
                                                ).SZ();

            Set(setting, (ulong) RationalFraction.GA(time_code));
        }

        public void Set_PLL_Holdover_Average_Time(int pll_index, byte time_code)
        {
            var setting = c_pll + PLL_Name(pll_index) + c_holdover_avg_time_reg;
            Set(setting, time_code);
        }

        public void Set_PLL_Holdover_Average_Time_Fuzzy(int pll_index, double time_in_sec)
        {
            var finder = new CodeFinder();

            // The candidate time for code i is (2^i − 1)·4·0.67e-7 s, i.e. (2^i − 1)·2.68e-7, and
            // CodeFinder keeps the closest one. For a 1 ms target, code 11 gives about 0.549 ms
            // and code 12 about 1.097 ms, so 12 is written.
            for (byte i = 0; i <= 31; ++i)
            {
                var t_code = (Math.Pow(2, i) - 1) * 4 * .67 * Math.Pow(10, -7);

                finder.Test(i, t_code, time_in_sec);
            }

            var setting = c_pll + PLL_Name(pll_index) + c_holdover_avg_time_reg;

            Set(setting, (ulong) finder.CODE);
        }


        public void Set_PLL_Holdover_Delay_Time(int pll_index, byte time_code)
        {
            var setting = c_pll + PLL_Name(pll_index) + c_holdover_delay_time_reg;
            Set(setting, time_code);
        }

        public void Set_PLL_Holdover_Delay_Time_Fuzzy(int pll_index, double time_in_sec)
        {
            var finder = new CodeFinder();

            for (byte i = 0; i <= 31; ++i)
            {
                // Here the candidate time for code i is 2^i·0.67e-7 s. For a 1 ms target, code 13
                // gives about 0.549 ms and code 14 about 1.098 ms, so 14 wins.
                var t_code = Math.Pow(2, i) * .67 * Math.Pow(10, -7);

                finder.Test(i, t_code, time_in_sec);
            }

            var setting = c_pll + PLL_Name(pll_index) + c_holdover_delay_time_reg;

            Set(setting, (ulong) finder.CODE);
        }

        public void Set_PLL_IO_Delay(int pll_index, bool enabled, int adjust)
        {
            //revision B B0 - B2 workaround: 
            //716 ENABLE_N_DELAY ==1   717:719 N_ADJUST=0 (to make life simple, write B0 only works once between POR or NVM proram.)
            //716 ENABLE_N_DELAY ==1   717:719 N_ADJUST=x...
            //716 ENABLE_N_DELAY ==0   717:719 N_ADJUST=x...
            //etc

            var pll_name = PLL_Name(pll_index);

            // The delay enable and then the two's-complement N adjust are written together inside
            // Run_With_Fixregs_Autocreate.
            Run_With_Fixregs_Autocreate(() =>
                {
                    var setting = c_pll + pll_name + c_enable_n_delay;

                    Set(setting, enabled);

                    setting = c_pll + pll_name + c_n_adjust;

                    Set_Twos_Compliment(setting, adjust);
                });


            // From die revision A4 a second enable field is also written, outside the wrapper
            // above.
            if (Die_Revision >= Si538xDieRevision.A4)
            {
                var setting = c_pll + pll_name + c_enable_n_delay_rev_a4;

                Set(setting, enabled);
            }
        }

        public void Set_PLL_Holdover_Forced(int pll_index, bool enable)
        {
            // Written inside Run_With_Fixregs_Autocreate, like the N-delay fields.
            Run_With_Fixregs_Autocreate(() =>
                {
                    var setting = c_pll + PLL_Name(pll_index) + c_holdover_forced;

                    Set(setting, enable);
                }
                );
        }

        public void Set_OLB_TM_OUT_ZERO(bool enable)
        {
            Run_With_Fixregs_Autocreate(() => Set(Si5380Field.OLB_TM_OUT_ZERO, enable));
        }

        public void Set_LOS_Trigger_Threshold(int input_index, bool is_cmos_only_input, ushort threshold_code)
        {
            // The name embeds the input number, so input 2 gives "LOS2_TRG_THR", or
            // "LOS_CMOS2_TRG_THR" for a CMOS-only input.
            var setting = "LOS" + (is_cmos_only_input ? "_CMOS" : "") + input_index + "_TRG_THR";

            Set(setting, threshold_code);
        }

        public void Set_LOS_Clear_Threshold(int input_index, bool is_cmos_only_input, ushort threshold_code)
        {
            var setting = "LOS" + (is_cmos_only_input ? "_CMOS" : "") + input_index + "_CLR_THR";

            Set(setting, threshold_code);
        }

        public void Set_LOS_Clear_Validation_Time(int input_index, bool is_cmos_only_input,
                                                  Si538xLOSValidationTime time)
        {
            var setting = "LOS" + (is_cmos_only_input ? "_CMOS" : "") + input_index + "_CLR_WAIT";

            Set(setting, (ulong) time);
        }

        public void Set_LOS_Enable(int input_index, bool is_cmos_only_input, bool is_1hz, bool enabled)
        {
            // Unlike the threshold names, the input here is a bit index; the name varies only by
            // CMOS and 1 Hz, for example "LOS_CMOS_EN_1HZ".
            var setting = "LOS" + (is_cmos_only_input ? "_CMOS" : "") + "_EN" + (is_1hz ? "_1HZ" : "");
            Set_Bit(setting, input_index, enabled);
        }

        public void Set_LOS_Enable(ISi538xInputPortClock input, bool enable)
        {
            // The 1 Hz enable field is chosen only when the input frequency is exactly 1.
            Set_LOS_Enable(input.LOS_Index, input.Is_CMOS_Only, input.Frequency_Double == 1, enable);
        }

        public void Set_LOS_XAXB_Enable(bool enabled)
        {
            // LOSXO_DIS is a disable flag, so it stores the inverse of enabled.
            Set(Si5380Field.LOSXO_DIS, !enabled);
        }

        public void Set_OOF_Reference_Divider(Si538xInputPortID reference, byte div_sel_code)
        {
            //NOTE this could be shortened using expression constructs.

            Si5380Field field;

            // IN0–IN3 and XA_XB each have their own OOF divider-select field; any other port
            // throws before a write.
            switch (reference)
            {
                case Si538xInputPortID.IN0:
                    field = Si5380Field.OOF0_DIV_SEL;
                    break;

                case Si538xInputPortID.IN1:
                    field = Si5380Field.OOF1_DIV_SEL;
                    break;

                case Si538xInputPortID.IN2:
                    field = Si5380Field.OOF2_DIV_SEL;
                    break;

                case Si538xInputPortID.IN3:
                    field = Si5380Field.OOF3_DIV_SEL;
                    break;

                case Si538xInputPortID.XA_XB:
                    field = Si5380Field.OOFXO_DIV_SEL;
                    break;

                default:
                    throw new ArgumentException("OOF reference' must be IN0, IN1, IN2, or IN3 but not '{0}'");
            }

            Set(field, div_sel_code);
        }

        /// <summary>
        /// With the default arrays, length-4 entries hold per-input values for inputs 0 to 3.
        /// DIV_SEL and Input_Enabled have a fifth slot, and DIV_SEL[4] is written as the XO divider
        /// select.
        /// </summary>
        public class OOFConfig
        {
            #region Fields

            public byte REF_SEL;

            public bool[] Input_Enabled = new bool[5];
            public bool[] EN = new bool[4];
            public bool[] FAST_EN = new bool[4];

            public byte[] DIV_SEL = new byte[5];

            public byte[] TRG_THR = new byte[4];
            public byte[] CLR_THR = new byte[4];

            public byte[] TRG_THR_EXT = new byte[4];
            public byte[] CLR_THR_EXT = new byte[4];
            public byte[] DETWIN_SEL = new byte[4];

            public byte[] FAST_TRG_THR = new byte[4];
            public byte[] FAST_CLR_THR = new byte[4];
            public byte[] FAST_DETWIN_SEL = new byte[4];

            public uint[] RATIO_REF = new uint[4];

            #endregion
        }

        public void Set_OOF_Config(OOFConfig oof, int input_count_limit = -1)
        {
            // The default of -1 means EN.Length, so all four inputs with the default arrays. With
            // those arrays a limit above 4 throws IndexOutOfRangeException after inputs 0 to 3
            // have been written.
            var limit = input_count_limit == -1 ? (int)oof.EN.Length : input_count_limit;

            for (var i = 0; i < limit; ++i)
            {
                Set_Bit(Si5380Field.OOF_EN, i, oof.EN[i]);
                Set_Bit(Si5380Field.FAST_OOF_EN, i, oof.FAST_EN[i]);
                // Names are built per input, so i = 1 gives "OOF_1_TRG_THR",
                // "FAST_OOF_1_DETWIN_SEL", "RATIO_REF_1" and "OOFDIV1_DIV_SEL".
                Set("OOF_" + i + "_TRG_THR", oof.TRG_THR[i]);
                Set("OOF_" + i + "_CLR_THR", oof.CLR_THR[i]);

                // The extended thresholds are written only when the register map has an
                // OOF_ETSI_EN setting.
                if (Reg_Map.Has_Setting("OOF_ETSI_EN"))
                {
                    Set("OOF_" + i + "_TRG_THR_EXT", oof.TRG_THR_EXT[i]);
                    Set("OOF_" + i + "_CLR_THR_EXT", oof.CLR_THR_EXT[i]);
                }
                Set("OOF_" + i + "_DETWIN_SEL", oof.DETWIN_SEL[i]);
                Set("FAST_OOF_" + i + "_TRG_THR", oof.FAST_TRG_THR[i]);
                Set("FAST_OOF_" + i + "_CLR_THR", oof.FAST_CLR_THR[i]);
                Set("FAST_OOF_" + i + "_DETWIN_SEL", oof.FAST_DETWIN_SEL[i]);
                Set("RATIO_REF_" + i + "", oof.RATIO_REF[i]);
                Set("OOFDIV" + i + "_DIV_SEL", oof.DIV_SEL[i]);

                // A disabled input gets both its OOF clock-disable bits set.
                Set_Bit(Si5380Field.OOF_CLK_DIS, i, !oof.Input_Enabled[i]);
                Set_Bit(Si5380Field.OOF_DIV_CLK_DIS, i, !oof.Input_Enabled[i]);
                // OOF_ON_LOS is cleared only for an enabled input with both the normal and fast
                // OOF detectors off; in every other case it is set.
                Set_Bit(Si5380Field.OOF_ON_LOS, i, !oof.Input_Enabled[i] || oof.EN[i] || oof.FAST_EN[i]);
            }

            // The XO divider select and reference select are written once after the loop, whatever
            // the limit.
            Set(Si5380Field.OOFXO_DIV_SEL, oof.DIV_SEL[4]);
            Set(Si5380Field.OOF_REF_SEL, oof.REF_SEL);
        }

        /// <summary>
        /// Fields of one LOL detector; Set_LOL_Config writes them under the "FST" or "SLW" prefix.
        /// </summary>
        public class LOLConfig
        {
            #region Fields

            public bool EN;
            public byte DETWIN_SEL;
            public byte VALWIN_SEL;
            public byte SET_THR_SEL;
            public byte CLR_THR_SEL;

            #endregion
        }

        public void Set_Fast_LOL_Config(int pll_index, LOLConfig fast_lol)
        {
            Set_LOL_Config("FST", pll_index, fast_lol);
        }

        /// <summary>
        /// The full LOL field set, written in one call by the Set_LOL_Config overload that takes
        /// it, with every field under the same PLL root.
        /// </summary>
        public class LOLConfigRevB0
        {
            public bool ST_TIMER_EN;
            public bool NBW_AFT_CLKSW;
            public bool INT_TIMER_EN;
            public byte INT_TIMER_SCL;
            public bool SLW_EN;
            public byte SLW_VALWIN_SELX;
            public byte SLW_VALWIN_SEL;
            public byte SLW_DETWIN_SEL;
            public byte SLW_SET_THR_SEL;
            public byte SLW_CLR_THR_SEL;
            public bool FST_EN;
            public byte FST_VALWIN_SEL;
            public byte FST_DETWIN_SEL;
            public byte FST_SET_THR_SEL;
            public byte FST_CLR_THR_SEL;
            public byte LOS_TIME_SEL;
            public uint ST_TIMER_DIV4K;
            public uint NBW_TIMER_DIV4K;
            public uint INT_TIMER_DV256;
            public uint TIMER_DIV256;
        }

        public void Set_LOL_Config(int pll_index, LOLConfigRevB0 lol)
        {
            //NOTE because this is revision B only we don't show the individual directions.
            //If you want to be able to do that just look in the T13 transaction list for the addresses. There are not symmetric. 

            var root = c_pll + PLL_Name(pll_index) + c_rx_model;

            // Every name shares the root c_pll + PLL name + c_rx_model, and each field is written
            // unconditionally.
            Set(root + c_lol_timer_en, lol.ST_TIMER_EN);
            Set(root + c_addrxtl_nbw_aft_clksw, lol.NBW_AFT_CLKSW);
            Set(root + c_addtxtl_lol_int_timer_en, lol.INT_TIMER_EN);
            Set(root + c_addtxtl_lol_int_timer_scl, lol.INT_TIMER_SCL);

            Set(root + c_lol_slw_en, lol.SLW_EN);
            Set(root + c_lol_slw_valwin_selx, lol.SLW_VALWIN_SELX);
            Set(root + c_lol_slw_valwin_sel, lol.SLW_VALWIN_SEL);
            Set(root + c_lol_slw_detwin_sel, lol.SLW_DETWIN_SEL);
            Set(root + c_lol_slw_set_thr_sel, lol.SLW_SET_THR_SEL);
            Set(root + c_lol_slw_clr_thr_sel, lol.SLW_CLR_THR_SEL);

            Set(root + c_lol_fst_en, lol.FST_EN);
            Set(root + c_lol_fst_valwin_sel, lol.FST_VALWIN_SEL);
            Set(root + c_lol_fst_detwin_sel, lol.FST_DETWIN_SEL);
            Set(root + c_lol_fst_set_thr_sel, lol.FST_SET_THR_SEL);
            Set(root + c_lol_fst_clr_thr_sel, lol.FST_CLR_THR_SEL);

            Set(root + c_lol_los_time_sel, lol.LOS_TIME_SEL);
            Set(root + c_rxtl_st_timer_div_4k, lol.ST_TIMER_DIV4K);
            Set(root + c_rxtl_nbw_timer_div_4k, lol.NBW_TIMER_DIV4K);
            Set(root + c_txtl_lol_int_timer_div256, lol.INT_TIMER_DV256);

            Set(root + c_rxtl_lol_timer_div_256_1043, lol.TIMER_DIV256);
        }

        public void Set_Slow_LOL_Config(int pll_index, LOLConfig slow_lol)
        {
            Set_LOL_Config("SLW", pll_index, slow_lol);
        }

        public void Set_LOL_Disabled(int pll_index)
        {
            var pll_name = PLL_Name(pll_index);

            var setting = c_pll + pll_name + c_lol_en;
            Set(setting, false);
        }

        public void Set_LOL_Timer_Enable(int pll_index, bool enable)
        {
            var setting = c_pll + PLL_Name(pll_index) + c_enable_LOS_Timer;

            Set(setting, enable);

            // Die revision A4 and later also carry a second timer enable, which is set to the same
            // value.
            if (Die_Revision >= Si538xDieRevision.A4)
            {
                setting = c_pll + PLL_Name(pll_index) + c_enable_LOS_Timer_B0;

                Set(setting, enable);
            }
        }

        public void Set_LOL_Timer(int pll_index, ulong timer)
        {
            // The field is written only for register maps before Rev1b; newer maps throw
            // NotSupportedException without writing.
            if (Reg_Map.Revision >= Si538xRegmapRevision.Rev1b)
            {
                throw new NotSupportedException("NOT COMPATIBLE w/ CURRENT SILICON");
            }

            var setting = c_pll + PLL_Name(pll_index) + "_LOL_TIMER_DIV256_523";
            Set(setting, timer);
        }

        /// <summary>
        /// The nullable values are passed straight to Set and Set_Bit. OOF and LOS are indexed per
        /// input, LOS_CMOS has two entries, and HOFR, LOL, INCAL and LOL_INT are indexed per PLL.
        /// </summary>
        public class INTRMask
        {
            #region Fields

            public bool? SMBUS_TMOUT;
            public bool? LOSVCO;
            public bool? LOLIL;
            public bool? LOSREF;
            public bool? LOSXO;
            public bool? SYSINCAL;

            public bool? DEAD_RINGO;
            public bool? DEAD_VCO;

            public bool?[] OOF = new bool?[4];
            public bool?[] LOS = new bool?[4];
            public bool?[] LOS_CMOS = new bool?[2];
            public bool?[] HOFR = new bool?[4];
            public bool?[] LOL = new bool?[4];
            public bool?[] INCAL = new bool?[4];
            public bool?[] LOL_INT = new bool?[4];

            #endregion
        }

        public void Set_INTR_Mask(INTRMask mask)
        {
            Set(Si5380Field.INTR_SMBUS_TMOUT_MSK, mask.SMBUS_TMOUT);

            Set(Si5380Field.INTR_LOSVCO_MSK, mask.LOSVCO);
            Set(Si5380Field.INTR_LOLIL_MSK, mask.LOLIL);
            Set(Si5380Field.INTR_LOSREF_MSK, mask.LOSREF);

            Set(Si5380Field.INTR_LOSXO_MSK, mask.LOSXO);
            Set(Si5380Field.INTR_SYSINCAL_MSK, mask.SYSINCAL);

            // OOF and LOS masks are written for input bits 0 to 3; LOS_CMOS follows its own array
            // length.
            for (var i = 0; i < 4; ++i)
            {
                Set_Bit(Si5380Field.INTR_OOF_MSK, i, mask.OOF[i]);
                Set_Bit(Si5380Field.INTR_LOS_MSK, i, mask.LOS[i]);
            }

            for (var i = 0; i < mask.LOS_CMOS.Length; ++i)
            {
                Set_Bit(Si5380Field.INTR_LOS_CMOS_CK_MSK, i, mask.LOS_CMOS[i]);
            }

            // Per-PLL masks depend on the part: index 0 only on multi-PLL parts, index 1 on any
            // non-Si5341 part, index 2 from three PLLs and index 3 from four. Entries for PLLs a
            // part lacks are never read.
            if (Is_Multi_PLL)
            {
                Set(Si5380Field.INTR_HOFRA_MSK, mask.HOFR[0]);
                Set(Si5380Field.INTR_LOLA_MSK, mask.LOL[0]);
                Set(Si5380Field.INTR_DSPLLAINCAL_MSK, mask.INCAL[0]);
                Set(Si5380Field.INTR_LOLA_INT_MSK, mask.LOL_INT[0]);
            }

            if (Variant_ID != Si538xArchID.Si5341)
            {
                Set(Si5380Field.INTR_HOFRB_MSK, mask.HOFR[1]);
                Set(Si5380Field.INTR_LOLB_MSK, mask.LOL[1]);
                Set(Si5380Field.INTR_DSPLLBINCAL_MSK, mask.INCAL[1]);
                Set(Si5380Field.INTR_LOLB_INT_MSK, mask.LOL_INT[1]);
            }

            if (Part.Num_PLLs >= 3)
            {
                Set(Si5380Field.INTR_HOFRC_MSK, mask.HOFR[2]);
                Set(Si5380Field.INTR_LOLC_MSK, mask.LOL[2]);
                Set(Si5380Field.INTR_DSPLLCINCAL_MSK, mask.INCAL[2]);
                Set(Si5380Field.INTR_LOLC_INT_MSK, mask.LOL_INT[2]);
            }

            if (Part.Num_PLLs >= 4)
            {
                Set(Si5380Field.INTR_HOFRD_MSK, mask.HOFR[3]);
                Set(Si5380Field.INTR_LOLD_MSK, mask.LOL[3]);
                Set(Si5380Field.INTR_DSPLLDINCAL_MSK, mask.INCAL[3]);
                Set(Si5380Field.INTR_LOLD_INT_MSK, mask.LOL_INT[3]);
            }

            Set(Si5380Field.INTR_DEAD_RINGO_MSK, mask.DEAD_RINGO);
            Set(Si5380Field.INTR_DEAD_VCO_MSK, mask.DEAD_VCO);

            //NOTE there are some additional PLL-reltated interrupts masks that could be in theory controlled - but they      
            // only come into play in the context of LOS operation or only apply to single PLL parts.    
        }

        public void Set_User_Scratch(IUserScratchBasedDesignID design_id_data)
        {
            // Hands the design ID data to Set_Design_ID under the "USER_SCRATCH" name.
            Set_Design_ID("USER_SCRATCH", design_id_data);
        }

        public void Set_Design_Errata(Si538xDesign design)
        {
            // Bit 0 marks Flash overrides in the PTE export, bit 1 OTP overrides, and bit 2 any
            // planner config. For example, Flash overrides plus planner config give 0b101 = 5 in
            // SW_SCRATCH7.
            byte errata = 0;

            if (design.Setting_Overrides.Num_In_PTE_Export(design.Reg_Map, NVMType.Flash) > 0)
            {
                errata |= 1 << 0;
            }

            if (design.Setting_Overrides.Num_In_PTE_Export(design.Reg_Map, NVMType.OTP) > 0)
            {
                errata |= 1 << 1;
            }

            if (design.Planner_Config.Has_Any())
            {
                errata |= 1 << 2;
            }

            Set(Si5380Field.SW_SCRATCH7, errata);
        }

        #region Free functions?

        public void Set_Divider(string divider_name, ulong num, ulong den)
        {
            // Writes the numerator and denominator to divider_name + "_NUM" and + "_DEN"; the
            // RationalFraction and left-shifted paths both end here.
            Set(divider_name + "_NUM", num);
            Set(divider_name + "_DEN", den);
        }

        public void Set_Divider(string divider_name, SimpleDivider divider)
        {
            Set(divider_name + "_NUM", divider.N);
            Set(divider_name + "_DEN", divider.D);
        }

        protected void Set_Divider(string divider_name, RationalFraction frac)
        {
            // If RationalFraction.KA(frac, null) holds, AGL_DATA_Error is thrown before either
            // field is written. Otherwise N and D are cast to ulong.
            if (RationalFraction.KA(frac, null))
            {
                throw new AGL_DATA_Error("Cannot set divider value for '{0}' to an undefined rational fraction.", divider_name);
            }

            Set_Divider(divider_name, (ulong)frac.N, (ulong)frac.D);
        }

        protected void Set_Divider_Left_Shifted(string divider_name, RationalFraction div, int num_num_bits,
                                                int num_den_bits)
        {
            // TimingUtils.Left_Shift_Divider receives the numerator and denominator bit widths,
            // and the SimpleDivider it returns, not div, is what gets written.
            SimpleDivider shifted = TimingUtils.Left_Shift_Divider(div, num_num_bits, num_den_bits);

            Set_Divider(divider_name, shifted.N, shifted.D);
        }

        protected void Set_Divider_Left_Shifted(string divider_name, RationalFraction frac,
                                                Si538xDividerCategory div_cat)
        {
            // Bit widths come from Si538xGlobals.Divider_Limits for the category; the divider
            // methods use MInner, MOuter and N.
            FractionalDividerLimits limits = Si538xGlobals.Divider_Limits[div_cat];

            Set_Divider_Left_Shifted(divider_name, frac, limits.N_Bits, limits.D_Bits);
        }

        protected void Set_Divider_Frac_Enable(string frac_enable_reg_name, RationalFraction frac)
        {
            // Frac_Enable writes 1 for a non-integer fraction, and Frac_Bypass below writes the
            // inverse.
            Set(frac_enable_reg_name, (uint) (frac.Integer ? 0 : 1));
        }

        protected void Set_Divider_Frac_Bypass(string frac_enable_reg_name, RationalFraction frac)
        {
            Set(frac_enable_reg_name, (uint) (frac.Integer ? 1 : 0));
        }

        #endregion

        #region Utility functions

        protected string PLL_Name(int pll_index)
        {
            //NOTE this behavior is required because all variants have register maps with this layout 
            //EXCEPT 1-pll parts use "PLL" while multi-pll parts use PLLA

            if (Part.Num_PLLs == 1)
            {
                // On a single-PLL part every index becomes 1, so callers may pass any index there
                // and reach the same name.
                pll_index = 1;
            }

            return TimingUtils.PLL_Name(pll_index, false);
        }

        protected void Set_LOL_Config(string type, int pll_index, LOLConfig lol)
        {
            var pll_name = PLL_Name(pll_index);

            // For type "SLW" the first name is c_pll + PLL name + c_rbx_lol + "SLW_EN", followed
            // by the matching _VALWIN_SEL, _DETWIN_SEL, _SET_THR_SEL and _CLR_THR_SEL.
            var setting = c_pll + pll_name + c_rbx_lol + type + "_EN";
            Set(setting, lol.EN);

            setting = c_pll + pll_name + c_rbx_lol + type + "_VALWIN_SEL";
            Set(setting, lol.VALWIN_SEL);

            setting = c_pll + pll_name + c_rbx_lol + type + "_DETWIN_SEL";
            Set(setting, lol.DETWIN_SEL);

            setting = c_pll + pll_name + c_rbx_lol + type + "_SET_THR_SEL";
            Set(setting, lol.SET_THR_SEL);

            setting = c_pll + pll_name + c_rbx_lol + type + "_CLR_THR_SEL";
            Set(setting, lol.CLR_THR_SEL);
        }

        protected void Validate_Input_Index(int input_clock_index)
        {
            // Valid input indices are 0 to 3; anything else throws before any write.
            if (input_clock_index < 0 || input_clock_index > 3)
            {
                throw new ArgumentOutOfRangeException(
                        "Input index cannot be less than zero or greater than the maximum OOF input index.");
            }
        }

        protected override Si538xDieRevision Read_Die_Revision(IDUT dut)
        {
            var rev_code = dut.Read_Setting(Si5380Field.DIE_REV.ToString());

            try
            {
                // Any exception from the enum conversion is rethrown as AGL_DATA_Error carrying
                // the raw code.
                return (Si538xDieRevision) Enum.ToObject(typeof (Si538xDieRevision), rev_code);
            }
            catch
            {
                throw new AGL_DATA_Error("The Silicon Die Revision code {0} is not recognized.", rev_code);
            }
        }

        protected override IEnumerable<AddressRange> Make_Burst_Blocks(IDUT dut, IEnumerable<uint> addresses)
        {
            // The multibyte limit comes from the DUT when it implements
            // IRegisterProgrammerMultiByteLimits; otherwise blocks are capped only by
            // int.MaxValue.
            var limits = dut as IRegisterProgrammerMultiByteLimits;
            var max_bytes = limits != null ? limits.Max_Num_Multibyte_Read_Bytes : int.MaxValue;

            return TimingUtils.Make_Burst_Blocks(addresses, 0, null, Is_Page_Crossing, max_bytes);
        }

        internal static bool Is_Page_Crossing(uint addr_a, uint addr_b)
        {
            // The (ushort) casts keep only the low 16 bits of each address. Each address then
            // becomes a PagedAddress16 built with 256, and only the two Page values are compared.
            return new PagedAddress16((ushort) addr_a, 256).Page != new PagedAddress16((ushort) addr_b, 256).Page;
        }

        #endregion

        #endregion

        public void Debug(string format, params object[] args)
        {
        }

        public void Set_ID_Registers(Si538xDesign design)
        {
            // The tool version is written first, then the grade, package ID, device revision and
            // OPN fields.
            Set_Tool_Version();

            //Part Grade
            string grade_str = design.OPN_Grade;

            // A null or empty OPN grade falls back to the first supported grade; First() throws if
            // that list is empty.
            if (String.IsNullOrEmpty(grade_str))
            {
                grade_str = design.Part_Grades_Supported.First();
            }

            var part_grade = new Si538xPartAndGradeInfo(design.Part_Name_Base, grade_str);

            Set(Si5380Field.DEVICE_GRADE, (uint) part_grade.Grade_Register);

            //For BGA parts, Package ID
            if (design.Part.Supports_Embedded_XAXB)
            {
                // Only parts supporting embedded XAXB get this write; the package ID comes from
                // the grade entry whose Grade equals grade_str.
                Si538xPackageID id = design.Part.Grades.FirstOrDefault(g => g.Grade == grade_str).Package_ID;

                Set(Si5380Field.PKG_ID, (byte) id);
            }

            //Device version
            if (design.Device_Revision.HasValue)
            {
                Set(Si5380Field.DEVICE_REV, (byte) design.Device_Revision.Value);
            }

            //OPN
            if (design.Has_OPN)
            {
                var opn_bytes = Encode_OPN_ID(design);

                // Each encoded OPN byte goes to its own setting, named c_si538x_opn_id with the
                // byte index appended, in encoded order.
                for (var i = 0; i < opn_bytes.Length; i++)
                {
                    Set(c_si538x_opn_id + i, opn_bytes[i]);
                }

                Set(c_opn_revision_id, design.OPN_Revision);
            }
            else
            {
                //NOTE we do not set the OPN ID registers for non-base parts because they define their own, and
                //the importer resolves this using the T/D/OPN. Perhaps we should do that here for markup. But
                //after mapping all of these parts out, it seems unlikely that our OPNs would be supported by
                //the software, except in "compile from source" scenarios. Impact analysis:
                //
                //    "base" parts: si5358, si5365, si5369
                //    "others"    : si5355, si5359, si5362, si5364, si5368, si5380, si5381, si5382

                if (design.Is_Base_Part)
                {
                    // Without an OPN, only base parts get the OPN revision written; other parts
                    // get no OPN fields at all.
                    Set(c_opn_revision_id, design.OPN_Revision);
                }
            }
        }

        public void Fill(Si538xPTENVMFile pte_nvm)
        {
            Fill(pte_nvm.NVM);
        }

        public void Fill(Si538xDUT dut, string eng_name)
        {
            // Copies every register of the named setting from the live DUT, with one read per
            // register address.
            foreach (var r in Reg_Map[eng_name].Registers)
            {
                Set_Reg(r.Addr, dut.Read_Register(r.Addr));
            }
        }

        public void Fill(Si538xDUT dut, uint addr)
        {
            Set_Reg(addr, dut.Read_Register(addr));
        }

        public void Fill(IEnumerable<Si538xPTENVMFile.NVMByte> registers)
        {
            foreach (var r in registers)
            {
                // Each NVM byte is stored at its volatile address.
                Set_Reg(r.Volatile_Addr, r.Data);
            }
        }

        /// <summary>
        /// Writes six filter fields named root + "_FILT_" + field + coeff_name, so nominal NI
        /// becomes "_FILT_NINOMBW" after the PLL root. The NFB field takes coeff.NIFB.
        /// </summary>
        private void set_coeff(int pll_index, String coeff_name, Si538xBandwidthCoefficients coeff)
        {
            var root = c_pll + PLL_Name(pll_index);

            Set(root + "_FILT_NF" + coeff_name, (uint) coeff.NF);
            Set(root + "_FILT_NI" + coeff_name, (uint) coeff.NI);
            Set(root + "_FILT_NIIR1" + coeff_name, (uint) coeff.NIIR1);
            Set(root + "_FILT_NIIR2" + coeff_name, (uint) coeff.NIIR2);
            Set(root + "_FILT_NICP" + coeff_name, (uint) coeff.NICP);
            Set(root + "_FILT_NFB" + coeff_name, (uint) coeff.NIFB);
        }

        /// <summary>
        /// Keeps the code with the smallest absolute error seen so far. The strict comparison keeps
        /// the lowest code on ties, and CODE stays 255 if no test beats double.MaxValue, as with a
        /// NaN target.
        /// </summary>
        private class CodeFinder
        {
            public byte CODE = 255;
            public double Error = double.MaxValue;

            public void Test(byte code, double value, double target)
            {
                var error = Math.Abs(target - value);

                if (error < Error)
                {
                    Error = error;
                    CODE = code;
                }
            }
        }

        #region Init

        private void initialize(Si538xDesign design)
        {
            Design = design;
            // Firmware-based designs never create fixregs; every constructor reaches this step.
            Never_Create_Fixregs = Design.Meta.Is_Firmware_Based;
        }

        #endregion

        public Si538xArchID Variant_ID
        {
            // Recomputed from Part.ID on each read.
            get { return Si538xUtils.Architecture(Part.ID); }
        }

        public bool Is_Multi_PLL
        {
            get { return Part.Num_PLLs > 1; }
        }

        public override int Num_Fixregs
        {
            get { return 32; }
        }

        protected override Si538xDieRevision Default_Die_Revision
        {
            get { return Si538xDieRevision.A2; }
        }

        protected override Si5380Field Tool_Version_Setting_ID
        {
            get { return Si5380Field.NVM_ID; }
        }

        public Si538xDesign Design
        {
            get { return m_design; }
            private set { m_design = value; }
        }

        #endregion

        #region Examples built from other templates - not sorted

        public void Set_XAXB_Is_Used(bool used)
        {
            // Only Si5341 accepts the call; any other variant throws before XOSC_EN_LDO is
            // written.
            if (Variant_ID != Si538xArchID.Si5341)
            {
                throw new Exception("This device does not support an internal oscillator.");
            }

            Set(Si5380Field.XOSC_EN_LDO, used);
        }

        public void Set_Ext_Ref_Source_Type(ExtClockSelect type)
        {
            Set(Si5380Field.XOSC_EXTCLK_SEL, (byte) type);
        }

        public void Set_ZDB_Enable(bool enabled)
        {
            // Si5341 enables ZDB by writing 3 to MS_ZDM_COARSE_CTRL and disables it with 4; other
            // variants use the boolean OLPD_ZDBMODE_R field.
            if (Variant_ID == Si538xArchID.Si5341)
            {
                Set(Si5380Field.MS_ZDM_COARSE_CTRL, enabled ? 3ul : 4ul);
            }
            else
            {
                Set(Si5380Field.OLPD_ZDBMODE_R, enabled);
            }
        }

        public void Set_ZDB_Ref_Clock(byte ref_clock)
        {
            // Only 3 is rejected; no upper bound is checked.
            if (ref_clock == 3)
            {
                throw new Exception("The value '3' is reserved.");
            }

            Set(Si5380Field.OLPD_ZDBREFCLKSEL_R, (uint)ref_clock);
        }

        #region Output Control

        public void Set_Force_Output_Enable(int output_index)
        {
            var driver_index = Driver_Index(output_index);

            // This method only ever sets the driver's force-OE bit and never clears it.
            Set_Bit(Si5380Field.DRVX_FRC_OE, driver_index, true);
        }

        #endregion

        #endregion

        public void Adjust_Baseline()
        {
            // The fixed baseline is applied only to second-generation or later parts whose
            // inner-loop calibration is PiCal; other parts are left unchanged.
            if (Design.Part.Gen_ID >= Si538xGenerationID.Second)
            {
                if (Design.Meta.Inner_Loop_Cal == InnerLoopCalibration.PiCal)
                {
                    Set(Si5380Field.N_FSW_MSK, 0);
                    Set(Si5380Field.FRACNB_CTRL, 0);
                    Set(Si5380Field.OLB_OUT_FS_SEL, 0);
                    Set(Si5380Field.FBID_PI_CAL_EN, 1);
                    Set(Si5380Field.FBID_DEM_BYP, 1);
                    Set(Si5380Field.MS_PICAL_OD_TIME, 0x14a800);
                    Set(Si5380Field.MS_PORSEQ_CTRL1, 0x26);
                    Set(Si5380Field.MS_HRSTSEQ_CTRL1, 0x26);
                    Set(Si5380Field.MS_LPWRSEQ_CTRL1, 0x27);
                    Set(Si5380Field.MS_SRSTSEQ_CTRL1, 0x25);
                    Set(Si5380Field.MS_SCALSEQ_CTRL1, 0x25);
                    Set(Si5380Field.MS_PICAL_IL, 1);
                    Set(Si5380Field.IDGC_CAL_EN_SEL, 0x1F);
                }
            }
        }
    }
}
