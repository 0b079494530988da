/*
 * Computes the Si5383 1PPS MCU settings and writes them through an Si538xEasyDUT. Write always
 * sets the two PPS enable flags to the PPS mode. Only in PPS mode does it add the LOL and LOS
 * debounce and threshold values. Holdover, phase adjust, bandwidth and rapid-lock values are added
 * only when a frequency plan exists without error. Those values are derived from M0 (Get_M0), Fvco
 * and DCO_Scale_N3. Do_Recalc_Plan_Related turns the requested bandwidth into the NL_NF and NL_NI
 * exponents and stores them in Bandwidth_Coeff, which Write then reads, along with the achieved
 * bandwidth, thresholds and phase adjust.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using System;
using System.Diagnostics;
using Logger = Com.ValmeRix.Timing.Misc.Logger;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    [Serializable]
    public class Si5383MCUConfig: Si538xFirmware1ppsMCUConfig
    {
        public Si5383MCUConfig()
        {
        }

        public Si5383MCUConfig(Si538xDesign design): base(design)
        {
        }

        public override void Write(Si538xEasyDUT edut)
        {
            bool pps_mode = Design.FW1pps.PPS_Mode;
            // Both flags are written even when PPS mode is off, so turning it off clears them
            // explicitly.
            edut.Set(Setting_Prefix+"OUT_EN_CAL_PPS", pps_mode);
            edut.Set(Setting_Prefix+"DEVREV_EN_REPORT", pps_mode);
            
            if (pps_mode)
            {
                edut.Set(Setting_Prefix+"LOL_DEBOUNCE_CNT_TRIGGER", Calc_LOL_Count(LOL_Trigger_Count));
                edut.Set(Setting_Prefix+"LOL_DEBOUNCE_CNT_CLEAR", Calc_LOL_Count(LOL_Clear_Count));
                edut.Set(Setting_Prefix+"LOS_TRIG_THR", Calc_LOL_Threshold(LOL_Trigger_Threshold).THR);
                edut.Set(Setting_Prefix+"LOS_CLR_THR", Calc_LOL_Threshold(LOL_Clear_Threshold).THR);
                edut.Set(Setting_Prefix+"DCO_SCALE_RATIO_2", 0xF);
                
                // Every value below divides by Fvco or reads plan dividers, so they are skipped
                // entirely when the plan is missing or has an error.
                bool planning_issue = Design.Plan is null || Design.Plan.Has_Error;

                if (!planning_issue)
                {
                    DateTime prev = DateTime.Now;

                    double M0 = Get_M0();
                    double Fvco = Design.Plan.Fvco.ToDouble();

                    PhaseAdjustCalcResult pa_inputs = Calc_Phase_Adjust();

                    edut.Set(Setting_Prefix+"PD_ADJ", pa_inputs.PD_ADJ);
                    edut.Set(Setting_Prefix+"PD_CW_2_ADJ", pa_inputs.PD_CW_2_ADJ);

                    byte DCO_Scale_N3 = Design.FW1pps.DCO_Scale_N3;

                    edut.Set(Setting_Prefix+"DCO_SCALE_RATIO",         DCO_Scale_N3);

                    // The value is floor(0.04 * M0 * 2^32 / 2^N3). With M0 = 100 and DCO_Scale_N3
                    // = 20, that is 4 * 2^12 = 16384.
                    uint SFO_HO_RATIO_VALUE  = (uint)(Math.Floor(400 * 1e-4 * M0 * Math.Pow(2, 32) / Math.Pow(2, DCO_Scale_N3)));
                    edut.Set(Setting_Prefix+"SFO_HO_RATIO_VALUE",  SFO_HO_RATIO_VALUE);

                    // The value is 25 * M0 * 2^53 / (Fvco * 2^N3), rounded. HO_INC_VALUE_D below
                    // uses 2^43 instead, so before rounding N is exactly 1024 times D.
                    uint HO_INC_VALUE_N =  (uint)((25 * M0 * Math.Pow(2, 32) * Math.Pow(2, 21) / (Fvco * Math.Pow(2, DCO_Scale_N3))).RoundOff());
                    edut.Set(Setting_Prefix+"HO_INC_VALUE_N",      HO_INC_VALUE_N);

                    uint HO_INC_VALUE_D =  (uint)((25 * M0 * Math.Pow(2, 32) * Math.Pow(2, 11) / (Fvco * Math.Pow(2, DCO_Scale_N3))).RoundOff());
                    edut.Set(Setting_Prefix+"HO_INC_VALUE_D",      HO_INC_VALUE_D);

                    edut.Set(Setting_Prefix+"HO_DEC_VALUE",        0);
                    edut.Set(Setting_Prefix+"HO_DEC_VALUE_EXT",    0);
                    // 2^31 - 1 = 2147483647. The cast happens after the double subtraction, so the
                    // value is exact.
                    edut.Set(Setting_Prefix+"HO_DEC_VALUE_UPPER",  (uint)(Math.Pow(2, 31) - 1));
                    edut.Set(Setting_Prefix+"HO_STEP_DIV",         4);
                    edut.Set(Setting_Prefix+"HO_SFO_VALUE",        0);
                    edut.Set(Setting_Prefix+"HO_SFO_VALUE_EXT",    0);
                    
                    edut.Set(Setting_Prefix+"HO_SFO_CURR_LIMIT",    0);
                    edut.Set(Setting_Prefix+"HO_SFO_CURR_LIMIT_N",  0);
                    edut.Set(Setting_Prefix+"HO_SFO_CURR_RESTORE",  0);
                    edut.Set(Setting_Prefix+"HO_SFO_CURR_RESTORE_N",0);
                    edut.Set(Setting_Prefix+"HO_SFO_CURR_RESTORE_EXT",0);


                    edut.Set(Setting_Prefix+"HO_SFO_CURR_THRESHOLD",(uint)(Math.Pow(2, 30) -1));
                    edut.Set(Setting_Prefix+"BW_NL_NF",             Bandwidth_Coeff.NL_NF);
                    edut.Set(Setting_Prefix+"BW_NL_NI",             Bandwidth_Coeff.NL_NI);    
                    
                    // The rapid-lock calculation uses the same Fvco and DCO scale as above, the
                    // integer value of plan divider N[3], and the bandwidth exponents from
                    // Bandwidth_Coeff.
                    Si5383RapidLockCalculator.InputParams par = new Si5383RapidLockCalculator.InputParams() 
                    {
                        Fvco = Fvco, 
                        DCO_Scale = DCO_Scale_N3, 
                        M3 = Design.Plan.N[3].Value,
                        NL_NF = Bandwidth_Coeff.NL_NF, 
                        NL_NI = Bandwidth_Coeff.NL_NI
                    };
                    
                    Stopwatch timer = Stopwatch.StartNew();
                    Si5383RapidLockCalculator.OutputParams op;
                    
                    // A calculator failure is logged and then rethrown wrapped, so that Write
                    // stops before any RL_ setting is written.
                    try
                    {
                        op = Si5383RapidLockCalculator.Calc(par);
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.ErrorFormat(e, "Si5383MCUConfig.Write: {0}");
                        throw new Exception("Si5383MCUConfig.Write: Failed to set phase mask settings.", e);
                    }
                    
                    Logger.Instance.InfoFormat("Si5383MCUConfig.Write: Elapsed time {0}.", timer.Elapsed);

                    // Setting names count from 1 to 4, while the calculator's arrays are indexed
                    // from 0 to 3.
                    for (int cnt = 1; cnt <= 4; cnt++)
                    {
                        int i = cnt - 1;
                        edut.Set(Setting_Prefix+"RL_NF" + cnt.ToString() + "_QUAD", op.RL_NF[i]);
                        edut.Set(Setting_Prefix+"RL_NI" + cnt.ToString() + "_QUAD", op.RL_NI[i]);
                        edut.Set(Setting_Prefix+"RL_CNT" + cnt.ToString() + "_QUAD", op.RL_CNT[i]);
                    }

                    edut.Set(Setting_Prefix+"HO_EXIT_MODE",     (byte)Holdover_Exit_Mode);
                    // The window is written as its base-2 exponent. A window of 8 gives 3, and the
                    // byte cast truncates other values, so 10 (log2 ≈ 3.32) also gives 3.
                    edut.Set(Setting_Prefix+"HO_EXIT_WINSEL",   (byte)Math.Log(Holdover_Window, 2));
                    edut.Set(Setting_Prefix+"HO_EXIT_DEL",      (byte)Holdover_Delay);
                }
            }
        }

        /// <summary>
        /// Builds the phase-adjust ratio from plan channel 3. In fractional mode (M_Outer[3]
        /// fractional, or DCO divider 3 enabled) the ratio is 5 * (Fdco3/ref - 200) - 1, and
        /// otherwise it is -2. Here ref is Fpfd3, multiplied by 256 when divide-by-256 is enabled.
        /// The ratio is then corrected for divide-by-256 and for a 1 Hz output. It is converted to
        /// M0 steps for PD_ADJ, to the DCO-scaled PD_CW_2_ADJ, and to the delay actually reached.
        /// Example: Fdco3/ref = 201 in fractional mode gives 5 * 1 - 1 = 4.
        /// </summary>
        protected override PhaseAdjustCalcResult Calc_Phase_Adjust()
        {
            bool is_div_256_enabled = Design.Plan.Is_Divide_By_256_After_M_Outer_Enabled(3);
            bool is_div_by_cw = Design.Config.DCO.Dividers[3].Enable;
            bool m3_in_frac_mode = Design.Plan.M_Outer[3].IsFractional || is_div_by_cw;

            double Fpfd3 = Design.Plan.Fpfd[3].ToDouble();
            double Fdco3 = Design.Plan.Fdco[3].ToDouble();
            double Fvco = Design.Plan.Fvco.ToDouble();
            double M0 = Get_M0();

            byte DCO_Scale_N3 = Design.FW1pps.DCO_Scale_N3;

            double adjust_ref1 = Fpfd3;
            if (is_div_256_enabled) { adjust_ref1 *= 256; }

            double adjust_ratio = m3_in_frac_mode ? 5 * (Fdco3 /adjust_ref1 - 200) - 1 : -2;
            
            if (is_div_256_enabled)
            {
                // With divide-by-256 on, the ratio loses 2 * Fdco3/ref. Fdco3/ref = 201 turns 4
                // into 4 - 402 = -398.
                adjust_ratio -= 2 * Fdco3 /adjust_ref1;
            }

            if (Design.Meta.Has_1Hz_Output)
            {
                // The 1 Hz output adds (R / 2 - 1) + 1, taken from its fanout output's R divider.
                // An R of 10 adds 5.
                uint r1_value = (uint)(Design.Plan.R[Design.Meta.One_Hertz_Fanout_Output] / 2 - 1);
                adjust_ratio += r1_value + 1;
            }

            // The ratio is turned into M0/25 steps and rounded, plus 1. The coarse count PD_CW_ADJ
            // from the requested Phase_Adjust is subtracted next.
            int PD_ADJ = (int)(adjust_ratio*M0/25).RoundOff() + 1;

            int PD_CW_ADJ = (int)(Phase_Adjust*Fvco/25).RoundOff();

            PD_ADJ -= PD_CW_ADJ;
            
            // This is the delay the rounded PD_CW_ADJ count actually gives. It becomes
            // Phase_Adjust_Actual, so it can differ from the requested Phase_Adjust.
            double finest = PD_CW_ADJ * 25 / Fvco;

            Logger.Instance.InfoFormat("Phase adjust settings nominal TDC0 delay = {0}ns", finest);

            // The expression reduces to |ratio| * 2^N3 / 6400, rounded. A ratio of 4 with
            // DCO_Scale_N3 = 20 gives 4194304 / 6400 = 655.36, so 655.
            uint PD_CW_2_ADJ = (uint)(Math.Abs(adjust_ratio)*Math.Pow(2, DCO_Scale_N3) * Math.Pow(2, 24) / (25*Math.Pow(2, 32))).RoundOff();

            return new PhaseAdjustCalcResult() { PD_ADJ = (uint)PD_ADJ, PD_CW_2_ADJ = PD_CW_2_ADJ, Phase_Adjust_Actual = finest };
        }

        /// <summary>
        /// NL_NF is log2(Bandwidth * 0.05π * 1e3 * M0 * 2^39 / (Fvco * 2^N3)). It is floored only
        /// when Bandwidth is exactly 0.1, rounded otherwise, and capped at 15. Bandwidth_Actual
        /// inverts the same formula using the integer NL_NF. NL_NI is floor(log2(2π *
        /// Bandwidth_Actual * 2^NL_NF / 200) + 11). The achieved thresholds and phase adjust are
        /// refreshed at the end, so every _Actual value matches the current plan.
        /// </summary>
        protected override void Do_Recalc_Plan_Related()
        {
            double M0 = Get_M0();
            double Fvco = Design.Plan.Fvco.ToDouble();
            byte DCO_Scale_N3 = Design.FW1pps.DCO_Scale_N3;

            Double temp = Math.Log(Bandwidth * 0.05*Math.PI*1e3 * M0 / (Fvco*Math.Pow(2, -32) * Math.Pow(2, -7) * Math.Pow(2, DCO_Scale_N3)), 2);

            if (Bandwidth == 0.1)
            {
                temp = Math.Floor(temp);
            }
            else
            {
                temp = temp.RoundOff();
            }
            
            // The cap keeps NL_NF at 15 or below whatever the plan gives.
            byte NL_NF = (byte)Math.Min(temp, 15);
            double Bandwidth_Actual = Fvco*Math.Pow(2, NL_NF) * Math.Pow(2, -32) * Math.Pow(2, -7) * Math.Pow(2, DCO_Scale_N3) / (0.05*Math.PI*1e3 * M0);
            byte NL_NI = (byte)Math.Floor(Math.Log(2*Math.PI*Bandwidth_Actual * Math.Pow(2, NL_NF)/200, 2) + 11);

            this.Bandwidth_Actual = Bandwidth_Actual;
            this.Bandwidth_Coeff = new BandwidthCoefficients() { NL_NF = NL_NF, NL_NI = NL_NI };

            LOL_Trigger_Threshold_Actual = Calc_LOL_Threshold(LOL_Trigger_Threshold).Actual;
            LOL_Clear_Threshold_Actual = Calc_LOL_Threshold(LOL_Clear_Threshold).Actual;
            this.Phase_Adjust_Actual = Calc_Phase_Adjust().Phase_Adjust_Actual;

        }

        /// <summary>
        /// M0, the plan's outer M divider of input 0, in whose steps the phase adjust and holdover
        /// settings are expressed.
        /// </summary>
        double Get_M0()
        {
            return Design.Plan.M_Outer[0].ToDouble();
        }
    }
}
