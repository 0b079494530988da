/*
 * Estimates supply currents, power and junction temperature for an Si538x design from its outputs,
 * inputs, PLLs and N dividers. The one-argument Calculate returns a nominal estimate. When the
 * design asks for worst case, it also returns a second estimate at the maximum ambient
 * temperature. Each estimate goes through the boolean overload, which builds the options and sets
 * the labels, and then into the options overload that does the arithmetic. That overload sums
 * per-block currents from Constants into the VDD and VDDA rails, scales them by
 * ambient-temperature polynomials and by process or worst-case factors, and adds per-output driver
 * currents. From these it derives total power, on-chip power and junction temperature.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using System.Linq;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Misc;
using System;




namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public class Si538xEstimatedPowerCalculator
    {
        public Si538xEstimatedPowerCalculator()
        {

        }

        /// <summary>
        /// The nominal estimate always comes first in the set; the max-power estimate, when
        /// requested, is second.
        /// </summary>
        public static Si538xEstimatedPowerSet Calculate(Si538xDesign design)
        {
            if (design.Meta.Run_Worst_Case_Power_Estimate)
            {
                return new Si538xEstimatedPowerSet(new[] { Calculate(design, false), Calculate(design, true) });
            }
            else
            {
                return new Si538xEstimatedPowerSet(new[] { Calculate(design, false) });
            }

        }
        public static Si538xEstimatedPower Calculate(Si538xDesign design, bool max_power)
        {
            // Worst case replaces the assumed ambient with the design's maximum ambient; theta-JA
            // mode and airflow stay the same in both runs.
            var opts = new EstimatedPowerOpts()
            {
                Theta_JA_Mode = design.Power_Est_Assumptions.ThetaJA_Mode,
                Custom_ThetaJA = design.Power_Est_Assumptions.Custom_ThetaJA,
                Airflow = design.Power_Est_Assumptions.Airflow,
                Ta = max_power ? design.Power_Helper.Max_Ta : design.Power_Est_Assumptions.Ta,
                Max_Power = max_power
            };

            var rv = Calculate(design, opts);

            if (max_power)
            {
                rv.Label_Long = @"Estimated Power With TA = TAMAX; RAW values provided are IDD x 2. Sum IDD x 2 with IDDA x 2/IDDCORE x 2/IDDJTAG x 2 

Use this analysis for package construction and component sizing";
                rv.Label_Short = @"Estimated Power With TA = TAMAX; RAW values provided are IDD x 2 for 
package thermal analysis";
                rv.Label_Condition = "Estimated Power With TA = TAMAX";
            }
            else
            {
                rv.Label_Long = @"Estimated Power With TA = 25C
Power dissipated through Si5388 is predominately static when in free run mode with outputs running at specified frequency. 
Estimation assumes overall continuous free run. Worst case current consumption specified in the data sheet is invalid for reference invalid settings.

Use raw I/O rail current provided for PCB IR drop and power supply analysis";
                rv.Label_Short = "Estimated Power With TA = 25C";
                rv.Label_Condition = "Estimated Power With TA = 25 C";
            }

            return rv;
        }
        /// <summary>
        /// Currents are summed in units that are divided by 1000 only at the end, just before they
        /// are multiplied by a voltage.
        /// </summary>
        public static Si538xEstimatedPower Calculate(Si538xDesign design
                                                     , EstimatedPowerOpts opts)
        {
            var c = new Constants();

            var rv = new Si538xEstimatedPower(design, c, opts);

            // Slots are filled by output.Index in the loop below, so indexes must lie in
            // 0..Count-1 and cover every slot before the final loop walks the array.
            rv.Outputs = new EstimatedPower.OutputClockEstimate[design.Config.Outputs.Count];

            // A missing die-variant record counts as not ffTT, which leaves dbbbadj, voltage_adj
            // and prepost_adj at 1.
            var is_fftt = design.Die_Variant_Info?.Process == Si538xDieProcessTarget.ffTT;
            // The reference input, when present, counts as one more input buffer and input
            // divider.
            var num_i = design.Meta.Assigned_Inputs().Count();
            if (design.Config.Ref != null)
            {
                ++num_i;
            }
            // For the Si5341 architecture both PLL counts are zero, which removes the per-PLL
            // terms from the core and analog sums.
            var num_plls = design.Arch_ID == Si538xArchID.Si5341 ? 0 : design.Meta.Num_PLLs_Used(false);
            var num_plls_in_die = design.Arch_ID == Si538xArchID.Si5341 ? 0 : design.Part.Num_PLLs;
            var num_used_ndivs = design.Plan.N.Num_Used;
            // Only used N dividers that are not low-jitter count toward the analog PIa term.
            var num_non_output_ndivs = design.Plan.N.Count(ndiv => ndiv != null && ndiv.Is_Used && !ndiv.Is_Low_Jitter);

            // This is a polynomial in ambient temperature; at Ta = 25 the bracket is about 1.0100,
            // giving slack18 ≈ 0.9903.
            var slack18 = (1.0 + 2.30093E-07 * Math.Pow(opts.Ta, 3) + 5.12613E-07 * Math.Pow(opts.Ta, 2) + 1.22347E-03 * opts.Ta - 2.45024E-02) * 0.9805;
            // At Ta = 25, adj_33 ≈ 0.9740, while adj_35 is exactly 1 because 6.58614E-04 × 25
            // equals the 1.646535E-02 offset.
            var adj_33 = 1 + opts.Ta * 3.68355E-04 - 3.52058E-02;
            var adj_35 = 1 + opts.Ta * 6.58614E-04 - 1.646535E-02;
            // The next three factors apply only to nominal estimates on the ffTT process;
            // otherwise each is 1.
            var dbbbadj = !opts.Max_Power
                              && is_fftt
                              ? (1.0 + 1.23837E-07 * Math.Pow(opts.Ta, 3) - 7.33539E-06 * Math.Pow(opts.Ta, 2) + 1.93355E-03 * opts.Ta + 7.22216E-02) * 1.0258
                              : 1;
            var voltage_adj = !opts.Max_Power
                              && is_fftt
                              ? 1.024377
                              : 1;
            var prepost_adj = !opts.Max_Power
                              && is_fftt
                              ? 1.096
                              : 1;
            // The next four factors apply only to the max-power estimate; iovdd_adj raises every
            // supply voltage by 5%.
            var iddadj_create = opts.Max_Power
                                    ? 1.0 + Math.Pow(opts.Ta, 2) * 2.14828E-05 + opts.Ta * 2.48916E-03 + 1.35514E-01
                                    : 1;
            var iddopre_adj = opts.Max_Power
                                  ? 1.0 + opts.Ta * 7.63137E-05 + 4.13172E-02
                                  : 1;
            var iddadj_total = opts.Max_Power
                                   ? 1.0 + opts.Ta * -1.91041E-05 + 1.21494E-01
                                   : 1;
            var iovdd_adj = opts.Max_Power
                                ? 1.05
                                : 1;
            // Dies before revision B0 have their core digital current divided by 1.05.
            var core_v_adj = design.Die_Revision < Si538xDieRevision.B0
                                 ? 1.05
                                 : 1;

            var iddo_tot_r = 0.0;
            var iddo_pre_im = 0.0;
            foreach (var output in design.Config.Outputs)
            {
                var rv_calc = new Si538xEstimatedPower.Si538xOutputClockEstimate();
                rv.Outputs[output.Index] = rv_calc;
                rv_calc.Output = output;

                // Outputs left out of the frequency plan keep an estimate object that this loop
                // never fills.
                if (output.Include_In_Freq_Plan)
                {
                    // Both frequencies are divided by 1E6, so the coefficients below work on
                    // values such as 156.25 rather than 156250000.
                    var freq = RationalFraction.GA(output.Frequency);
                    var ffreq = ((double)freq) / 1.0E6;
                    var f2 = RationalFraction.GA(output.OID_Frequency);
                    var ffreQerrrr = (double)f2 / 1.0E6;
                    var v = output.Format.IO_Voltage;
                    var Config = output.Format_DUT_Config();
                    var fmt_uint = (byte)Config.FMT;
                    // This is the output's share of the core rail, summed into iddo_tot_r; for
                    // example, an OID frequency of 1500 and an output of 156.25 give 1.454 + 1.685
                    // + 0.304 ≈ 3.44.
                    rv_calc.IDD18_R = 1.454 + 1.685 * ffreQerrrr / 1500.0 + 1.4 * ffreq / 720.0;
                    iddo_tot_r += rv_calc.IDD18_R;
                    // Formats 4, 5 and 6 scale only with frequency, while other formats also scale
                    // with the amplitude code AMPL; voltage_adj is applied twice here but only
                    // once for the buffer.
                    rv_calc.IDDOpre = (fmt_uint == 4 || fmt_uint == 5 || fmt_uint == 6
                                      ? 0.3 * ffreq / 122.88
                                      : (1.47131 * Config.AMPL + 2.42009) * ffreq / 1500)
                                    * adj_33
                                    * voltage_adj
                                    * voltage_adj
                                    * iddopre_adj;

                    rv_calc.IDDOBuf = (fmt_uint == 4 || fmt_uint == 5 || fmt_uint == 6
                                       ? 2.0 * (6.75 + v * ffreq / 122.88)
                                       : 8.85 + Config.AMPL * 2.19)
                                    * adj_33
                                    * voltage_adj;

                    rv_calc.IDDO = rv_calc.IDDOpre + rv_calc.IDDOBuf;

                    // Formats 4–6 have no load drop; other formats drop (AMPL + 1) × 0.1, which
                    // later reduces the buffer's on-chip power.
                    rv_calc.Vdiffload = fmt_uint == 4 || fmt_uint == 5 || fmt_uint == 6
                                           ? 0
                                           : (Config.AMPL + 1) * .1;

                    rv_calc.Voltage = v * iovdd_adj;

                    iddo_pre_im += rv_calc.Power;
                }
            }

            var idd_vdd = 0.0;
            var idd_vdda = 0.0;

            // With two inputs, inbuf = 2 × (1.375 + 1.175) = 5.1.
            var inbuf = num_i * (c.InBuf + c.Indiv);
            // This scales with the PLLs present on the die, not the PLLs used; for 4 PLLs it is
            // (2.8 + 1.2) × 16.2 = 64.8.
            var olpd = (2.8 + num_plls_in_die * .3) * (c.OLPD + c.OL_digital);
            // Divider terms are divided by dbbbadj here and in the loop, then multiplied back when
            // idd_18_5g is formed, so on ffTT only the rest of idigtot ends up scaled by dbbbadj.
            var idiv = c.ID_div * num_used_ndivs / dbbbadj;
            var nffreq = 0.0;
            foreach (var non_output_ndiv in design.Plan.N.Where(ndiv => ndiv != null && ndiv.Is_Used))
            {
                var pi = 0.0;
                var kfrac = 0.0;
                // Output-use dividers qualify only if both LA checks hold; a bypassed phase
                // interpolator adds no PI current and uses a kfrac of 1.
                if (non_output_ndiv.Use == NDivider.UseID.Output
                    && RationalFraction.LA(non_output_ndiv.Value, null)
                    && RationalFraction.LA(non_output_ndiv.Value, RationalFraction.OA(0)))
                {
                    if (design.Plan.N_Divider_Settings_When_Outside_PLL(non_output_ndiv).ID_OID_PIBYP)
                    {
                        pi = 0;
                        kfrac = 1;
                    }
                    else
                    {
                        pi = c.PI45s;
                        kfrac = c.Kfrac47;
                    }
                }
                else if (non_output_ndiv.Use == 0)
                {
                    pi = c.PI47s;
                    kfrac = c.Kfrac47;
                }
                else
                {
                    continue;
                }
                idiv += (pi / dbbbadj);
                var fidiv = ((double)RationalFraction.GA(non_output_ndiv.Fid)) / 1.0E6;
                // For example, an Fid of 1500 with kfrac 3.325 and dbbbadj 1 adds 9.95 × 3.325 ≈
                // 33.08.
                nffreq += c.OIDdig1p5G * fidiv / 1500 * kfrac / dbbbadj;
            }

            // iddo_tot_r carries the per-output core shares into the VDD total.
            var idigtot = (inbuf + olpd + idiv + nffreq + c.Idigdynamic + c.RAM + c.HSDIV + c.Idigleak + c.IDDSlack + iddo_tot_r) / core_v_adj * slack18;
            var idd_18_5g = idigtot * dbbbadj;
            // Worst case applies the max-power factor; nominal uses the dbbbadj-scaled value on
            // ffTT and idigtot unchanged elsewhere.
            var idd_18_max = opts.Max_Power
                                 ? idigtot * iddadj_create
                                 : is_fftt
                                     ? idd_18_5g
                                     : idigtot;

            // VDD and VDDA start from the values the estimate's constructor set and are raised by
            // 5% only in the max-power run.
            rv.VDD *= iovdd_adj;
            rv.IDD_VDD = idd_18_max / 1000;

            var inbufa = num_i * c.InBufa;
            var olpda = num_plls * c.OLPDBIASa;
            var nidiva = num_used_ndivs * c.ID_diva;
            var picxoa = num_non_output_ndivs * c.PIa;
            // The fixed analog blocks contribute 16.3 + 28.5 + 29.3 + 38 + 0.35 = 112.45 before
            // the temperature, process and worst-case factors are applied.
            var iddatotal = (olpda + inbufa + nidiva + picxoa + c.XOa + c.PLLa + c.VCOa + c.IDFBa + c.BGa + c.IDD33Slacka)
                          * adj_35
                          * prepost_adj
                          * iddadj_total;
            // The MCU current is added after scaling, so it does not vary with temperature or
            // mode.
            iddatotal += c.IDDA_MCU(design);

            rv.IDD_VDDA = iddatotal / 1000;
            rv.VDDA *= iovdd_adj;

            // On-chip and total power start equal at the two supply rails' power; output driver
            // power is then added to each in a different way.
            rv.Total_Power = rv.On_Chip_Power = rv.IDD_VDD * rv.VDD
                                              + rv.IDD_VDDA * rv.VDDA;

            foreach (Si538xEstimatedPower.Si538xOutputClockEstimate e in rv.Outputs)
            {
                // Only IDDO is divided in place; IDDOpre and IDDOBuf stay unscaled and are divided
                // inline below.
                e.IDDO /= 1000;
                rv.Total_Power += e.IDDO * e.Voltage;
                // The part of the buffer current's voltage that drops across the load (Vdiffload)
                // counts toward total power but not toward on-chip power.
                rv.On_Chip_Power += e.IDDOpre / 1000 * e.Voltage
                                  + e.IDDOBuf / 1000 * (e.Voltage - e.Vdiffload);
            }

            // Only on-chip power heats the junction; for example, Ta 25, Theta_JA 20 and 1.5
            // on-chip give 55.
            rv.Tjunction = rv.Ta + rv.Theta_JA * rv.On_Chip_Power;

            return rv;
        }

        /// <summary>
        /// Per-block current coefficients: the names ending in "a" feed the VDDA sum, and all
        /// others feed the VDD digital sum.
        /// </summary>
        public class Constants
        {
            public  readonly double OLPD = 6.2;

            public  readonly double OLPDBIASa = 1.54;

            public  readonly double OL_digital = 10;

            public  readonly double InBuf = 1.375;

            public  readonly double InBufa = .433;

            public  readonly double Indiv = 1.175;

            public  readonly double Idigdynamic = 10;

            public  readonly double OIDdig1p5G = 9.95;

            public  readonly double ID_div = 12.875;

            public  readonly double ID_diva = .35;

            public  readonly double PI45s = .77;

            public  readonly double PIa = 1.24;

            public  readonly double PI47s = 4.58;

            public  readonly double Kfrac47 = 3.325;

            public  readonly double RAM = 1;

            public  readonly double HSDIV = 8;

            public  readonly double Idigleak = 15;



            public  readonly double XOa = 16.3;

            public  readonly double PLLa = 28.5;

            public  readonly double VCOa = 29.3;

            public  readonly double IDFBa = 38;

            public  readonly double BGa = .35;

            public  readonly double IDDSlack;

            public  readonly double IDD33Slacka;

            public Constants()
            {

            }
            /// <summary>
            /// Si5383 is checked first, so it takes priority if both variants are set; with neither
            /// set the result is 0, otherwise it is 23 plus a variant offset, giving 34 or 31.5.
            /// </summary>
            public double IDDA_MCU(Si538xDesign design)
            {
                double mcu = 23;

                if (design.Si5383 != null)
                {
                    return 11 + mcu;
                }
                else if (design.Si5388 != null)
                {
                    return 8.5 + mcu;
                }
                else
                {
                    return 0;
                }
            }
        }

    }

}
