/*
 * Reads each frequency plan file named in Plan_Files, checks it against the base design, and turns
 * it into numbered alternative plans stored in All_Plans under the file's edit target. The target
 * (a DSPLL or an N divider) is first checked against the part's architecture, PLL count, feature
 * support and input sharing, and any failure there throws at once. Each file is then parsed line
 * by line: a fixed header first, then rows that add input config, PLL, or clock frequency edits to
 * the plan with that number. Per-line problems are collected rather than thrown, so one exception
 * can report every bad line in a file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using System.IO;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Device.Misc
{
    ///
    /// Provides functionality for modifying Si538x configurations using Frequency Override Table Files (FOTFs).
    /// 
    public partial class Si538xFOTF
    {
        /// <summary>
        /// Processes every file in Plan_Files; the first file that fails throws, so All_Plans keeps
        /// only entries for files handled before it.
        /// </summary>
        private void Read_Plan_Files()
        {
            // Each key is an edit target ID whose value is the path of the file to read for that
            // target.
            foreach (EditTargetID id in Plan_Files.Keys)
            {
                EditTargetID i_local = id;

                EditTarget target = new EditTarget(i_local);
                {
                    // A DSPLL target is accepted only when the part has more than one PLL
                    // available, and an N divider target only when it has exactly one.
                    if (target.Type == EditTargetType.DSPLL && Base_Design.Meta.Num_PLLs_Avail == 1) throw new XLogicException(SR.Plan_File_Targeted_PLL_Unavailable(Base_Design.Part_Name));
                    if (target.Type == EditTargetType.NDivider && Base_Design.Meta.Num_PLLs_Avail > 1) throw new XLogicException(SR.Plan_File_Targeted_NDividers_Unavailable(Base_Design.Part_Name));

                    // Si5348 rules: DSPLLB is always rejected, and DSPLLD is rejected in 1 PPS
                    // mode or when an Si5388 mode other than Generic is set.
                    if (Base_Design.Arch_ID == Si538xArchID.Si5348)
                    {
                        if (target.ID == EditTargetID.DSPLLB) throw new XLogicException(SR.Plan_File_Targeted_QUAD_PLL(Base_Design.Part_Name));

                        if (target.ID == EditTargetID.DSPLLD)
                        {
                            // A missing FW1pps block counts as PPS mode being off.
                            bool pps_mode = Base_Design.FW1pps == null ? false : Base_Design.FW1pps.PPS_Mode;
                            if (pps_mode) throw new XLogicException(SR.Plan_File_Pertains_To_DSPLL_A_Source_Switching());
                        }
                        if (target.ID == EditTargetID.DSPLLD && Base_Design.Config.Si5388 != null)
                        {
                            if (Base_Design.Config.Si5388.Mode != Si5388ModeID.Generic) throw new XLogicException(SR.Plan_File_Pertains_To_DSPLL_A_Dual_Mode(Base_Design.Config.Si5388.Mode_String(false)));
                        }
                    }

                    if (target.Type == EditTargetType.DSPLL)
                    {
                        // The index must lie below the part's PLL count, and that PLL must support
                        // the FOTF feature.
                        if (target.Index >= Base_Design.Part.Num_PLLs) throw new XLogicException(SR.Plan_File_Targets_Nonexistent_PLL(TimingUtils.PLL_Name(target.Index, false), Base_Design.Part_Name));
                        if (!Base_Design.Meta.Is_PLL_Feature_Available(Si538xPLLFeature.FOTF, target.Index)) throw new XLogicException(SR.Plan_File_Targets_Nonfunctional_PLL(TimingUtils.PLL_Name(target.Index, false), Base_Design.Part_Name));
                    }

                    if (target.Type == EditTargetType.NDivider)
                    {
                        // The N divider must exist on this part and must be in use for an output.
                        if (target.Index >= Base_Design.Meta.Max_Num_N_Dividers) throw new XLogicException(SR.Plan_File_Targets_Nonexistent_NDivider(target.Index, Base_Design.Part_Name));
                        if (Base_Design.Meta.N_Divider_Use(target.Index) != NDivider.UseID.Output) throw new XLogicException(SR.Plan_File_Targets_NonOutput_NDivider(target.Index, Base_Design.Part_Name));
                    }

                    // Stays null for N divider targets; later uses of its Name are reached only on
                    // DSPLL paths.
                    Si538xPLLConfig pll_involved = target.Type == EditTargetType.DSPLL ? Base_Design.Config.PLLs[target.Index] : null;
                    {
                        if (target.Type == EditTargetType.DSPLL)
                        {
                            bool shared_input_w_another_PLL = false;
                            // Searches the other assigned PLLs for an input that is also assigned
                            // to the targeted PLL; finding one makes the whole target uneditable,
                            // so the file is rejected before it is read.
                            foreach (Si538xPLLConfig pll in Base_Design.Meta.Assigned_PLLs(true, true))
                            {
                                Si538xPLLConfig pll_current = pll;
                                if (pll_current != pll_involved && pll_current.Assigned_Inputs.Any(i => i.Is_Assigned_To_PLL(target.Index)))
                                {
                                    shared_input_w_another_PLL = true;
                                    break;
                                }
                            }

                            if (shared_input_w_another_PLL) throw new XLogicException(SR.Frequency_Plans_PLL_Inputs_Not_Editable(pll_involved.Name));
                        }
                    }

                    // Counts every physical line, blank ones included, so error messages point at
                    // the real line in the file.
                    int line_number = 0;
                    {
                        IList<string> line_data = File.ReadAllLines(Plan_Files[target.ID]);
                        bool header_line_scrubbed = false;

                        // Per-line errors gather here; they are only raised together after the
                        // whole file has been read.
                        PelsaRel<string> errors = new PelsaRel<string>();

                        // Plans are keyed by the number in the first column, so rows for one plan
                        // may appear anywhere in the file and in any order.
                        Dictionary<int, AltPlan> plans = new Dictionary<int, AltPlan>();
                        List<AltPlan> plans_list;

                        foreach (string line_str in line_data)
                        {
                            line_number++;

                            // Blank or whitespace-only lines are ignored everywhere, so the header
                            // only needs to be the first non-blank line.
                            if (Regex.IsMatch(line_str, @"^\s*$")) continue; // skip white space only lines

                            if (!header_line_scrubbed)
                            {
                                // The header must match exactly apart from letter case, with no
                                // extra spaces; a wrong header throws at once instead of being
                                // collected.
                                if (!line_str.Equals("Number,ClockName,FrequencyExpression", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    throw new XLogicException(SR.Plan_File_Wrong_Columns(line_str));
                                }
                                header_line_scrubbed = true;
                            }
                            else
                            {
                                // Every message for this row starts with this prefix, which holds
                                // the line number and the row's text.
                                string suffix = SR.Plan_File_Error_On_Line(line_number) + line_str + "\"";

                                string[] splitted = line_str.Split(',');

                                // A comma inside the frequency expression gives more than three
                                // fields, so such rows are rejected.
                                if (splitted.Length != 3) // Allows no commas in clock expression
                                {
                                    errors.Add(suffix + SR.Plan_File_Has_Too_Many_Or_Too_Few_Commas);
                                    continue;
                                }

                                int plan_num;

                                // Both non-numeric text and values out of int range land in the
                                // catch and are recorded as a bad number.
                                try { plan_num = int.Parse(splitted[0], System.Globalization.CultureInfo.InvariantCulture); }
                                catch { errors.Add(suffix + SR.Plan_File_Target_Bad_Number); continue; }

                                // Plan numbers start at 1; zero and negative numbers are rejected.
                                if (plan_num <= 0)
                                {
                                    errors.Add(suffix + SR.Plan_File_Alt_Plan_Bad_Number);
                                    continue;
                                }

                                // A plan is created the first time its number is seen and reused
                                // for later rows.
                                if (!plans.ContainsKey(plan_num)) plans[plan_num] = new AltPlan(plan_num, target);

                                AltPlan plan = plans[plan_num];

                                // The item or clock name is upper-cased before lookup; the
                                // frequency expression is passed on unchanged.
                                string edit_target = splitted[1].ToUpper(), freq_expr = splitted[2];

                                // Names are tried in a fixed order, input config items first, then
                                // PLL items, then clock names, so a name matching an item is never
                                // treated as a clock.
                                if (Si538xInputConfigEdit.Is_Supported_Item(edit_target))
                                {
                                    if (target.Type == EditTargetType.NDivider)
                                    {
                                        errors.Add(suffix + SR.Plan_File_Target_Invalid_Item_To_Edit_NDivider);
                                        continue;
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // The edit's constructor does its own validation, and
                                            // any exception message it throws becomes this row's
                                            // error.
                                            plan.Input_Config_Edits.Add(new Si538xInputConfigEdit(Base_Design, target.Index, edit_target, freq_expr));
                                        }
                                        catch (Exception e)
                                        {
                                            errors.Add(suffix + e.Message);
                                            continue;
                                        }
                                    }
                                }
                                else if (Si538xPLLEdit.Is_Supported_Item(edit_target))
                                {
                                    if (target.Type == EditTargetType.NDivider)
                                    {
                                        errors.Add(suffix + SR.Plan_File_Target_Invalid_Item_To_Edit_NDivider);
                                        continue;
                                    }
                                    else
                                    {
                                        try
                                        {
                                            plan.PLL_Edits.Add(new Si538xPLLEdit(Base_Design, target.Index, edit_target, freq_expr));
                                        }
                                        catch (Exception e)
                                        {
                                            errors.Add(suffix + e.Message);
                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    // Looks the name up among the design's inputs and outputs;
                                    // null means no clock has that name.
                                    IClockIndexedConfig clock_target = Base_Design.Meta.Input_Or_Output(edit_target);
                                    if (clock_target == null)
                                    {
                                        errors.Add(suffix + SR.Plan_File_Unknown_Clock_Name(edit_target));
                                        continue;
                                    }

                                    // A clock in SKIP mode cannot be turned on by a plan, so
                                    // editing it is rejected.
                                    if (clock_target.Mode == ClockConfigMode.SKIP)
                                    {
                                        errors.Add(suffix + SR.Frequency_Plans_Cannot_Change_Clock_Skip_State(edit_target));
                                        continue;
                                    }

                                    // The expression is parsed only to check it. On failure the
                                    // error is recorded and the edit is still built, but any
                                    // recorded error makes the whole file throw at the end.
                                    try { RationalFraction num_check = TimingUtils.Parse_Fraction_Expression(freq_expr, true); }
                                    catch (Exception e)
                                    {
                                        errors.Add(suffix + SR.Frequency_Plans_Invalid_Freq_Expression(freq_expr, e.Message.Replace(Environment.NewLine, "")));
                                    }
                                    // Every clock edit is put in USER mode with the expression
                                    // text as written.
                                    Si538xClockEdit clk_edit = new Si538xClockEdit
                                    {
                                        Clock_Name = edit_target,
                                        Freq_Expression = freq_expr,
                                        Mode = ClockConfigMode.USER
                                    };

                                    Si538xClockInputConfig clk_in = clock_target as Si538xClockInputConfig;
                                    if (clk_in != null)
                                    {
                                        // Input clocks cannot be edited for an N divider target,
                                        // so every later input check runs only for DSPLL targets.
                                        if (target.Type == EditTargetType.NDivider)
                                        {
                                            errors.Add(suffix + SR.Frequency_Plans_Clock_Is_Input_For_NDivider_Edit, Base_Design.Part_Name);
                                            continue;
                                        }

                                        if (!clk_in.Is_Assigned_To_PLL(target.Index))
                                        {
                                            errors.Add(suffix + edit_target + " is not assigned to " + pll_involved.Name);
                                            continue;
                                        }

                                        // Even an input assigned to this PLL is refused when the
                                        // PLL shares inputs with another PLL.
                                        if (Base_Design.Meta.PLL_Shares_Input_With_Another_PLL(target.Index))
                                        {
                                            errors.Add(suffix + SR.Frequency_Plans_PLL_Shares_Input(pll_involved.Name) + edit_target + "\".");
                                            continue;
                                        }

                                        // Each input may be edited at most once per plan; the
                                        // second row naming it is the one reported.
                                        if (plan.Input_Clock_Edits.Any(e => e.Clock_Name == clk_in.Name))
                                        {
                                            errors.Add(suffix + edit_target + ": target frequency cannot be altered more than once per alternative plan, such as the one numbered " + plan_num.ToString());
                                        }
                                        else
                                        {
                                            plan.Input_Clock_Edits.Add(clk_edit);
                                        }
                                    }
                                    else
                                    {
                                        Si538xClockOutputConfig clk_out = clock_target as Si538xClockOutputConfig;
                                        if (clk_out == null)
                                        {
                                            errors.Add(suffix + edit_target + " appears to be neither an input nor an output, which is impossible.");
                                            continue;
                                        }

                                        // For a DSPLL target the output must be driven by that
                                        // PLL; for an N divider target it must use that divider.
                                        if (target.Type == EditTargetType.DSPLL && clk_out.PLL_Index != target.Index)
                                        {
                                            errors.Add(suffix + edit_target + " is not assigned to " + pll_involved.Name);
                                            continue;
                                        }

                                        if (target.Type == EditTargetType.NDivider && clk_out.N_Divider != target.Index)
                                        {
                                            errors.Add(suffix + edit_target + " is not assigned to N divider " + target.Index.ToString());
                                            continue;
                                        }

                                        // Same once-per-plan rule as for inputs; the first edit of
                                        // the output is kept.
                                        if (plan.Output_Clock_Edits.Any(e => e.Clock_Name == clk_out.Name))
                                        {
                                            errors.Add(suffix + edit_target + ": target frequency cannot be altered more than once per alternative plan, such as the one numbered " + plan_num.ToString());
                                        }
                                        else
                                        {
                                            plan.Output_Clock_Edits.Add(clk_edit);
                                        }
                                    }
                                }
                            }
                        }

                        // Plans are ordered by number so the checks below and the stored list run
                        // from plan 1 upward.
                        plans_list = plans.Values.OrderBy(p => p.Number).ToList();

                        // Checks on the whole file run only when every row parsed cleanly.
                        if (errors.Length == 0)
                        {
                            if (plans_list.Count == 0)
                                errors.Add(SR.Plan_File_No_Frequencies_Targeted);

                            // Plan numbers are distinct and positive, so the highest one equals
                            // the count only when they run 1..n with no gap. For example, plans 1,
                            // 2 and 4 give a count of 3 and a highest number of 4, which is
                            // reported.
                            if (plans_list.Count > 0 && plans_list.Last().Number != plans_list.Count)
                                errors.Add(SR.Plan_File_Missing_Alt_Plan_Numbers);

                            // The outputs in scope are those assigned to the targeted PLL, or the
                            // outputs whose N divider is the targeted one.
                            List<Si538xClockOutputConfig> Outputs = target.Type == EditTargetType.DSPLL ? Base_Design.Meta.Assigned_Outputs(target.Index).ToList() : Base_Design.Config.Outputs.Items.Where(o => o.N_Divider == target.Index).ToList();
                            // N divider targets have no inputs in scope, so their input count is
                            // zero.
                            int Inputs_Count = target.Type == EditTargetType.DSPLL ? Base_Design.Meta.Assigned_Inputs(target.Index, true).Count() : 0;

                            foreach (AltPlan plan in plans_list)
                            {
                                // This compares only counts, not names. A plan that edits some
                                // outputs but not all is an error, while a plan that edits none
                                // gets an edit for every output in scope.
                                if (plan.Output_Clock_Edits.Count != Outputs.Count) // Not definitive, but will catch most cases.
                                {
                                    if (plan.Output_Clock_Edits.Count > 0) errors.Add(SR.Plan_File_Fewer_Clocks_Edited(target.Name, plan.Number, target.Type_Label, target.Type_Label));
                                    else
                                    {
                                        // Assume all outputs unchanged

                                        foreach (Si538xClockOutputConfig clock in Outputs)
                                        {
                                            // Keeps each output at its current frequency, written
                                            // as a Hz string with up to 16 digits.
                                            Si538xClockEdit edit = new Si538xClockEdit
                                            {
                                                Clock_Name = clock.Name,
                                                Freq_Expression = clock.Frequency.ToFreqString(RationalFraction.FormatMode.POINT_OH_HERTZ, RationalFraction.HOL.Hertz, 16),
                                                Mode = ClockConfigMode.USER
                                            };
                                            plan.Output_Clock_Edits.Add(edit);
                                        }
                                    }
                                }
                                // Inputs get no fill-in: a plan may edit none of them or all of
                                // them, but editing only some is an error.
                                if (plan.Input_Clock_Edits.Count != Inputs_Count)
                                {
                                    if (plan.Input_Clock_Edits.Count > 0) errors.Add(SR.Plan_File_Fewer_Clocks_Edited(target.Name, plan.Number, target.Type_Label, target.Type_Label));
                                }
                                // PLL items must come in pairs within a plan: NPR needs NPRNUM and
                                // NPRNUM needs NPR, and likewise DEN needs DENNUM and DENNUM needs
                                // DEN.
                                if (plan.PLL_Edits.Any(p => p.ID == Si538xPLLEditID.NPR))
                                {
                                    if (plan.PLL_Edits.All(p => p.ID != Si538xPLLEditID.NPRNUM))
                                        errors.Add(SR.Plan_File_Denominator_Without_Multiplier(plan.Number));
                                }
                                if (plan.PLL_Edits.Any(p => p.ID == Si538xPLLEditID.NPRNUM) && plan.PLL_Edits.All(p => p.ID != Si538xPLLEditID.NPR))
                                {
                                    errors.Add(SR.Plan_File_Multiplier_Without_Denominator(plan.Number));
                                }
                                if (plan.PLL_Edits.Any(p => p.ID == Si538xPLLEditID.DEN))
                                {
                                    if (plan.PLL_Edits.All(p => p.ID != Si538xPLLEditID.DENNUM))
                                        errors.Add(SR.Plan_File_Denominator_Without_Multiplier_DSPLL(plan.Number));
                                }
                                if (plan.PLL_Edits.Any(p => p.ID == Si538xPLLEditID.DENNUM) && plan.PLL_Edits.All(p => p.ID != Si538xPLLEditID.DEN))
                                {
                                    errors.Add(SR.Plan_File_Multiplier_Without_Denominator_DSPLL(plan.Number));
                                }
                            }
                        }

                        // Repeated messages are removed, and the rest are joined one per line
                        // under a heading that names the target.
                        if (errors.Length > 0)

                            throw new Exception(SR.Plan_File_XXX_At_Least_One_Error_String(target.Name) + Environment.NewLine + string.Join(Environment.NewLine, errors.Distinct()));

                        // A file's plans are stored only when it has no errors, replacing any
                        // earlier entry for the same target.
                        All_Plans[target.ID] = plans_list;
                    }
                }
            }
        }
    }
}
