/*
 * Computes loop-bandwidth coefficient settings for one PLL of a frequency plan. It first scans
 * each input assigned to the PLL against coefficient-table ranges to build an allowed bandwidth
 * window, then clamps the requested bandwidth into that window. Gain values ipc and ifb come from
 * the coefficient table, from fixed values when IO delay is used, or from a nominal result. NF,
 * NIIR1, NIIR2 and NI are then derived from base-2 logarithms, stability is checked, and an
 * estimated actual bandwidth is returned. Any range, lookup or limit failure throws an exception,
 * and the Coeff_Table overloads only delegate to Si538xLoopBandwidthCoeffTable.Table.
 */
using System;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Data;
using XDF = global::A.XDF;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public static class Si538xLoopBandwidthCalculator
    {
        public static Si538xLoopBandwidthCoeffTable Coeff_Table(Si538xLoopBandwidthTableType type)
        {
            return Si538xLoopBandwidthCoeffTable.Table(type);
        }

        /// <summary>
        /// Calculate uses this overload twice: with WarningAndLimits for the range checks and with
        /// Coefficients for the gain entry.
        /// </summary>
        public static Si538xLoopBandwidthCoeffTable Coeff_Table(Si538xFreqPlan plan, Si538xLoopBandwidthTableUse use, int pll_i)
        {
            return Si538xLoopBandwidthCoeffTable.Table(plan, use, pll_i);
        }


        /// <summary>
        /// Calculate loop bandwidth parameters and nominal coefficients
        /// </summary>
        public static Si538xLoopBandwidth Calculate(Si538xFreqPlan plan, int pll_i, Si538xLoopBandwidthType bw_type, double desired_bw, Si538xLoopBandwidth nominal_bw_info, int fzero_scale = 1,
                   bool fzero_scale_special_case_32x_64x = false)
        {
            Si538xLoopBandwidth result = new Si538xLoopBandwidth();
            TimingLogger.OnMiscMessage(LogSource.Misc,null, XDF.ZZ(160056), bw_type, pll_i, desired_bw.ToString("F3"));
            result.Desired_Bandwidth = desired_bw;

            // This PLL config is read later for Is_IO_Delay_Used and OLPD_Gain_Actual.
            Si538xPLLConfig pll = plan.Design.Config.PLLs[pll_i];

            double PFD = (double)RationalFraction.GA(plan.Fpfd[pll_i]);
            double Fvco = (double)RationalFraction.GA(plan.Fvco);

            double FCLK_minimum;

            if (plan.Design.Arch_ID == Si538xArchID.Si5348 && pll_i == 1)
            {
                FCLK_minimum = plan.Design.Config.Ref.Frequency_Double;
            }
            else
                FCLK_minimum = plan.Design.Meta.Assigned_Inputs(pll_i, true).Min((clk) => clk.Frequency_Double);

            plan.Meta.Px_Mx_State(pll_i, true);
            Si538xLoopBandwidthCoeffTable table = Coeff_Table(plan, Si538xLoopBandwidthTableUse.WarningAndLimits, pll_i);

            // The ceiling starts at PFD/40 (PFD 4000 gives 100) and can only shrink. Each range
            // whose Max is at or below it pulls it to 0.1 under that Max.
            double lower_limit = PFD / 40.0;
            // Despite its name, this is the floor of the window. It is the largest range Min among
            // ranges that did not lower the ceiling, and it stays 0 if no range raises it.
            double bandwidth_maximum = 0;

            var iter = plan.Design.Meta.Assigned_Inputs(pll_i, false);
            var pfd_check_failures = new PelsaRel<string>();
            bool pfd_check_failure_xz = false;
            // zdbok selects ZDB-aware table ranges and ZDB coefficients. It also makes any range
            // failure throw at once instead of building the detailed message.
            bool zdbok = plan.Design.Meta.Is_ZDB_Enabled && !plan.Design.Meta.Enable_Advanced_Wireless; 
            foreach (var clk in iter)
            {
                var v = plan.Meta.Px_Mx_State(clk.Index, pll_i,false);

                // This is the input-side check. It is fractional when P is fractional (FracPFracM
                // or FracPIntM) or the clock is gapped, and it is evaluated at the input
                // frequency.
                var range =
                table.Bandwidth_Range(PFD,
                    v == Si538xPxMxDividerState.FracPFracM || v == Si538xPxMxDividerState.FracPIntM || clk.Gapped_Clock,
                    clk.Frequency_Double/*Fosc*/, zdbok);
                // This is the feedback-side check. It is fractional when M is fractional
                // (FracPFracM or IntPFracM) or DCO on M is enabled, and it is evaluated at this
                // PLL's Fdco.
                var range1 = table.Bandwidth_Range(PFD,
                    v == Si538xPxMxDividerState.FracPFracM || v == Si538xPxMxDividerState.IntPFracM || plan.Design.Meta.Is_DCO_Mx_Enabled(pll_i),
                    (double)RationalFraction.GA(plan.Fdco[pll_i]), zdbok);

                // A null range means the table has no range for this case. The clock name is
                // recorded, and a gapped clock adds an extra note to the error.
                if (range == null)
                {
                    pfd_check_failure_xz |= clk.Gapped_Clock;
                    pfd_check_failures.Add(clk.Name);
                }
                else
                {
                    if (lower_limit >= range.Max)
                        lower_limit = range.Max - 0.1;
                    else
                    {
                        if (range.Min > bandwidth_maximum)
                            bandwidth_maximum = range.Min;
                    }
                }

                if (range1 == null)
                {
                    // The name is added only when range did not already add it, so each clock
                    // appears once in the message.
                    if (range != null)
                        pfd_check_failures.Add(clk.Name);
                }
                else if (lower_limit >= range1.Max)
                    lower_limit = range1.Max - 0.1;
                else
                {
                    if (range1.Min > bandwidth_maximum)
                        bandwidth_maximum = range1.Min;
                }
            }

            // After all inputs are checked, any failure aborts. The message joins the failing
            // names and adds the gapped note if needed, then reports PFD and Min_Frac_Freq of the
            // first table option for this PFD.
            if (pfd_check_failures.Length > 0)
            {
                if (zdbok)
                    throw new Exception(string.Format(XDF.ZZ(160194), PFD));
                var available_options = table.Filter_By_Fpfd(PFD);
                if (!available_options.Any())
                    throw new Exception(string.Format(XDF.ZZ(160430), PFD));
                var an_option = available_options.First();
                string message = string.Join(XDF.ZZ(105962), pfd_check_failures.Cast<string>()) + XDF.ZZ(160624);
                if (pfd_check_failure_xz)
                    message += XDF.ZZ(160683);
                message += XDF.ZZ(160728) + PFD.ToString("F3") + XDF.ZZ(160755)
                        + an_option.Min_Frac_Freq.ToString() + XDF.ZZ(160864);
                throw new Exception(message);
            }

            TimingLogger.OnMiscMessage(LogSource.Misc,null, XDF.ZZ(160951), lower_limit == double.MaxValue ? XDF.ZZ(146514) : lower_limit.ToString("F3"));

        
            // The ceiling is checked before the floor, so it wins if the window is inverted. With
            // ceiling 100 and floor 20: desired 500 gives 100, desired 10 gives 20, desired 60
            // stays 60.
            double NBW;
            if (desired_bw > lower_limit)
            {
                NBW = lower_limit;
                TimingLogger.OnMiscMessage(LogSource.Misc,null, XDF.ZZ(161000), lower_limit.ToString("F3"));
            }
            else if (desired_bw < bandwidth_maximum)
            { 
                NBW = bandwidth_maximum;
                TimingLogger.OnMiscMessage(LogSource.Misc,null, XDF.ZZ(161035), bandwidth_maximum.ToString("F3"));
            }
            else
            {
                NBW = desired_bw;
                TimingLogger.OnMiscMessage(LogSource.Misc,null, XDF.ZZ(161068), desired_bw.ToString("F3"));
            }

            // NF codes above 63 are rejected below.
            int bw_limit_check = 63;

            int ipc;
            int ifb;

            // When a nominal result is passed, its ipc and ifb are reused so that this bandwidth
            // shares the same gains.
            if (nominal_bw_info == null)
            {
                if (pll.Is_IO_Delay_Used)
                {
                    ipc = 32;
                    ifb = 1;
                }
                else
                {
                    Si538xLoopBandwidthCoeffTableEntry entry = Coeff_Table(plan, Si538xLoopBandwidthTableUse.Coefficients, pll_i).Find(PFD, NBW);
                    if (entry == null)
                    {
                        throw new Exception(string.Format(XDF.ZZ(161119), PFD, NBW));
                    }
                    if (zdbok)
                    {
                        if (!entry.Is_ZDB_Supported)
                            throw new Exception(XDF.ZZ(161269));
                        ipc = entry.NICP_ZDB;
                        ifb = entry.NIFB_ZDB;
                    }
                    else
                    {
                        ipc = entry.NICP;
                        ifb = entry.NIFB;
                    }
                }

                // ipc is scaled by the OLPD gain, then ipc and ifb are halved together until ipc
                // is 32 or less. For example ipc 20, ifb 6, gain 4 gives 80/6, then 40/3, then
                // 20/1.
                ipc *= pll.OLPD_Gain_Actual;
                while (ipc > 32)
                {
                    ipc /= 2;
                    ifb /= 2;
                }
                // Enforce lower limit
                if (ifb < 1)
                    ifb = 1;

                // Gains are stored as 2n-1, so ipc 20 becomes 39 and ifb 1 becomes 1; ipc at most
                // 32 keeps codes at 63 or below.
                result.Coeff.NIFB = (byte)((ifb * 2) - 1);
                result.Coeff.NICP = (byte)((ipc * 2) - 1);
            }
            else
            {
                result.Coeff.NIFB = nominal_bw_info.Coeff.NIFB;
                result.Coeff.NICP = nominal_bw_info.Coeff.NICP;
                // This decodes the 2n-1 form, so 39 becomes (39+1)/2 = 20.
                ifb = (result.Coeff.NIFB + 1) / 2;
                ipc = (result.Coeff.NICP + 1) / 2;
            }

            bool uvi;
            // PFDi is this PLL's Fdco for Si5347 and for Si5348 or Si5381 other than PLL index 1.
            // Every other case uses the plan's Fpfdi.
            if (plan.Design.Arch_ID == Si538xArchID.Si5347 ||
                (plan.Design.Arch_ID == Si538xArchID.Si5348 && pll_i != 1) ||
                (plan.Design.Arch_ID == Si538xArchID.Si5381 && pll_i != 1))
            {
                uvi = true;
            }
            else
                uvi = false;


            double PFDi = uvi ? (double)RationalFraction.GA(plan.Fdco[pll_i]) : (double)RationalFraction.GA(plan.Fpfdi);

            //calculate derived variables
            double A = Math.Log(NBW * Fvco * ifb / (2.548 * PFD * PFDi * ipc), 2) + 24;
            // Flooring A selects the NF code whose bandwidth does not exceed NBW.
            A = Math.Floor(A);

            if (A > bw_limit_check)
                throw new Exception(string.Format(XDF.ZZ(161386), A));

            result.Coeff.NF = (byte)A;
            // Z inverts the A formula at the integer NF, giving the bandwidth that NF actually
            // yields. Because NF was floored, Z lies in (NBW/2, NBW].
            double Z = 2.548 * PFD * PFDi * ipc * Math.Pow(2, (result.Coeff.NF - 24)) / (Fvco * ifb);
            // NIIR1 and NIIR2 are clamped to 0..15. NIIR2 uses a doubled constant, so it usually
            // comes out one below NIIR1.
            double B = Math.Floor(Math.Log(Fvco / (25120.0 * Z), 2));
            result.Coeff.NIIR1 = (byte)Math.Max(0.0, Math.Min(B, 15.0));
            double C = Math.Floor(Math.Log(Fvco / (50240.0 * Z), 2));
            result.Coeff.NIIR2 = (byte)Math.Max(0.0, Math.Min(C, 15.0));

            // The 0.04 dB jitter-peaking type uses a factor of 200, and every other type uses 48.
            double bwf = bw_type == Si538xLoopBandwidthType.Jitter_Peaking_0_04dB ? 200 : 48;
            double D = A + 24 + Math.Log(Z * 6280.0 / (bwf * Fvco), 2);

            // Values of D at or below -16 are rejected and name the PLL. Otherwise D is floored,
            // then 14 and log2(fzero_scale) are added, so fzero_scale 4 adds 2.
            if (D <= -16)
                throw new Exception(string.Format(XDF.ZZ(161475), D, plan.Design.Meta.PLL_User_Name(pll_i)));
            D = Math.Floor(D) + 14 + Math.Log(fzero_scale, 2);

            // When the flag is set, the 32x case takes one step off D and the 64x case takes two.
            if (fzero_scale_special_case_32x_64x)
            {
                if(fzero_scale==32)
                    D--;
                if(fzero_scale==64)
                    D -= 2;
            }

            // NI is clamped to 0..49.
            result.Coeff.NI = (byte)Math.Max(0.0, Math.Min(D, 49.0));

            const double bw_factor = 11.0 / 9.0;
            double E = Fvco / (6280.0 * Math.Pow(2, (double)result.Coeff.NIIR1));
            double F = Fvco / (6280.0 * Math.Pow(2, result.Coeff.NIIR2));

            // If either filter pole E or F sits too close to Z, both IIR codes drop by one, which
            // doubles E and F. A second failure throws.
            if ((E < 4 * bw_factor * Z) || (F < 8 * bw_factor * Z)) //Stability check
            {
                result.Coeff.NIIR1 = (byte)((int)result.Coeff.NIIR1 - 1);
                result.Coeff.NIIR2 = (byte)((int)result.Coeff.NIIR2 - 1);
                E = Fvco / (6280.0 * Math.Pow(2, result.Coeff.NIIR1));
                F = Fvco / (6280.0 * Math.Pow(2, result.Coeff.NIIR2));

                if ((E < 4 * bw_factor * Z) || (F < 8 * bw_factor * Z))
                {
                    throw new Exception(XDF.ZZ(161709));
                }
            }

            // Z is divided by square-root correction factors for both IIR poles, the PFD and the
            // VCO. Each factor is below 1 when its ratio is positive, which raises the estimate
            // above Z.
            result.Actual_Bandwidth = Z / (Math.Sqrt(1 - 2 * Z / E) * Math.Sqrt(1 - 2 * Z / F) *
                                        Math.Sqrt(1 - 2 * Math.PI * Z / PFD) *
                                        Math.Sqrt(1 - 4000 * Math.PI * Z / Fvco));

            // This logs the estimated bandwidth together with the six coefficient codes.
            TimingLogger.OnMiscMessage(LogSource.Misc,null, XDF.ZZ(161903), result.Actual_Bandwidth.ToString("F3"), result.Coeff.NF, result.Coeff.NI, result.Coeff.NIIR1, result.Coeff.NIIR2, result.Coeff.NICP, result.Coeff.NIFB);
            return result;
        }

        private static bool pfd_check_failure_xz_unused;
    }
}
