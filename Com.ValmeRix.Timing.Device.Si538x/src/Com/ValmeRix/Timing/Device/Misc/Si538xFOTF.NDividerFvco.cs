/*
 * Builds a combined design from a clone of the base design by adding an output and, in some DCO
 * schemes, an N divider for each alt plan that passes verification, then computes one plan for
 * that combined design. The realized PLL frequency is then pinned as both limits of the base
 * design's planner, and the base plan is recomputed. A device model built from the recomputed base
 * design takes its used N dividers and has the PIBYP bits of the edited targets cleared, and the
 * resulting byte is stored as a setting override. Two helpers format a frequency and add report
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Managers;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Free.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.Planners;
using ElapsedStopwatch = Com.ValmeRix.Timing.Misc.AutoStopwatch;


namespace Com.ValmeRix.Timing.Device.Misc
{
    public partial class Si538xFOTF
	{
	void Setup_Design_With_FOTF()
	{
        Log_Block("Setup_Design_With_FOTF");
        /* Work on a copy of the design.  Every verified alt plan adds its own output clocks and
         * N-divider to the copy, so that the planner can find one PLL frequency for all of them. */
        Si538x.Data.Si538xDesign design = Base_Design.Clone();
        // The lowest-max-spurs priority is set on the copy only; the base design keeps its own
        // priority.
        design.Config.Planner_Priority.Mode = Si538xPlannerPriority.ModeID.LowestMaxSpurs;
        design.Is_FOTF_Franken_Design = true;
        foreach (Si538xClockOutputConfig outcfg in design.Meta.Assigned_Outputs())
        {
            // Existing outputs start at plan number 0, and outputs added below carry their alt
            // plan's number.
            outcfg.Alt_Plan_Number = 0;
        }
        // Outputs added for accepted plans are assigned N divider indexes after the existing ones:
        // with a maximum of 5, the first accepted plan's outputs use divider 5 and the next plan's
        // use 6.
        int nx = (int)Base_Design.Meta.Max_Num_N_Dividers;
        List<EditTarget> ID_or_RN_clk_list =
            this.All_Plans.Keys.Select(x => new EditTarget(x)).Where(x => x.Type != EditTargetType.PIBYP).ToList();
        PlanSampler vff = new PlanSampler(this, ID_or_RN_clk_list, Max_Plans_To_Determine_Nx_Fvco);
        foreach (EditTarget edit_just_target in ID_or_RN_clk_list)
        {
            foreach (AltPlan acceptable_alt_plan in this.All_Plans[edit_just_target.ID])
            {
                if (vff.Verify_FOTF_Combination(acceptable_alt_plan) == true)
                {
                    Log.BREAKPOINT(string.Format("Acceptable combination found. {0}. Plan Number {1}", acceptable_alt_plan.Target.Name, acceptable_alt_plan.Number));
                    // An N divider node is added only when the target is an N divider and the DCO
                    // scheme is N or MOuter; nx still advances for every accepted plan.
                    if (edit_just_target.Type == EditTargetType.NDivider)
                        if (Base_Design.Meta.DCO_Scheme == Si538xDCOScheme.N ||
                            (edit_just_target.Type == EditTargetType.NDivider && Base_Design.Meta.DCO_Scheme == Si538xDCOScheme.MOuter))
                        {
                            this.New_Node_N_Divider(design, edit_just_target.Index);
                        }
                    foreach (Si538xClockEdit edit_clock in acceptable_alt_plan.Output_Clock_Edits)
                    {
                        Si538xClockOutputConfig out_cfg = this.New_Node_Output(design);
                        design.Meta.Enable_Output(out_cfg.Index, edit_clock.Freq_Expression);
                        out_cfg.N_Divider = nx;
                        out_cfg.Alt_Plan_Number = acceptable_alt_plan.Number;
                        // The base clock is looked up by the edit's clock name among the copy's
                        // outputs.
                        out_cfg.Alt_Plan_Base_Clock = design.Config.Outputs[edit_clock.Clock_Name];
                    }
                    nx += 1;
                }
            }
        }
        /* Compute the plan of the combined design, then force the PLL frequency of the original
         * design to the realized one and recompute it.  Finally clear the bypass bits of the edited
         * targets and store them as a setting override. */
        design.Plan = null;
        // Any planning failure is rethrown with an FOTF message, keeping the original as the inner
        // exception.
        try
        {
            ElapsedStopwatch stopwatch = new ElapsedStopwatch(true);
            design.Compute_Freq_Plan();
            Log.BREAKPOINT("-- END Si538x FOTF Exhaustive, {0}", stopwatch.Elapsed);
        }
        catch (Exception _exc)
        {
            throw new Exception(
                "FOTF Compute_Freq_Plan Exception", _exc
                );
        }
        Log_Block("Compute_Plan");
        // This Fvco comes from the combined copy's plan, not from the base design.
        RationalFraction Realized_PLL_Freq = design.Plan.Fvco;
        Base_Design.Planner_Config.Set_Frac(Si538xFreqPlannerPropertyID.Fvco_Min, Realized_PLL_Freq);
        Base_Design.Planner_Config.Set_Frac(Si538xFreqPlannerPropertyID.Fvco_Max, Realized_PLL_Freq);
        Log_Block("Recomputing Settings");
        Base_Design.Compute_Freq_Plan();
        Si538xEasyDUT test_dut = new Si538xEasyDUT(Base_Design);
        // Every divider index up to the maximum is visited, but only used dividers are written,
        // each with its own DCO-enabled flag.
        for (int i = 0; i < Base_Design.Meta.Max_Num_N_Dividers; i++)
        {
            NDivider N = Base_Design.Plan.N[i];
            if (N.Is_Used)
                test_dut.Set_N_Divider(i, N.Value,     Base_Design.Meta.Is_DCO_Enabled(i));
        }
        foreach (EditTargetID edit_target_ in Plan_Files.Keys)
        {
            EditTarget edit_target = new EditTarget(edit_target_);
            // Each edit target's index selects which PIBYP bit is set to 0.
            test_dut.Set_Bit(global::Si5380Field.ID_OID_PIBYP, edit_target.Index, 0);
        }
        // The field value is cast to a byte, so only its low 8 bits are kept.
        byte oidpibypbits = (byte)test_dut.Settings[global::Si5380Field.ID_OID_PIBYP].Value;
        Base_Design.Setting_Overrides.Add(global::Si5380Field.ID_OID_PIBYP.ToString(), oidpibypbits, DUTSettingOverrideTarget.WRITE_ALL_PAGES);
    }

    private string Freq_WS(RationalFraction Freq)
    {
        // Frequencies print as exact fractions in Hz with a unit prefix, using 16 digits.
        return Freq.ToFreqString(RationalFraction.FormatMode.FractionExactDigitsWithPrefix, RationalFraction.HOL.HZ, 16);
    }
    private void Log_Rows(ReportTable table, IEnumerable<ReportEntry> entries)
    {
        foreach (ReportEntry a in entries)
        {
            ReportTableRow R = new ReportTableRow();
            R.Add_Cell("{0}", a.Name);
            R.Add_Cell("{0}", a.Value);
            // The "P0" column appears only when more than one PLL is available, so the row width
            // depends on the PLL count.
            if (Base_Design.Meta.Num_PLLs_Avail > 1)
                R.Add_Cell("P0");
            table.Add_Row(R);
        }
    }
}
}
