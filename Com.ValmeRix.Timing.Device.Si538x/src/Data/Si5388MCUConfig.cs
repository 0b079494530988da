/*
 * Holds the MCU firmware settings for the Si5388 variant. It adds a module grade and a PTP mode
 * (BC, GM or Generic) to the firmware 1PPS configuration. Check validates those choices and, in BC
 * mode, the number of outputs tagged as PTP Sysclock or 1PPS and the PLLs they sit on.
 * Set_Default_Design_Via_Mode_Selection clears inputs, outputs and DCO dividers, then applies a
 * preset for the mode; each preset ends in Default_Corresponding_Other_Outputs, which sets up the
 * DCO dividers behind the PTP outputs. Write pushes PTP, loss-of-lock, phase, bandwidth and rapid
 * lock fields to the device, recomputing plan-related values first so they match the current
 * frequency plan.
 */
using System.Linq;
using System;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    [Serializable]
    public class Si5388MCUConfig : Si538xFirmware1ppsMCUConfig
    {
        #region Save Keys

        /// <summary>
        /// The properties below store their values under nameof(Mode) and nameof(Grade), which are
        /// the same text as these keys.
        /// </summary>
        public static string
            Mode_Key = "Mode",
            Grade_Key = "Grade";

        #endregion

        #region Constructor

        /// <summary>
        /// A config built without a design starts with a grade already set, so Check raises no
        /// grade error for it until Grade is changed to None.
        /// </summary>
        public Si5388MCUConfig()
        {
            Grade = Si5388GradeID.ModuleCapable;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Si5388MCUConfig(Si538xDesign design) : base(design)
        {
            // Starting at None means Check reports "Please select module grade" whenever
            // incomplete entry is not being ignored, until the user picks a grade.
            Grade = Si5388GradeID.None;
        }

        #endregion

        #region Properties

        public Si5388ModeID Mode
        {
            get { return Get_Value<Si5388ModeID>(nameof(Mode)); }
            set { Set_Value(nameof(Mode), value); }
        }

        /// <summary>
        /// Formatting of Mode is delegated to Si538xUtils; verbose is passed through unchanged.
        /// </summary>
        public string Mode_String(bool verbose) => Si538xUtils.Si5388_Mode_String(Mode, verbose);

        public Si5388GradeID Grade
        {
            get { return Get_Value<Si5388GradeID>(nameof(Grade)); }
            set { Set_Value(nameof(Grade), value); }
        }

        /// <summary>
        /// May be null
        /// </summary>
        public Si538xClockOutputConfig PTP_Sysclock =>
            Design.Meta.Assigned_Outputs()
                .FirstOrDefault(a => a.PTP_Function_ID == Si5388PTPFunctionID.Sysclock);

        /// <summary>
        /// May be null
        /// </summary>
        public Si538xClockOutputConfig PTP_One_PPS =>
            Design.Meta.Assigned_Outputs()
                .FirstOrDefault(a => a.PTP_Function_ID == Si5388PTPFunctionID.OnePPS);

        #endregion

        /// <summary>
        /// Each error for incomplete entry and each BC count error returns at once. Later checks
        /// rely on there being exactly one Sysclock output and at most one 1PPS output, so they
        /// never run on data that breaks those counts.
        /// </summary>
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult result = base.Check(ignore_incomplete_data_entry);

            if (!ignore_incomplete_data_entry)
            {
                // A missing grade stops the check here, so a missing mode is not reported in the
                // same pass.
                if (Grade == Si5388GradeID.None)
                {
                    result.Add_Error(PlanCalc.None, $"Please select module grade.");
                    return result;
                }
            }


            if (!ignore_incomplete_data_entry)
            {
                // A base part may leave Mode at None; any other part must have a mode chosen.
                if (Mode == Si5388ModeID.None && !Design.Is_Base_Part)
                {
                    DesignCheckIssue
                        check = result.Add_Error(PlanCalc.None, $"Please select Si5388-A configuration mode.");
                    return result;
                }
            }

            // The output checks run only in BC mode with at least one output in use; GM and
            // Generic designs skip them entirely.
            if (Design.Meta.Num_Outputs_Used > 0 && Mode == Si5388ModeID.BC)
            {
                var outputs = Design.Meta.Assigned_Outputs();
                // Zero or more than one Sysclock output is an error. Past this point exactly one
                // exists, which is the one PTP_Sysclock returns.
                int p2p_sys_count = outputs.Count(a => a.PTP_Function_ID == Si5388PTPFunctionID.Sysclock);

                if (p2p_sys_count == 0)
                {
                    result.Add_Error(PlanCalc.Output_Frequencies, $"Boundary Clock mode requires Si5388-A output used for PTP Sysclock.");
                    return result;
                }
                else if (p2p_sys_count > 1)
                {
                    DesignCheckIssue check = result.Add_Error(PlanCalc.Output_Frequencies,
                        $"Boundary Clock mode requires one Si5388-A output marked as the PTP Sysclock. Multiple outputs are now marked.");
                    return result;
                }

                // The 1PPS output is optional: none is accepted, two or more are rejected.
                int p2p_1pps_count = outputs.Count(a => a.PTP_Function_ID == Si5388PTPFunctionID.OnePPS);

                if (p2p_1pps_count > 1)
                {
                    DesignCheckIssue check = result.Add_Error(PlanCalc.Output_Frequencies,
                        $"Boundary Clock mode requires at most one Si5388-A output marked as the PTP 1PPS. Multiple outputs are now marked.");
                    return result;
                }

                var pps_output = PTP_One_PPS;
                if (pps_output != null)
                {
                    // Any 1PPS frequency below 1 Hz is rejected; for example, 0.5 Hz gives this
                    // error and ends the check.
                    if (pps_output.Frequency < 1)
                    {
                        DesignCheckIssue
                            check = result.Add_Error(PlanCalc.Output_Frequencies,
                                $"PTP 1PPS output \"{pps_output.Name}\" should be at least 1Hz (now is {pps_output.Frequency.ToFreqString()}).");
                        return result;
                    }
                }


                if (pps_output != null)
                {
                    // The PLLs are compared as nullable values. If only one of the two outputs has
                    // a PLL, they differ and the error is raised; if both are null, they count as
                    // equal. This error does not return early, and the result falls through to the
                    // final return.
                    Si538xPLLID? pps_pll = pps_output?.PLL;
                    Si538xPLLID? sys_pll = PTP_Sysclock?.PLL;
                    if (pps_pll != sys_pll)
                    {
                        DesignCheckIssue
                            check = result.Add_Error(PlanCalc.Output_Frequencies,
                                $"For Si5388-A Grandmaster and Boundary Clock applications, PTP Sysclock must be on the same PLL as the 1PPS output.");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Clears everything first and then applies the mode preset, so preset values are never
        /// overwritten by the clearing steps. A Mode of None or any other value not listed throws
        /// NotImplementedException, and by then the clearing has already run.
        /// </summary>
        public void Set_Default_Design_Via_Mode_Selection()
        {
            // Free run is switched off on every PLL; the GM preset switches it back on for PLL A
            // and PLLs[2].
            Design.Config.PLLs
                .Apply(a => { a.Free_Run_Enable = false; });

            foreach (Si538xClockInputConfig input in Design.Config.Inputs)
            {
                // Only inputs with Index 0 to 2 are reassigned to PLLs by name. Every input,
                // including these, is then cleared and marked Unused.
                if (input.Index <= 2)
                {
                    Design.Meta.Assign_Input_PLLs(input.Name);
                }

                input.Frequency_User = "";
                input.Mode = ClockConfigMode.Unused;
            }

            foreach (Si538xClockOutputConfig output in Design.Config.Outputs)
            {
                output.Frequency_User = "";
                output.Mode = ClockConfigMode.Unused;
                // Clearing PLL_Index detaches each output from any PLL before a preset reattaches
                // the few it uses.
                output.PLL_Index = null;
            }

            // The DCO dividers go back to their defaults before
            // Default_Corresponding_Other_Outputs enables the ones the PTP outputs need.
            Design.Config.DCO.Dividers.Apply(
                d =>
                {
                    d.Set_Defaults();
                });


            switch (Mode)
            {
                case Si5388ModeID.BC:
                    BC_Default_Design();
                    break;
                case Si5388ModeID.GM:
                    GM_Default_Design();
                    break;
                case Si5388ModeID.Generic:
                    // Leave as all reset
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// BC preset: every output is set to LVCMOS, input 0 is enabled as differential, and three
        /// outputs are set. Output 5 is 1 Hz 1PPS on PLL D, output 1 is 125 MHz Sysclock on PLL D,
        /// and output 4 is 25 MHz on PLL A with no PTP role. Both PTP outputs share PLL D, which
        /// meets Check's same-PLL rule.
        /// </summary>
        private void BC_Default_Design()
        {
            PreSet_Default_Output_Buffer_Settings();

            // Specify input buffers
            Design.Meta.Enable_Input(0, Si538xInputBufferMode.Differential, "Input 1 PTP reference.", 0, 3);

            // Enable outputs
            Si538xClockOutputConfig output = Design.Config.Outputs[5];
            output.Mode = ClockConfigMode.UserFrequency;
            output.PLL = Si538xPLLID.D;
            output.Frequency = 1;
            output.PTP_Function_ID = Si5388PTPFunctionID.OnePPS;

            output = Design.Config.Outputs[1];
            output.Mode = ClockConfigMode.UserFrequency;
            output.PLL = Si538xPLLID.D;
            output.Frequency = 125e6;
            output.PTP_Function_ID = Si5388PTPFunctionID.Sysclock;

            output = Design.Config.Outputs[4];
            output.Mode = ClockConfigMode.UserFrequency;
            output.PLL = Si538xPLLID.A;
            output.Frequency = 25e6;
            output.PTP_Function_ID = Si5388PTPFunctionID.None;

            Default_Corresponding_Other_Outputs();
        }

        /// <summary>
        /// GM preset: the same three outputs as BC, plus output 7 at 156250 Hz. It also turns free
        /// run on for two PLLs, enables inputs 3 and 4 as fixed CMOS, and gives PLLs[3] IN3 as its
        /// manual default input.
        /// </summary>
        private void GM_Default_Design()
        {
            PreSet_Default_Output_Buffer_Settings();

            // PLL A and PLL C on free run
            Design.Config.PLLs[Si538xPLLID.A].Free_Run_Enable = true;
            Design.Config.PLLs[2].Free_Run_Enable = true;

            // Make some particular inputs fixed CMOS
            Design.Meta.Enable_Input(3, Si538xInputBufferMode.Fixed_CMOS, "For Si5388A, CKIN3/4 may or may not be used depending on application.", 3);
            Design.Meta.Enable_Input(4, Si538xInputBufferMode.Fixed_CMOS, "For Si5388A, CKIN3/4 may or may not be used depending on application.", 3);

            Design.Config.PLLs[3].Input_Clock_Select.Manual_Default_Input = Si538xInputPortID.IN3;

            // Enable outputs
            Si538xClockOutputConfig output = Design.Config.Outputs[5];
            output.Mode = ClockConfigMode.UserFrequency;
            output.PLL = Si538xPLLID.D;
            output.Frequency = 1;
            output.PTP_Function_ID = Si5388PTPFunctionID.OnePPS;

            output = Design.Config.Outputs[1];
            output.Mode = ClockConfigMode.UserFrequency;
            output.PLL = Si538xPLLID.D;
            output.Frequency = 125e6;
            output.PTP_Function_ID = Si5388PTPFunctionID.Sysclock;

            output = Design.Config.Outputs[4];
            output.Mode = ClockConfigMode.UserFrequency;
            output.PLL = Si538xPLLID.A;
            output.Frequency = 25e6;
            output.PTP_Function_ID = Si5388PTPFunctionID.None;

            output = Design.Config.Outputs[7];
            output.Mode = ClockConfigMode.UserFrequency;
            // Output 7 goes to PLL C only when the part ID is Si5388A; any other part puts it on
            // PLL A.
            output.PLL = Design.Part.ID == PartID.Si5388A
                ? Si538xPLLID.C
                : Si538xPLLID.A;
            output.Frequency = 156250.0;

            Default_Corresponding_Other_Outputs();
        }

        private void PreSet_Default_Output_Buffer_Settings()
        {
            // Applies the single-output overload to every item in the output collection.
            Design.Config.Outputs.Items
                .Apply(_ => PreSet_Default_Output_Buffer_Settings(_));
        }

        private void PreSet_Default_Output_Buffer_Settings(Si538xClockOutputConfig ouput)
        {
            // Each output gets LVCMOS at 3.3 V I/O with LVCMOS_Impedance 22.0; the presets then
            // override only the mode, PLL and frequency of the outputs they use.
            ouput.Format.Mode = OutputModeID.LVCMOS;
            ouput.Format.IO_Voltage = 3.3;
            ouput.Format.LVCMOS_Impedance = 22.0;
        }

        /// <summary>
        /// In BC mode it first writes per-PLL PTP roles and the 1PPS and Sysclock fields. It then
        /// writes the firmware 1PPS fields, but only when PPS mode is on.
        /// </summary>
        public override void Write(Si538xEasyDUT edut)
        {
            if (Mode == Si5388ModeID.BC)
            {
                // Set the raw PTP reference info

                Si538xPLLID[] plls =
                    new[]
                    {
                        Si538xPLLID.A,
                        Si538xPLLID.C,
                        Si538xPLLID.D
                    };

                // Each of PLLs A, C and D gets a role code: 0 for none, 1 for 1PPS, 2 for
                // Sysclock. The Sysclock test comes second, so a PLL carrying both outputs ends up
                // with 2. For PLL A the field name becomes "FW88_PTP_OUTPUT_MODEA".
                foreach (Si538xPLLID pll in plls)
                {
                    byte opm = 0;

                    if (PTP_One_PPS?.PLL == pll) opm = 1;
                    if (PTP_Sysclock?.PLL == pll) opm = 2;

                    edut.Set("FW88_PTP_OUTPUT_MODE" + pll.ToString(), opm);
                }

                // 1PPS
                if (PTP_One_PPS != null)
                {
                    edut.Set(Si5380Field.FW88_PTP_1PPS_DRV_NUM, edut.Get("OUT" + PTP_One_PPS.Driver_Index).Value);
                    // Design.Plan is cast to Si5348FreqPlan; a plan of any other type makes this
                    // cast throw.
                    edut.Set(Si5380Field.FW88_PTP_1PPS_STEP_SCALED, ((Si5348FreqPlan)Design.Plan).Si5388_PPS_Step_Scaled);
                    edut.Set(Si5380Field.FW88_PTP_1PPS_DRV_NUM, (byte) PTP_One_PPS.Driver_Index);
                }

                // Sysclock
                if (PTP_Sysclock != null)
                    edut.Set(Si5380Field.FW88_PTP_SYSCLK_NUM_INIT, (ulong)Design.Config.DCO.Dividers[PTP_Sysclock.PLL_Index.Value].Divider.N);
            }

            // One flag drives both PPS_EN and LOS_5380_EN; everything below is written only when
            // that flag is true.
            bool pps_en = Design.FW1pps.PPS_Mode;
            edut.Set(Si5380Field.FW88_PPS_EN, pps_en);
            edut.Set(Si5380Field.FW88_LOS_5380_EN, pps_en);

            if (pps_en)
            {
                // Counts and thresholds are converted by the base class Calc_LOL_Count and
                // Calc_LOL_Threshold; only the THR part of the threshold result is written.
                edut.Set(Si5380Field.FW88_LOL_TRG_CNT, Calc_LOL_Count(LOL_Trigger_Count));
                edut.Set(Si5380Field.FW88_LOL_CLR_CNT, Calc_LOL_Count(LOL_Clear_Count));
                edut.Set(Si5380Field.FW88_LOL_TRG_THR, Calc_LOL_Threshold(LOL_Trigger_Threshold).THR);
                edut.Set(Si5380Field.FW88_LOL_CLR_THR, Calc_LOL_Threshold(LOL_Clear_Threshold).THR);
                edut.Set(Si5380Field.FW88_LOT_HO_CNT, 15);

                // With no plan, or a plan with errors, Write stops here. The loss-of-lock fields
                // above stay written, but no phase, DCO, bandwidth or rapid lock fields are.
                if (Design.Plan == null || Design.Plan.Has_Error) return;

                // PHASE_ADJ
                this.Recalc_Plan_Related(); // this is a bit of a hack
                // Recalc_Plan_Related has just run, so Bandwidth_Coeff, which is read below for
                // NL_NF, NL_NI and rapid lock, matches the current plan.
                double fdco3 = M3();

                double Mb = Design.Si5388.MB_NUM;
                double Fvco = (double)Design.Plan.Fvco;

                PhaseAdjustCalcResult phase_values = Calc_Phase_Adjust();
                edut.Set(Si5380Field.FW88_PD_ADJ, phase_values.PD_ADJ);
                edut.Set(Si5380Field.FW88_PD_CW_2_ADJ,
                    phase_values.PD_CW_2_ADJ);

                // Write those constants that involve Fdco or Fvco
                byte dco_scale_n3 = Design.FW1pps.DCO_Scale_N3;
                edut.Set(Si5380Field.FW88_DCO_SCALE_N3, dco_scale_n3);

                byte dco_scale_mb = Design.Si5388.DCO_Scale_MB;
                edut.Set(Si5380Field.FW88_DCO_SCALE, dco_scale_mb);

                // PP_CW_LMT = floor(fdco3·2^32 / (25·2^dco_scale_n3)). For example, fdco3 = 1 with
                // a scale of 0 gives 2^32/25 = 171798691.84, stored as 171798691.
                uint pp_cw_lmt = (uint)Math.Floor(fdco3 * Math.Pow(2, 32)
                                                  / (25 * Math.Pow(2, dco_scale_n3)));
                edut.Set(Si5380Field.FW88_PP_CW_LMT, pp_cw_lmt);

                // SL_PER_2_ADJ = round-half-up of 25·Mb·2^21 / (Fvco·2^DCO_Scale_MB), using the MB
                // scale, not the N3 scale.
                uint sl_per_2_adj = (uint)Calc.Round_Half_Up((25 * Mb * Math.Pow(2, 21)) /
                                   (Fvco * Math.Pow(2, dco_scale_mb)));

                edut.Set(Si5380Field.FW88_SL_PER_2_ADJ, sl_per_2_adj);

                // SL_PE_2_ADJ uses fdco3 and the N3 scale: round-half-up of 25·fdco3·2^43 /
                // (Fvco·2^dco_scale_n3).
                uint sl_pe_2_adj = (uint)Calc.Round_Half_Up(25 * fdco3 * Math.Pow(2, 32) * Math.Pow(2, 11) /
                                  (Fvco * Math.Pow(2, dco_scale_n3)));
                edut.Set(Si5380Field.FW88_SL_PE_2_ADJ, sl_pe_2_adj);

                // Fixed values are written here: FA count 17, only PP1 with 4 cycles, PP2 to PP8
                // at 0, FE threshold Int32.MaxValue, and PE threshold 2^30 − 1 = 1073741823.
                edut.Set(Si5380Field.FW88_SLA_FA_CNT, 17);
                edut.Set(Si5380Field.FW88_SLA_FP_VAL_CNT, 0);
                edut.Set(Si5380Field.FW88_SLA_FE_THR, Int32.MaxValue);
                edut.Set(Si5380Field.FW88_SLA_PP1_NCYC, 4);
                edut.Set(Si5380Field.FW88_SLA_PP2_NCYC, 0);
                edut.Set(Si5380Field.FW88_SLA_PP3_NCYC, 0);
                edut.Set(Si5380Field.FW88_SLA_PP4_NCYC, 0);
                edut.Set(Si5380Field.FW88_SLA_PP5_NCYC, 0);
                edut.Set(Si5380Field.FW88_SLA_PP6_NCYC, 0);
                edut.Set(Si5380Field.FW88_SLA_PP7_NCYC, 0);
                edut.Set(Si5380Field.FW88_SLA_PP8_NCYC, 0);
                edut.Set(Si5380Field.FW88_SLA_PE_THR, (ulong) Math.Pow(2, 30) - 1);

                // These coefficients were set by Do_Recalc_Plan_Related during the recalculation
                // above.
                edut.Set(Si5380Field.FW88_NL_NF, Bandwidth_Coeff.NL_NF);
                edut.Set(Si5380Field.FW88_NL_NI, Bandwidth_Coeff.NL_NI);

                // Write RL parameters
                var inparams = new Si5383RapidLockCalculator.InputParams
                {
                    Fvco = Fvco,
                    DCO_Scale = dco_scale_n3,
                    M3 = Design.Plan.N[3].Value,
                    NL_NF = Bandwidth_Coeff.NL_NF,
                    NL_NI = Bandwidth_Coeff.NL_NI
                };

                // The timer serves only the debug log of how long the rapid lock calculation took.
                MiscHelpers.Timer tmr = new MiscHelpers.Timer(true);
                Si5383RapidLockCalculator.OutputParams outputs;
                // A failing calculation is logged and rethrown wrapped in a new exception; fields
                // already written before this point stay set.
                try
                {
                    outputs = Si5383RapidLockCalculator.Calc(inparams);
                }
                catch (Exception exc)
                {
                    Log.Error(exc, $"Calculation for Si5383 Rapid Lock failed.");
                    throw new Exception($"FW_1PPS settings calculation for Si5388A Rapid Lock failed.", exc);
                }

                Log.Debug($"Elapsed time for Si5383 rapid lock calculation: {tmr.Elapsed}");

                // Loop counters 1 to 4 map to result indices 0 to 3; for example, "FW88_RL_1_NF"
                // receives RL_NF[0].
                for (int i = 1; i <= 4; i++)
                {
                    int index = i - 1;

                    edut.Set("FW88_RL_" + i + "_NF", outputs.RL_NF[index]);
                    edut.Set("FW88_RL_" + i + "_NI", outputs.RL_NI[index]);
                    edut.Set("FW88_RL_" + i + "_CNT", outputs.RL_CNT[index]);
                }

                // Holdover
                edut.Set(Si5380Field.FW88_HO_EXIT_EN, (byte) Holdover_Exit_Mode);
                // The history length is log2 of Holdover_Window, truncated by the byte cast. A
                // window of 64 gives 6; a window of 100 gives log2 ≈ 6.64, which becomes 6.
                edut.Set(Si5380Field.FW88_HOLD_HIST_LEN, (byte) Math.Log(Holdover_Window, 2));
                edut.Set(Si5380Field.FW88_HOLD_HIST_DELAY, (byte) Holdover_Delay);
            }
        }

        internal override void Hook_Init(Si538xDesign design)
        {
            // The base initialisation runs first; then SPI mode 1 is forced, and the DCO dividers
            // for the PTP outputs are set to match Mode.
            base.Hook_Init(design);

            design.Config.Misc.SPI_Mode = SPIMode.Mode1;

            Default_Corresponding_Other_Outputs();
        }

        /// <summary>
        /// Configure the DCO dividers used by the PTP outputs for the selected mode.
        /// </summary>
        internal void Default_Corresponding_Other_Outputs()
        {
            // A design with a master design is left untouched here, so its dividers are not
            // changed.
            if (Design.Master_Design != null) return;

            switch (Mode)
            {
                case Si5388ModeID.GM:
                    // In GM mode divider 3 is enabled only if the design has a 1 Hz output, with a
                    // step goal of 1E-9 and a range of 0.00001; otherwise it is disabled.
                    Si538xDCOForDivider N3A_dco = Design.Config.DCO.Dividers[3];
                    if (Design.Meta.Has_1Hz_Output)
                    {
                        N3A_dco.Enable = true;
                        N3A_dco.Step_Pct_Goal = 1E-9;
                        N3A_dco.Range_Pct = 0.00001;
                    }
                    else
                    {
                        N3A_dco.Enable = false;
                    }

                    break;
                case Si5388ModeID.BC:
                    // In BC mode the 1PPS output is forced to 1 Hz, and the divider at its PLL
                    // index is enabled with a step goal of 1E-10 and a range of 0.0001. If the
                    // Sysclock shares that PLL, the same divider is simply set again with the same
                    // values.
                    if (PTP_One_PPS!=null && PTP_One_PPS.PLL.HasValue)
                    {
                        PTP_One_PPS.Frequency = 1;

                        Si538xDCOForDivider dco = Design.Config.DCO.Dividers[PTP_One_PPS.PLL_Index.Value];
                        dco.Step_Pct_Goal = 1E-10;
                        dco.Range_Pct = 0.0001;
                        dco.Enable = true;
                    }

                    if (PTP_Sysclock != null && PTP_Sysclock.PLL.HasValue)
                    {
                        Si538xDCOForDivider dco = Design.Config.DCO.Dividers[PTP_Sysclock.PLL_Index.Value];
                        dco.Step_Pct_Goal = 1E-10;
                        dco.Range_Pct = 0.0001;
                        dco.Enable = true;
                    }

                    break;
            }
        }

        #region FW 1PPS

        #region Calcs

        /// <summary>
        /// Returns the PD_ADJ and PD_CW_2_ADJ register values, plus the phase adjustment actually
        /// reached after rounding. Write sends both registers, and Do_Recalc_Plan_Related keeps
        /// only the actual phase.
        /// </summary>
        protected override PhaseAdjustCalcResult Calc_Phase_Adjust()
        {
            // When divider 3 is enabled, the divide-by-256 bypass is also taken; otherwise the
            // bypass depends on whether M_Outer[3] equals one.
            bool
                n3b_bypass_n3a = Design.Config.DCO.Dividers[3].Enable,
                n3a_bypass_div256 = Design.Plan.M_Outer[3].Is_One() || n3b_bypass_n3a,
                use_div256 = Design.Plan.Is_Divide_By_256_After_M_Outer_Enabled(3);

            double Fpfd = (double)Design.Plan.Fpfd[3],
                Fdco3 = (double)Design.Plan.Fdco[3],
                Fvco = (double)Design.Plan.Fvco,
                Fdco3a = M3();

            byte buffer_scale = Design.Si5388.DCO_Scale_MB;

            // With divide-by-256 enabled, Fpfd is scaled up by 256 before the ratio Fdco3/Fpfd is
            // formed below.
            if (use_div256) Fpfd *= 256;

            // With the bypass, the offset is 5·(Fdco3/Fpfd − 200) − 1; for a ratio of 250 that
            // gives 5·50 − 1 = 249. Without the bypass, it is fixed at −2.
            double offset_from_no_adjust_needed = n3a_bypass_div256
                ? 5 * (Fdco3 / Fpfd - 200) - 1
                : -2;

            // With divide-by-256, twice the ratio is subtracted; a ratio of 10 lowers the offset
            // by 20.
            if (use_div256) offset_from_no_adjust_needed -= 2 * Fdco3 / Fpfd;

            int PD_ADJ;
            if (Design.Meta.Has_1Hz_Output)
            {
                // For a 1 Hz output, the R divider of its fanout output is halved and reduced by
                // one, and that count plus one is added. For example, R = 8 gives 3 runs, which
                // adds 4 to the offset.
                uint runs = (uint)(Design.Plan.R[Design.Meta.One_Hertz_Fanout_Output] / 2 - 1);
                offset_from_no_adjust_needed += runs + 1;
            }

            // The offset is scaled by M3()/25, rounded half up, and then increased by 1.
            PD_ADJ = (int)Calc.Round_Half_Up(offset_from_no_adjust_needed * Fdco3a / 25) + 1;

            // Adjust for requested phase adjustment
            int PD_ADJ_adjustment = (int)Calc.Round_Half_Up(Phase_Adjust * Fvco / 25);

            // The requested Phase_Adjust is counted in steps of 25/Fvco, rounded half up, and
            // subtracted. A value of 3.5 steps, for example, becomes 4.
            PD_ADJ -= PD_ADJ_adjustment;

            // The actual adjustment converts the rounded step count back, so it can differ
            // slightly from the requested Phase_Adjust.
            double PD_ADJ_adjustment_actual = ((double)PD_ADJ_adjustment * 25) / Fvco;
            Log.Debug($"Actual phase adjust: {PD_ADJ_adjustment_actual}");

            // Only the magnitude of the offset is used here, so a negative offset gives the same
            // PD_CW_2_ADJ as its positive counterpart.
            uint PD_CW_2_ADJ =
                (uint) Calc.Round_Half_Up(Math.Abs(offset_from_no_adjust_needed) * M3() * Math.Pow(2, buffer_scale) * Math.Pow(2, 24) /
                                  (ulong) (25 * Design.Si5388.MB_NUM));

            return new PhaseAdjustCalcResult
                {
                    PD_ADJ = (uint)PD_ADJ,
                    PD_CW_2_ADJ = PD_CW_2_ADJ,
                    Phase_Adjust_Actual = PD_ADJ_adjustment_actual
                };
        }

        /// <summary>
        /// Computes the loop bandwidth coefficients from Bandwidth, MB_NUM, Fvco and DCO_Scale_MB.
        /// It then stores the bandwidth those coefficients actually give, and refreshes the actual
        /// loss-of-lock thresholds and phase adjustment.
        /// </summary>
        protected override void Do_Recalc_Plan_Related()
        {
            double fdco3 = M3();

            double Mb = Design.Si5388.MB_NUM;
            double fvco = (double)Design.Plan.Fvco;

            byte DCO_Scale = Design.Si5388.DCO_Scale_MB;

            // NL_NF[3:0]
            // Limit to 15 (assume that is a hole in Si5383RL calculator.)
            double NL = Math.Log(2 * Math.PI * 25 * Bandwidth * Mb / (fvco * Math.Pow(2, -7) * Math.Pow(2, DCO_Scale)), 2);
            // This compares for exact equality with 0.1, so only that bandwidth is floored; every
            // other bandwidth is rounded half up.
            if (Bandwidth == .1)   // Watch for this bandwidth 
                NL = Math.Floor(NL); // avoid overflowing NL back to zero
            else
                NL = Calc.Round_Half_Up(NL);

            // NL_NF is capped at 15: an NL of 16.3 rounds to 16 and is stored as 15.
            byte NL_NF = (byte)Math.Min(NL, 15);

            // NL_NI[3:0]
            double Fpbw = fvco * Math.Pow(2, NL_NF) * Math.Pow(2, -7) * Math.Pow(2, DCO_Scale) /
                          (2 * Math.PI * 25 * Mb);

            // NL_NI = floor(log2(2π·Fpbw·2^NL_NF / 200) + 11), computed from the clamped NL_NF.
            byte NL_NI = (byte)Math.Floor(Math.Log(2 * Math.PI * Fpbw * Math.Pow(2, NL_NF) / 200, 2) + 11);
            // Fpbw is the inverse of the NL formula evaluated at the clamped NL_NF, so it is the
            // bandwidth the written coefficients really produce rather than the requested one.
            Bandwidth_Actual = Fpbw;

            Bandwidth_Coeff = new BandwidthCoefficients
                {
                    NL_NF = NL_NF,
                    NL_NI = NL_NI
                };

            // Both thresholds and the phase adjustment are recomputed here, so their actual values
            // follow every plan recalculation.
            LOL_Trigger_Threshold_Actual = Calc_LOL_Threshold(LOL_Trigger_Threshold).Actual;
            LOL_Clear_Threshold_Actual = Calc_LOL_Threshold(LOL_Clear_Threshold).Actual;
            Phase_Adjust_Actual = Calc_Phase_Adjust().Phase_Adjust_Actual;
        }

        #endregion

        #endregion

        /// <summary>
        /// The outputs changed (a PLL, a frequency): the DCO dividers of the PTP outputs follow.
        /// </summary>
        internal void Update_From_Outputs() => Default_Corresponding_Other_Outputs();
    }
}
