/*
 * Runs a fixed series of design-rule checks against the current design and the frequency plan's
 * precomputed values (Fpfd, Fdco, M_Outer, P, N and R), and appends errors and warnings to the
 * supplied result. The checks cover ZDB mode, the wireless PLL settings, integer M_OUTER needs,
 * phase ramping, lock-time bandwidth advice, input frequency limits, output tones, a divider
 * frequency issue on some devices, and JESD204 reference periods. Each block reads shared design
 * state independently and no block returns early, so block order only sets the order in which
 * issues appear. The solver supplies the minimum input frequency used by the high- and low-speed
 * divider checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Data;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using StringListSorted = Com.ValmeRix.Timing.Misc.StringList;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
    public partial class Si538xFreqPlan
    {
        /// <summary>
        /// Every section below only adds issues to result and never clears or changes earlier ones.
        /// The ignore_incomplete_data_entry flag is not read by any check in this method.
        /// </summary>
        protected virtual void Do_Check(DesignCheckResult result, Si538xFreqPlanSolver solver, bool ignore_incomplete_data_entry)
        {
            ////////////////////////////////////////////////////////////////////////
            //
            // ZDB Mode
            //
            if (Design.Meta.Is_ZDB_Enabled)
            {
                // The ZDB mode must be set before the design can be checked,
                // so it is not necessary to explicitly check for undefined
                // ZDB mode.

                Si538xZDBConfig zdb = Design.Config.ZDB;

                // The PLL name prefix, the user name followed by ": ", is added only when the part
                // has more than one PLL. On single-PLL parts it is an empty string, so messages
                // read without a label.
                string zdb_pll = Design.Meta.Num_PLLs_Avail > 1 ? zdb.PLL.User_Name + ": " : "";

                // Any input assigned to the ZDB PLL that passes Is_Assigned_Input raises the
                // error. The false argument is passed unchanged to Assigned_Inputs.
                if (Design.Meta.Assigned_Inputs(zdb.PLL.Index, false).Any(Is_Assigned_Input))
                {
                    ((DesignIssue)result.Add_Error(PlanCalc.DRC, "{0}PLL input cannot be assigned while ZDB mode is used.",
                        zdb_pll)).Footnote = "NOTE: PLL inputs are disabled when ZDB mode is used.";
                }
                // The N entry for the ZDB divider can be null, so the output count below is read
                // only after this guard.
                if (N[zdb.N_Divider_Index] != null)
                {
                    // An error is raised only when exactly one output uses the ZDB feedback
                    // divider. Zero outputs, or two or more, pass this check.
                    if (N[zdb.N_Divider_Index].Outputs.Count == 1)
                    {
                        DesignCheckIssue result_zdb_N_1_Output = result.Add_Error(PlanCalc.DRC, "{0} output assigned to {1} must have a divider using more than one output.",
                            Design.Config.ZDB.Output, // Cannot use N-divider config for user name -- it's null.
                            zdb.N_Divider_Index);
                    }
                }
            }



            ////////////////////////////////////////////////////////////////////////
            //
            // Advanced Wireless Support
            //
            if (Design.Meta.Enable_Advanced_Wireless)
            {
                // Index 0 of Fpfd is paired here with PLL A's configuration, so this check treats
                // slot 0 as PLL A.
                RationalFraction wfpd = Fpfd[0];
                Si538xPLLConfig pllc = Design.Config.PLLs[Si538xPLLID.A]; // always A

                // Any one failing condition raises the single warning. For example, Fpfd of 100
                // kHz with both gains at 32 but a bandwidth of 10 Hz still warns because of the
                // bandwidth term alone.
                if ((wfpd < 80_000.0) ||
                    (pllc.Fzero_Scale_Actual < 32) ||
                    (pllc.OLPD_Gain_Actual < 32) ||
                    (pllc.Bandwidth_Actual < 15.0))
                {
                    DesignCheckIssue result_adv_badconfig = result.Add_Warning(PlanCalc.DRC, "PLL must be configured with new acquisition method for Fpfd < 80kHz, FZERO_SCALE >= 32, OLPD_GAIN >= 32, and BW >= 15 Hz.");
                }
            }

            ////////////////////////////////////////////////////////////////////////
            //
            // Without advanced wireless, the wireless PLL B wants Fpfd of at least 1.0Mhz
            //


            if (!Design.Meta.Enable_Advanced_Wireless)
            {
                // This check runs only when both advanced wireless and ZDB are off. PLL B must
                // also be flagged as the wireless PLL, and the part must not be the one excluded
                // by Part_ID.
                if (!Design.Meta.Is_ZDB_Enabled)
                {
                    if (Design.Config.PLLs[Si538xPLLID.B].Is_Wireless_PLLB &&
                        Design.Part_ID != PartID.Si5380_Pn51)
                    {
                        int pllB;
                        // A single-PLL part has only slot 0, so its Fpfd is read there. Otherwise
                        // PLL B's value is read from slot 1.
                        pllB = Design.Meta.Num_PLLs_Avail == 1 ? 0 : 1;

                        // The limit is 1e6, so an Fpfd of 500 kHz raises the warning and exactly 1
                        // MHz does not.
                        if (Fpfd[pllB] < 1e6)
                        {
                            result.Add_Warning(PlanCalc.General, "PLL2 FPFD should be at least 1 MHz in Advanced Wireless Mode.");
                        }
                    }
                }
            }



            ////////////////////////////////////////////////////////////////////////
            //
            // M_Outer Division Value
            //
            foreach (Si538xPLLConfig pc in Design.Meta.Assigned_PLLs(true, false))
            {
                // The coefficient table entry can be null for a PLL, and then the integer M_OUTER
                // check is skipped for that PLL.
                Si538xLoopBandwidthCoeffTableEntry ct = Coeff_Table_Entry(Si538xLoopBandwidthTableUse.WarningAndLimits, pc.Index);
                if (ct != null)
                {
                    // The Fdco test applies when M_Outer's IZ() holds for this PLL or when the DCO
                    // multiplier mode is enabled on it.
                    if (M_Outer[pc.Index].IZ() ||
                        (Design.Meta.Is_DCO_Mx_Enabled(pc.Index)))
                    {
                        // The floor comes from the table entry's Min_Frac_Freq, not from a
                        // constant. The message text states a fixed figure, but the comparison
                        // always uses the table value.
                        if (Fdco[pc.Index] < ct.Min_Frac_Freq)
                        {
                            result.Add_Error(PlanCalc.DRC, "{0}: M_OUTER must be assigned an integer value when the DCO/SDM mode is enabled and Fdco is below 14.0 MHz.",
                                pc.User_Name);
                        }
                    }
                }
            }



            ////////////////////////////////////////////////////////////////////////
            //
            // Phase Ramping
            //
            foreach (Si538xPLLConfig pc in Design.Meta.Assigned_PLLs(true, false))
            {
                // The ramping limit is 500 kHz, compared directly against each PLL's Fpfd.
                double ramp_freqlimit = 500.0 * 1e3;

                // RampUp and down only supported for multiple input Si53xx
                if (pc.Assigned_Inputs.Count() > 1)
                {
                    if (pc.Ramp_Mode != Si538xRampMode.Disabled)
                    {
                        if (Fpfd[pc.Index] < ramp_freqlimit)
                        {
                            // The warning needs all four nested conditions: more than one assigned
                            // input, ramp mode not Disabled, Fpfd below 500 kHz, and a write
                            // revision of at least B2. On earlier revisions nothing is reported
                            // even when the other three hold.
                            if ((Design.Device_Revision_For_Write >= Si538xDeviceRevision.Si538x_B2))
                            {
                                result.Add_Warning(PlanCalc.General, "{0}: Phase Ramping is enabled and Fpfd is below {1}.",
                                    pc.User_Name,
                                    UIIMisc.Hz(ramp_freqlimit));
                            }
                        }
                    }
                }
            }



            ////////////////////////////////////////////////////////////////////////
            //
            // Should our PLL have a 1 Hz input clock?
            //
            foreach (Si538xPLLConfig pc in Design.Meta.Assigned_PLLs(true, false))
            {
                // Only Locktime Mode - When the Loop BW is very low, we can 
                // see that locktime is dependent upon the phase offset quanitization
                // due to the number of divide stages in the PFD path.
                if (pc.Has_1Hz_Input == false) // There's no advantage to slower for 1 Hz
                {
                    double hz_lock_limit;
                    // This holds the PLL's Fpfd converted to double, and the breakpoints below
                    // compare against that value directly.
                    double fpfdMHz = (double)Fpfd[pc.Index];

                    // At or below 60,000 the limit is Fpfd/160; for example, 30,000 gives 187.5.
                    if (fpfdMHz <= 60_000.0)
                    {
                        hz_lock_limit = fpfdMHz / 160.0;
                    }
                    else if (fpfdMHz <= 1_000_000.0)
                    {
                        // Between 60,000 and 1,000,000 the divisor grows by one for every 1,000
                        // above 60,000. For example, 100,000 gives a divisor of 160 + (100 - 60) =
                        // 200 and a limit of 500.
                        hz_lock_limit = fpfdMHz / (160 + 1.0*((fpfdMHz / 1_000.0) - 60.0));
                    }
                    else
                    {
                        // Above 1,000,000 the divisor is fixed at 1280; for example, 2,000,000
                        // gives a limit of 1562.5.
                        hz_lock_limit = fpfdMHz / 1280.0;
                    }

                    // The warning fires only when the actual bandwidth is above the limit and at
                    // least one of the PLL's Bandwidth_Values is below it, so there is a lower
                    // setting the user could choose.
                    if (Design.Meta.Bandwidth_Actual(pc.Index) > hz_lock_limit)
                    {
                        if (pc.Bandwidth_Values.Any(Z => Z < hz_lock_limit))
                        {
                            string msg = "Warning: For PLL Bandwidth below " + UIIMisc.Hz(hz_lock_limit, 3) + ", using a lower 'Refresh Hz' setting on the input clock will improve phase detector offset resolution and lock time.";

                            // The PLL name is prefixed only on multi-PLL parts, as in the ZDB
                            // message.
                            if (Design.Meta.Num_PLLs_Avail > 1)
                            {
                                msg = pc.User_Name + ": " + msg;
                            }
                            DesignCheckIssue result_hz = result.Add_Warning(PlanCalc.DRC, msg);
                        }

                    }
                }
            }



            ////////////////////////////////////////////////////////////////////////
            //
            // Are we running PLLx-In above the max HS divide value
            //
            StringListSorted _dumb_check = new StringListSorted();
            // Only inputs that are enabled and have a hardware P divider are checked. Each check
            // below can skip the rest for that input with continue.
            foreach (Si538xClockInputConfig input in Design.Config.Inputs)
            {
                if (input.Is_Enabled
                    && input.Has_Hardware_P_Divider)
                {
                    RationalFraction params_P = P[input.Index];
                    // The gapped flag is read from the design's input list by this input's index,
                    // not from the loop variable.
                    bool params_estimate_gapped = Design.Config.Inputs[input.Index].Gapped_Clock;
                    bool dumb_checked = false;

                    if (params_P.IZ())
                    {
                        // For the variants tested here, an input whose P passes IZ() is recorded
                        // in _dumb_check instead of being checked. The marker stops the
                        // fractional-DCO frequency check below from running for that input.
                        if (Design.Variant_ID == Si538xVariantID.Si5381 &&
                            input.PLLs_Assigned_To().Any(W => W.Is_Wireless_PLLB) ||
                            Design.Variant_ID == Si538xVariantID.Si5380)
                        {
                            // Each recorded entry names the input index. The entries are joined
                            // into one summary warning after the loop.
                            _dumb_check.Add(string.Format("INx = {0} : Input divider  F = INx / (H * 2^30), where H is value of HS_DIV divider", input.Index));
                            dumb_checked = true;
                        }
                    }


                    // The check runs for an unmarked input when P passes IZ() or the input is in
                    // gapped clock mode.
                    if (!dumb_checked && (params_P.IZ() || params_estimate_gapped))
                    {
                        // Only the first PLL assigned to the input is used for the table lookup
                        // and for the Fpfd quoted in the message.
                        int plli = input.PLLs_Assigned_To()[0].Index;

                        // Although not mentioned in the data sheet, there is 
                        // a allowed input freq. limit which must be met if
                        // the PLL is in DCO/SDM mode First lets look at the
                        // 'official' restriction, then specific exceptions.

                        Si538xLoopBandwidthCoeffTableEntry ct = Coeff_Table_Entry(Si538xLoopBandwidthTableUse.WarningAndLimits, plli);
                        // With no coefficient table entry for that PLL, the input frequency check
                        // is skipped.
                        if (ct != null)
                        {
                            if (input.Frequency < ct.Min_Recommended_Frac_Freq)
                            {
                                // At least one reason is always added here, because the outer
                                // condition needs IZ() or gapped mode to be true. When both hold,
                                // the two reasons are joined with " AND ".
                                StringListSorted hs_error = new StringListSorted();
                                if (params_P.IZ())
                                {
                                    hs_error.Add(string.Format("IN{0} is the input to a high-speed divider (HS_DIV)", input.Index));
                                }
                                if (params_estimate_gapped)
                                {
                                    hs_error.Add(string.Format("For the equivalent output, Gapped Clock mode has option F_IN=F_OUT", input.Name));
                                }
                                string errmsg = string.Join(" AND ", hs_error);
                                // This is the Fpfd of the first assigned PLL, quoted in the
                                // message alongside the Input/16 advice.
                                double fpfdMHz = (double)Fpfd[plli];


                                result.Add_Warning(PlanCalc.DRC, "{0} clock input operates below recommended {1} in Fractional DCO mode. {2} To get best performance at low input frequencies, it is recommended that Fpfd (now {3}) be greater than Input/16.",
                                    input.Name,
                                    UIIMisc.Hz(ct.Min_Recommended_Frac_Freq, 3),
                                    errmsg,
                                    UIIMisc.Hz(fpfdMHz, 3));
                            }
                        }
                    }


                    // Next Check
                    // Based on running into jitter mask probelms with the highest input clock possible (i.e, 156.25 Mhz input)


                    if (params_P.YZ()) continue;

                    double fin_max;
                    double fin_min_upper;


                    // Within this block, the limits form a forbidden window between 10 MHz and 16
                    // MHz, with both ends excluded.
                    fin_max = 10.0 * 1e6;
                    fin_min_upper = 16.0 * 1e6;
                    // This applies only to input 1 on write revisions below B1. For example, 12
                    // MHz raises the error, while exactly 10 MHz or exactly 16 MHz do not.
                    if ((Design.Device_Revision_For_Write < Si538xDeviceRevision.Si538x_B1) && input.Index == 1)
                    {
                        // The input clock on Rev B is a bit jittery because of the missing
                        // E Divider.  We've measured things that look OK for F_IN < 10.0 MHz
                        
                        if (input.Frequency > fin_max)
                        {
                            if (input.Frequency < fin_min_upper)
                            {
                                DesignCheckIssue result_fin = result.Add_Error(PlanCalc.DRC, "For Si538x Rev B, F_IN must be less than {0} or at least {1}. For either Si538xA or Si538xB PLLs,. internal instability can cause a non-functioning PLL when locking to this input. Change the F_IN (Device Clock Input frequency.)",
                                    UIIMisc.Hz(fin_max),
                                    UIIMisc.Hz(fin_min_upper));
                            }
                        }
                    }




                    // The PLLs fed by this input are split by speed path so each warning can name
                    // only the PLLs that caused it.
                    IEnumerable<Si538xPLLConfig> high_speed = input.PLLs_Assigned_To().Where(Z => Z.Is_High_Speed_PLLA);
                    IEnumerable<Si538xPLLConfig> low_speed = input.PLLs_Assigned_To().Where(Z => Z.Is_Low_Speed_PLLB);
                    // This is footnote text shared by both speed-path warnings below.
                    const string HELP = "http://tinyurl.com/z3fss92";


                    // The high-speed check runs only when the solver turns the minimum on and at
                    // least one high-speed PLL uses this input.
                    if (solver.Use_Fin_Min_FracP_With_HS_Or_Hold && high_speed.Any()) // HSx_or_HLx input divider enabled
                    {
                        if (input.Frequency < solver.Fin_Min_FracP_With_HS_Or_Hold)
                        {
                            string ctx = Design.Meta.Num_PLLs_Avail > 1
                                ? " used by " + string.Join(", ", high_speed.Select(Z => Z.User_Name))
                                : "";

                            ((DesignIssue)result.Add_Warning(PlanCalc.DRC,
                                "{0}{1}: For high-speed divider enabled (HSx_or_HLx_DIV path, i.e., {2} = 0), Device Clock Input frequency must be {3} at least to avoid introducing spurs on the output.",
                                input.Name,
                                ctx,
                                input.Index,
                                solver.Fin_Min_FracP_With_HS_Or_Hold.ToFreqString()))
                                .Footnote = HELP;
                            // This continue skips the low-speed check for this input, so at most
                            // one of the two spur warnings is raised per input.
                            continue;
                        }
                    }
                    // The low-speed check uses the same solver minimum. It is reached only when
                    // the high-speed warning did not fire.
                    if (solver.Use_Fin_Min_FracP_With_HS_Or_Hold && low_speed.Any())
                    {
                        if (input.Frequency < solver.Fin_Min_FracP_With_HS_Or_Hold)
                        {
                            string ctx = Design.Meta.Num_PLLs_Avail > 1
                                           ? " used by " + string.Join(", ", low_speed.Select(Z => Z.User_Name))
                                           : "";

                            ((DesignIssue)result.Add_Warning(PlanCalc.DRC,
                                "{0}{1}: For low-speed divider enabled (HSx_or_HLx_DIV path, i.e., {2} = 1). Device Clock Input frequency of {3} must be at least {4} to avoid introducing spurs on the output.",
                                input.Name,
                                ctx,
                                input.Index,
                                input.Frequency.ToFreqString(),
                                solver.Fin_Min_FracP_With_HS_Or_Hold.ToFreqString())).Footnote = HELP;
                        }

                    }
                }
            }
            // All marked inputs are reported together in one warning, not one warning per input.
            if (_dumb_check.Any())
            {
                result.Add_Warning(PlanCalc.DRC, "Checks on Fin for Fractional DCO generation are incorrectly disabled. To Enable, make all INx : Input divider tags = False in Si538xFreqPlan.Item.cs. May not be THE any more!", string.Join(", ", _dumb_check));
            }

            // Tone estimation runs only when DRC_Includes_Tone_Check is set.
            if (DRC_Includes_Tone_Check)
            {
                // Estimate_Output_Tones(false) gives per-output results, and only outputs with
                // Has_Tones produce a warning.
                foreach (ToneResultForOutput tr in Estimate_Output_Tones(false).Outputs.Where(Z => Z.Has_Tones))
                {
                    string msg0 = tr.Clock.Name + " has significant tones in the close in phase noise profile.";
                    // The DCO state chooses the advice. DCO outputs get the disable hint in the
                    // message, and all other outputs get the footnote instead.
                    bool dco = Design.Meta.Is_DCO_Enabled(tr.Clock);
                    if (dco)
                    {
                        msg0 += "  To improve jitter in this profile, disable the DC/SD mode.";
                    }

                    DesignCheckIssue result_tones = result.Add_Warning(PlanCalc.DRC, msg0);
                    if (!dco)
                    {
                        result_tones.Footnote = "Best practise is to keep everything on the same sized output divider and the same clock frequencies.";
                    }
                }
            }

            if (Design.Device_Has_RevB_Px_Mx_Bug)
            {
                // Buggy_RevB_Dividers lists the affected dividers. An empty list means no issue is
                // raised.
                StringListSorted buggy = Buggy_RevB_Dividers();
                if (buggy.Count > 0)
                {
                    string msg = string.Join(", ", buggy);
                    // The Avoid_RevB_Px_Mx_Bug setting turns the finding into an error. When the
                    // setting is off, it is reported as a warning with a footnote pointing to that
                    // option.
                    if (Design.Config.Misc.Avoid_RevB_Px_Mx_Bug)
                    {
                        if (Design.Device_Has_RevB_Px_Mx_Bug)
                        {
                            result.Add_Error(PlanCalc.DRC, "M_INNER/P|M|P|O:rows use frequencies that will not work on this device: {0}. " +
                                "Found by BradeFen to fail approximately 20% of the time during multi-unit runs.",
                                msg);
                        }

                    }
                    else
                    {
                        DesignCheckIssue result_badness;
                        // The plural or singular wording is chosen from the count. In both
                        // messages the listed dividers fill {0} and the part name fills {1}.
                        if (buggy.Count > 1)
                        {
                            result_badness = result.Add_Warning(PlanCalc.DRC, "M_INNER/P|M|P|O:rows use frequencies that may not work on this device ({1}, " +
                                "i.e., a device approximately 20% of the time): {0}. Found by BradeFen to fail approximately 20% of the time during multi-unit runs.",
                                msg,
                                Design.Part_Name);

                        }
                        else
                        {
                            result_badness = result.Add_Warning(PlanCalc.DRC, "{0} frequency will not work on this device ({1}, i.e., a device approximately 20% of the time): {0}. Found by BradeFen to fail approximately 20% of the time during multi-unit runs.",
                                msg,
                                Design.Part_Name
                                );
                        }
                        // The same footnote is attached to both warning forms. It is never
                        // attached to the error form.
                        result_badness.Footnote = "See check box on Misc tab: 'Static Phase Bug Warning/Fix?'. Fix adds an extra divide-by-two in the signal path.";

                    }
                }
            }

            ////////////////////////////////////////////////////////////////////////
            //
            // Enhanced JESD204 Calcs
            //
            if (Design.Meta.Supports_Enhanced_JESD204)
            {
                // The JESD204 issues from Check_JESD204 are merged into this result before the
                // per-output reference period check.
                result.Add(Check_JESD204());

                // Make sure Refclk >= 1.0 for enabled device clocks
                foreach (Si538xClockOutputConfig oc in Design.Meta.Assigned_Outputs())
                {
                    // Each assigned output whose R value is below 1 gets its own warning, so
                    // several outputs can each be reported.
                    if (R[oc.Index] < 1)
                    {
                        result.Add_Warning(PlanCalc.General, "{0}: SYSREF Ref Period for GPIO3 is below one.", oc.Name);
                    }
                }

            }
        }
    }
}
