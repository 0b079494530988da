/*
 * Estimates supply currents, power and junction temperature for a Si5332 design, either at nominal
 * conditions or as a worst case with every supply voltage raised by 5% and the design's maximum
 * ambient temperature. The public Calculate overloads build the options and labels, and _Calculate
 * does the work. _Calculate first groups the design's outputs by bank, then fills per-output and
 * per-bank currents, then the analog, digital and crystal/input rails. It then sums power from
 * those rails and outputs and derives junction temperature from ambient, Theta_JA and on-chip
 * power. Each call builds a new Si5332EstimatedPower and shares no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    /// <summary>
    /// Provides utility methods to calculate estimated on-chip supply current and power based
    /// on the <see cref="Si5332Design"/>.
    /// </summary>
    public class Si5332EstimatedPowerCalculator
    {
        /// <summary>
        /// Constructs a new <see cref="Si5332EstimatedPowerCalculator"/>.
        /// </summary>
        public Si5332EstimatedPowerCalculator()
        {
        }

        /// <summary>
        /// Returns a new set of estimated power data for the specified design.
        /// </summary>
        /// <param name="design">The design.</param>
        /// <returns>The non-<c>null</c> estimated power data.</returns>
        public static Si5332EstimatedPowerSet Calculate(Si5332Design design)
        {
            // When the design asks for a worst-case estimate, the set holds two entries: the
            // nominal estimate first, then the worst case. Otherwise it holds only the nominal
            // one.
            if (design.Meta.Run_Worst_Case_Power_Estimate)
            {
                return new Si5332EstimatedPowerSet(new Si5332EstimatedPower[]
                {
                    Calculate(design, false),
                    Calculate(design, true)
                });
            }

            return new Si5332EstimatedPowerSet(new Si5332EstimatedPower[]
            {
                Calculate(design, false),
            });
        }

        /// <summary>
        /// Returns a new set of estimated power data for the specified design.
        /// </summary>
        /// <param name="design">The design.</param>
        /// <param name="max_power">Whether to run the estimator as if the device were in a "worst case" state in terms of power usage.</param>
        /// <returns>The non-<c>null</c> estimated power data.</returns>
        public static Si5332EstimatedPower Calculate(Si5332Design design, Boolean max_power)
        {
            // In worst-case mode the ambient temperature is the design's Max_Ta rather than the
            // user's assumed Ta.
            EstimatedPowerOpts opts = new EstimatedPowerOpts()
            {
                Theta_JA_Mode = design.Power_Est_Assumptions.ThetaJA_Mode,
                Custom_ThetaJA = design.Power_Est_Assumptions.Custom_ThetaJA,
                Airflow = design.Power_Est_Assumptions.Airflow,
                Ta = max_power ? design.Power_Helper.Max_Ta : design.Power_Est_Assumptions.Ta,
                Max_Power = max_power
            };
            // The labels are set after the calculation, so _Calculate returns an estimate without
            // them.
            Si5332EstimatedPower est = _Calculate(design, opts);
            if (max_power)
            {
                est.Label_Long = "Worst-Case";
                est.Label_Short = "Max";
                est.Label_Condition = "Condition";
            }
            else
            {
                est.Label_Long = "Estimated";
                est.Label_Short = "Est";
                est.Label_Condition = "Assumption";
            }

            return est;
        }

        /// <summary>
        /// Returns a new set of estimated power data for the specified design.
        /// </summary>
        /// <param name="design">The design.</param>
        /// <param name="Opts">The options.</param>
        /// <returns>The non-<c>null</c> estimated power data.</returns>
        private static Si5332EstimatedPower _Calculate(Si5332Design design, EstimatedPowerOpts Opts)
        {
            // The estimate is built from the design, and its VDD_Ouputs banks are iterated below,
            // so the banks come from that constructor.
            Si5332EstimatedPower est = new Si5332EstimatedPower(design);

            // Init bank variables
            foreach (Si5332EstimatedPower.VDDOEstimatedPower bank in est.VDD_Ouputs)
            {
                // Every output whose Bank equals this bank's Index is attached, including disabled
                // ones. A disabled output later gets zero current and zero off-chip power, but
                // still has a voltage.
                IEnumerable<Si5332ClockOutputConfig> bank_outputs = design.Config.Outputs.Items.Where(OutCon => OutCon.Bank == bank.Index);
                foreach (Si5332ClockOutputConfig output in bank_outputs)
                {
                    bank.Outputs.Add(new Si5332EstimatedPower.OutputEstimatedPower()
                    {
                        Output = output
                    });
                }
            }

            // Calculate IDDx for each part
            calc_VDDO_Crnt(est, Opts.Max_Power);
            est.VDD_A = calc_VDDA_Crnt(design, Opts.Max_Power);
            est.VDD_Dig = calc_VDD_Dig_Crnt(design, Opts.Max_Power);
            est.VDD_Xtal = calc_VDDXA_Crnt(design, Opts.Max_Power);

            // Calculate Total IDD_VDD
            est.VDD = est.VDD_A.Voltage;
            est.IDD_VDD = est.VDD_A.Current + est.VDD_Dig.Current + est.VDD_Xtal.Current;

            // Calculate Total Power
            double core_voltage = opt_power_voltage(design.Power_Est_Assumptions.VDD, Opts.Max_Power);
            // Total and on-chip power both start from the three core rail currents times the core
            // voltage. For example, 10 mA total core current at 3.3 V gives 0.033 W before any
            // outputs are added.
            est.Total_Power = est.On_Chip_Power =
                est.VDD_A.Current * core_voltage +
                est.VDD_Dig.Current * core_voltage +
                est.VDD_Xtal.Current * core_voltage;
            foreach (Si5332EstimatedPower.VDDOEstimatedPower vddo in est.VDD_Ouputs)
            {
                // Each output adds its full current times its voltage to the total. Only the part
                // not dissipated off chip (powr minus Off_Chip_Power) counts toward on-chip power,
                // which drives the junction temperature.
                vddo.Outputs.ForEach(est_out =>
                {
                    var powr = est_out.Current*est_out.Voltage;
                    est.Total_Power += powr;
                    est.On_Chip_Power += powr - est_out.Off_Chip_Power;
                });
            }

            // Calculate Theta_JA
            est.Airflow = design.Power_Est_Assumptions.Airflow;
            // Theta_JA is looked up from the part, the crystal package selection and the airflow
            // assumption.
            est.Theta_JA = Si5332Utils.Get_Theta_Junction(design.Part_ID, design.Config.Misc.Crystal_Package_Selection, design.Power_Est_Assumptions.Airflow);

            // Calculate thermal estimate
            double Ta = Opts.Max_Power ? design.Power_Helper.Max_Ta : design.Power_Est_Assumptions.Ta;
            est.Ta = Ta;
            // Junction temperature is ambient plus Theta_JA times on-chip power. For example, Ta
            // 25, Theta_JA 30 and 0.2 W on chip give 31.
            est.Tjunction = Ta + est.Theta_JA * est.On_Chip_Power;

            return est;
        }

        /// <summary>
        /// Calculates the current of the banked voltage rails VDDx individually (as supplied to banks of clock outputs).
        /// </summary>
        /// <param name="est">The current to update.</param>
        /// <param name="max_power">Whether to estimate for the worst case.</param>
        private static void calc_VDDO_Crnt(Si5332EstimatedPower est, bool max_power)
        {

            // VDD_O = sum of output currents from each bank of VDD clock outputs
            foreach (Si5332EstimatedPower.VDDOEstimatedPower vddo in est.VDD_Ouputs)
            {
                // Each output's own current is computed first. The result is then copied into
                // est.Outputs under the output's Index, replacing any entry already stored there.
                foreach (Si5332EstimatedPower.OutputEstimatedPower out_power in vddo.Outputs)
                {
                    calc_VOutput_Crnt(out_power, max_power);
                    est.Outputs[out_power.Output.Index] = new EstimatedPower.OutputClockEstimate
                        {
                            IDDO = out_power.Current,
                            Voltage = out_power.Voltage
                        };
                }
            }
        }

        /// <summary>
        /// Calculates the current, voltage and off-chip power of a clock output.
        /// </summary>
        /// <param name="est_out">The output.</param>
        /// <param name="max_power">Whether to estimate for the worst case.</param>
        private static void calc_VOutput_Crnt(Si5332EstimatedPower.OutputEstimatedPower est_out, Boolean max_power)
        {
            // The output's I/O voltage is used as is for the nominal case and raised 5% for the
            // worst case. The same voltage feeds both the current formula and the off-chip power.
            double voltage = opt_power_voltage(est_out.Output.Format.IO_Voltage, max_power);
            // udiv and modulation_coef stay 0 for disabled outputs and for unlisted formats. With
            // frequencyHz also starting at 0, a disabled output ends with Current 0.
            double udiv = 0;
            double modulation_coef = 0;
            bool doubleOnDiff = false;

            RationalFraction frequencyHz = RationalFraction.OA(0);
            Si5332ClockOutputFormat format = est_out.Output.Format;

            if (est_out.Output.Mode != ClockConfigMode.Disabled)
            {
                switch (format.Mode)
                {
                    case OutputModeID.HCSL:
                        // HCSL's fixed term depends on impedance: 18.5 at exactly 50, and 21.6 for
                        // any other value.
                        udiv = format.Impedance == 50 ? 18.5 : 21.6;
                        modulation_coef = 0.011;
                        break;
                    case OutputModeID.LVPECL:
                        udiv = 30.4;
                        modulation_coef = 0.012;
                        break;
                    case OutputModeID.LVDS:
                    case OutputModeID.LVDSFast:
                        udiv = 1.2;
                        modulation_coef = 0.035;
                        // For the LVDS and CMOS families the frequency term is multiplied by the
                        // output voltage instead of by 1. At 3.3 V, the effective coefficient
                        // becomes 0.035 × 3.3 = 0.1155 for LVDS.
                        doubleOnDiff = true;
                        break;
                    case OutputModeID.CMOS:
                    case OutputModeID.LVCMOS:
                        udiv = 1.2;
                        modulation_coef = 0.067;
                        doubleOnDiff = true;
                        break;
                    case OutputModeID.HSTL:
                        udiv = 9.8;
                        modulation_coef = 0.0085;
                        break;
                    case OutputModeID.SSTL:
                        udiv = 5.5;
                        modulation_coef = 0.0085;
                        break;
                    // Unlisted formats keep both terms at 0, so they get zero current, though
                    // their off-chip power is still computed below.
                    default:
                        break;

                }

                //Two scenarios: 1) buffered and input source is PLL or 2) everything else
                if (est_out.Output.Is_Buffered)
                {
                    //Case One: a clock buffer with a design that selects input INSEL to be PLL
                    if (est_out.Output.Design.Meta.Is_Clock_Buffer && est_out.Output.Design.Meta.Is_InSel_Enabled && est_out.Output.Input_Source == Si5332InputSource.PLL_Input)
                    {
                        RationalFraction[] reffs = est_out.Output.Design.Meta.Get_Reference_Clocks_Freq_INSEL(est_out.Output);
                        frequencyHz = MathUtils.Max<RationalFraction>(reffs[0], reffs[1]);
                    }
                    else
                    {
                        // Other buffered outputs take the frequency of the reference clock feeding
                        // them.
                        frequencyHz = est_out.Output.Design.Meta.Get_Reference_Clock_Freq(est_out.Output);
                    }
                }
                else
                {
                    // With FSel enabled, the output may switch between two frequencies, so the
                    // larger of its own frequency and the FSel clock's frequency is used.
                    frequencyHz = est_out.Output.Is_FSel_Enabled ? MathUtils.Max<RationalFraction>(est_out.Output.Frequency, est_out.Output.FSel_Clock.Frequency) : est_out.Output.Frequency;
                }
                est_out.Off_Chip_Power = Si5332Utils.Get_Off_Chip_Power(est_out.Output, voltage);
            }
            else
            {
                // Disabled outputs dissipate nothing off chip, so all of their power, which is
                // zero, counts as on chip.
                est_out.Off_Chip_Power = 0;
            }
            var differential_modifier = doubleOnDiff ? voltage : 1d;
            // Current is the fixed term plus the coefficient times the modifier times the
            // frequency value that the RationalFraction helpers produce from frequencyHz and
            // 1000*1000, all divided by 1000. For HCSL at 50 with that value f, Current is (18.5 +
            // 0.011 × f) / 1000.
            est_out.Current = (udiv + modulation_coef * differential_modifier * (double)RationalFraction.GA(RationalFraction.HZ(frequencyHz, RationalFraction.OA(1000 * 1000)))) / 1000;
            est_out.Voltage = voltage;
        }

        /// <summary>
        /// Returns the current of the digital VDD supply.
        /// </summary>
        /// <param name="design">The design.</param>
        /// <param name="max_power">Whether to estimate for the worst case.</param>
        /// <returns>The non-<c>null</c> estimated power data.</returns>
        private static Si5332EstimatedPower.VDDEstimatedPower calc_VDD_Dig_Crnt(Si5332Design design, bool max_power)
        {
            Si5332EstimatedPower.VDDEstimatedPower for_VDD_Dig = new Si5332EstimatedPower.VDDEstimatedPower
            {
                Name = "VDD_Dig"
            };

            // The digital rail starts from a fixed 4.5. If RationalFraction.LA(Fpfd, null) does
            // not hold, only this base remains, giving 0.0045 after the division by 1000.
            double current = 4.5;
            if (RationalFraction.LA(design.Plan.Fpfd, null))
            {
                // A term proportional to the phase-detector frequency value is added at 0.008 per
                // unit.
                current += 0.008 * (double)RationalFraction.GA(RationalFraction.HZ(design.Plan.Fpfd, RationalFraction.OA(1000 * 1000)));
                RationalFraction fvco = design.Plan.Fvco;
                foreach (NDivider N in design.Plan.N)
                {
                    if (N.Is_Used)
                    {
                        // A primary or backup value for which KA(…, null) holds is replaced by
                        // 255. The smaller of the two is then taken, so the divider setting that
                        // gives the faster divided clock drives the estimate.
                        RationalFraction primary = RationalFraction.KA(N.Value, null) ? RationalFraction.OA(255) : N.Value;
                        RationalFraction backup = RationalFraction.KA(N.Backup_Value, null) ? RationalFraction.OA(255) : N.Backup_Value;
                        RationalFraction smallest = MathUtils.Min<RationalFraction>(primary, backup);
                        // Each used N divider adds 0.0125 times the value derived from Fvco and
                        // that smaller divider. Unused dividers add nothing.
                        current += 0.0125 * (double)RationalFraction.GA(RationalFraction.HZ(RationalFraction.HZ(fvco, smallest), RationalFraction.OA(1000 * 1000)));
                    }
                }
            }

            for_VDD_Dig.Current = current / 1000;
            for_VDD_Dig.Voltage = opt_power_voltage(design.Power_Est_Assumptions.VDD, max_power);
            return for_VDD_Dig;

        }

        /// <summary>
        /// Returns the current of the analog VDD supply.
        /// </summary>
        /// <param name="design">The design.</param>
        /// <param name="max_power">Whether to estimate for the worst case.</param>
        /// <returns>The non-<c>null</c> estimated power data.</returns>
        private static Si5332EstimatedPower.VDDEstimatedPower calc_VDDA_Crnt(Si5332Design design, bool max_power)
        {
            // The analog rail starts from a fixed 0.7 before any PLL or output terms.
            Si5332EstimatedPower.VDDEstimatedPower for_VDD = new Si5332EstimatedPower.VDDEstimatedPower
            {
                Name = "VDD_Dig"
            };

            double current = 0.7;

            // Maps output names to the divided rate computed for the divider that serves them. The
            // output-bank loop below reads it. Because O dividers are handled after N dividers, an
            // output listed under both keeps the O divider's rate.
            var clocksToMults = new Dictionary<String, RationalFraction>();
            if (RationalFraction.LA(design.Plan.Fpfd, null))
            {
                RationalFraction fvco = design.Plan.Fvco;
                foreach (NDivider N in design.Plan.N)
                {
                    if (N.Is_Used)
                    {
                        RationalFraction primary = RationalFraction.KA(N.Value, null) ? RationalFraction.OA(1) : N.Value;
                        // If the backup value matches the KA check against null, the rate comes
                        // from Fvco and the primary value. Otherwise it comes from Fvco and the
                        // smaller of the primary value (or 1) and the backup value.
                        RationalFraction backup = RationalFraction.KA(N.Backup_Value, null) ? RationalFraction.HZ(fvco, N.Value) : RationalFraction.HZ(fvco, MathUtils.Min<RationalFraction>(primary, N.Backup_Value));
                    
                        foreach (Si5332ClockOutputConfig clock in N.Outputs)
                        {
                            clocksToMults[clock.Name] = backup;
                        }
                        // Each used N divider adds a fixed 4.2 plus 0.033 per unit of its scaled
                        // rate.
                        current += 0.033 * (double)RationalFraction.GA(RationalFraction.HZ(backup, RationalFraction.OA(1000*1000))) + 4.2;
                    }
                }

                foreach (ODivider O in design.Plan.O)
                {
                    if (O.Is_Used)
                    {
                        RationalFraction primary = RationalFraction.KA(O.Value, null) ? RationalFraction.OA(1) : O.Value;
                        RationalFraction backup = RationalFraction.KA(O.Backup_Value, null) ? RationalFraction.HZ(fvco, O.Value) : RationalFraction.HZ(fvco, MathUtils.Min<RationalFraction>(primary, O.Backup_Value));

                        foreach (Si5332ClockOutputConfig clock in O.Outputs)
                        {
                            clocksToMults[clock.Name] = backup;
                        }
                        // Each used O divider adds a fixed 1.25 plus 0.0006 per unit of its scaled
                        // rate, which is far less per unit than an N divider.
                        current += 0.0006 * (double)RationalFraction.GA(RationalFraction.HZ(backup, RationalFraction.OA(1000 * 1000))) + 1.25;
                    }
                }

                // The PLL's own cost, 16.6 plus 0.028 per unit of scaled Fpfd, is added only
                // inside this branch. Without it the map stays empty.
                current += 0.028 * (double)RationalFraction.GA(RationalFraction.HZ(design.Plan.Fpfd, RationalFraction.OA(1000 * 1000))) + 16.6;
            }
            // Bank indices 0 through 5 are checked. In each bank only the first enabled output
            // found contributes, so one bank adds at most one frequency term.
            for (int i = 0; i < 6; i++)
            {
                Si5332ClockOutputConfig out_clk = design.Config.Outputs.Items.FirstOrDefault(cts => cts.Mode != ClockConfigMode.Disabled && cts.Bank == i);
                if (out_clk != null)
                {
                    double freqvalue;
                    if (out_clk.Is_Buffered)
                    {
                        // Buffered outputs use their reference clock frequency, since no divider
                        // serves them.
                        freqvalue = (double)RationalFraction.GA(design.Meta.Get_Reference_Clock_Freq(out_clk));
                    }
                    else
                    {
                        // An unbuffered output with no entry in the map, for example when the PLL
                        // branch was skipped, contributes 0.
                        freqvalue = clocksToMults.ContainsKey(out_clk.Name) ? (double)RationalFraction.GA(clocksToMults[out_clk.Name]) : 0d; 
                    }
                    // The frequency is divided by 1000000 here directly and weighted at 0.001. For
                    // example, 100000000 adds 0.1 before the final division by 1000.
                    current += 0.001 * freqvalue / 1000000;
                }
            }

            for_VDD.Current = current / 1000;
            for_VDD.Voltage = opt_power_voltage(design.Power_Est_Assumptions.VDD, max_power);
            return for_VDD;
        }

        /// <summary>
        /// Returns the current of the analog VDDXA voltage rails supply
        /// </summary>
        /// <param name="design">The design.</param>
        /// <param name="max_power">Whether to estimate for the worst case.</param>
        /// <returns>The non-<c>null</c> estimated power data.</returns>
        private static Si5332EstimatedPower.VDDEstimatedPower calc_VDDXA_Crnt(Si5332Design design, bool max_power)
        {
            Si5332EstimatedPower.VDDEstimatedPower for_VDDXA = new Si5332EstimatedPower.VDDEstimatedPower
            {
                Name = "VDD_Dig"
            };

            // This rail only sums fixed per-input costs. Disabled inputs, and inputs with any name
            // other than those below, add nothing.
            double current = 0.0;

            foreach (Si5332ClockInputConfig clockInput in design.Config.Inputs)
            {
                if (clockInput.Is_Enabled)
                {
                    switch (clockInput.Name)
                    {
                        case "XA/XB":
                            // An enabled crystal input adds a flat 2.3.
                            current += 2.3;
                            break;
                        case "IN0":
                        case "IN1":
                            {
                                var differential = clockInput.Clock_Input_Type == Si5332ClockInputType.Enabled_Differential;
                                var port_name = clockInput.Name == "IN0" ? "VDD_IN0" : "VDD_IN1";
                                // A setting override named VDD_IN0 or VDD_IN1 takes precedence
                                // over the input's configured type. If there are duplicates, only
                                // the first match is used.
                                var mult_setting = design.Setting_Overrides.FirstOrDefault(over => over.Name == port_name);

                                if (mult_setting != null)
                                {
                                    switch (mult_setting.Value)
                                    {
                                        // Override value 1 forces the differential cost, 2 or 3
                                        // force the single-ended cost, and any other value leaves
                                        // the configured type in place.
                                        case 1:
                                            differential = true;
                                            break;
                                        case 2:
                                        case 3:
                                            differential = false;
                                            break;
                                        default: break;
                                    }
                                }
                                // For example, IN0 configured as differential but overridden with
                                // value 2 adds 4.7 rather than 5.3.
                                current += differential ? 5.3 : 4.7;
                            }
                            break;
                    }
                }
            }

            // Like the other rails, the sum is divided by 1000 and paired with the core VDD
            // voltage.
            for_VDDXA.Current = current / 1000;
            for_VDDXA.Voltage = opt_power_voltage(design.Power_Est_Assumptions.VDD, max_power);
            return for_VDDXA;
        }

        /// <summary>
        /// Returns the voltage to use in power estimates.
        /// </summary>
        /// <param name="VDD">The selected VDD rail voltage in the power assumptions.</param>
        /// <param name="max_power">Whether to estimate for the worst case.</param>
        /// <returns>The voltage.</returns>
        private static double opt_power_voltage(double VDD, Boolean max_power)
        {
            // The worst case scales the voltage by 1.05, so 3.3 becomes 3.465. The nominal case
            // returns VDD unchanged.
            return max_power ? VDD * 1.05 : VDD;
        }

    }
}
