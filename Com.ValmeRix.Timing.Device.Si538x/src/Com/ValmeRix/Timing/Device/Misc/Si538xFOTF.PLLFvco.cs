using System;
using System.Linq;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Text;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Misc {
    /// <summary>
    /// This class provides support to simplify initial design process for Si538x Franken designs that use the FOTF plan option. This addresses
    /// a special case: If any PLL in the design uses the FOTF plan, then the initial pass at freqency planning will not determine Fvco.  To improve
    /// planning efficiency, this process then tests each PLL that may be able to support FOTF to determine a frequency for Fvco that would
    /// allow all other PLLs to obtain alternate configurations.  It determines the achievable alternate configurations and factors those
    /// into the final Fvco selection.  FOTF requirements include placing the Fvco core in low-jitter mode.
    /// </summary>
    public partial class Si538xFOTF {

        /// <summary>
        /// This copies the main design for basic structure and then computes the possibilities required for FOTF, including determining the Fvco for
        /// all FOTF-assigned PLLs.
        /// </summary>
        void Compute_Fvco() {
            // Only PLLs that use the alternate-plan option are named here; the planning below runs
            // on a clone so the main design stays untouched until Fvco and Fpfd are known.
            Progress_Message(XDFStrings.Auto74, String.Join(",", from pll in Base_Design.Config.PLLs where PLL_Uses_FOTF(pll) select pll.Name), XDFStrings.Auto75);
            var
                designCopy = Base_Design.Clone();
            designCopy.Is_FOTF_Franken_Design = true;
            // Reset every output and PLL in the copy to plan zero so that the base configuration
            // is what the alternate plans are added against.
            foreach (var clockConfig in designCopy.Meta.Assigned_Outputs()) clockConfig.Alt_Plan_Number = 0;
            foreach (var pll in designCopy.Meta.Assigned_PLLs(true, true)) pll.Alt_Plan_Number = 0;
            // Targets that allow free-run are left out, so only PLLs that cannot free-run get
            // alternate plans tested here.
            var
                targets = (from eid in All_Plans.Keys
                select new EditTarget(eid))
                .Where((check) => !(check.Free_Run_Allowed)).ToList();
            var
                fvcoTester = new FvcoTester(this, targets,
                    Max_Plans_To_Determine_PLL_Fvco);
            foreach (var edit_target in targets) {
                var target_to_find = edit_target.Index;
                foreach (var alt_plan in All_Plans[edit_target.ID]) {
                    // A plan that fails the Fvco test is skipped and adds no extra PLL or outputs
                    // to the copy.
                    if (fvcoTester.Get_Fvco_From_Testing(alt_plan) is false) {
                        continue;
                    }
                    Log.Progress(String.Format(XDFStrings.Auto76, alt_plan.Target.Name, alt_plan.Number));
                    var
                        altPLL = Create_PLL_Config_From_Design(designCopy);
                    altPLL.Alt_Plan_Number = alt_plan.Number;
                    // Each alternate plan becomes an extra PLL in the copy, tied back to its base
                    // PLL and given the same assigned inputs and free-run setting.
                    altPLL.Alt_Plan_Base_PLL = designCopy.Config.PLLs[target_to_find];
                    foreach (var input in designCopy.Meta.Assigned_Inputs(target_to_find, true)) {
                        var
                            inputPhysical = input;
                        altPLL.Inputs[inputPhysical.Index] .Assigned = true;
                    }
                    altPLL.Free_Run_Enable = Base_Design.Config.PLLs[target_to_find] .Free_Run_Enable;
                    foreach (var clock_edit in alt_plan.Output_Clock_Edits) {
                        var
                            clockConfig = Create_Config_From_Design(designCopy);
                        designCopy.Meta.Enable_Output(clockConfig .Index, clock_edit .Freq_Expression, altPLL .Index);
                        clockConfig.Alt_Plan_Number = alt_plan.Number;
                        clockConfig.Alt_Plan_Base_Clock = designCopy.Config.Outputs[clock_edit.Clock_Name];
                        // An alternate output whose frequency comes out as 1 Hz stops the whole
                        // process, naming the target and plan number.
                        if (RationalFraction.KA(clockConfig.Frequency, RationalFraction.OA(1))) throw new Exception(String.Format(XDFStrings.Auto77, edit_target.Name, alt_plan.Number));
                    }
                }
            }
            try {
                var
                    sw = new AutoStopwatch(true);
                // Planning the copy with every alternate PLL present yields a single Fvco that all
                // of them can share.
                designCopy.Compute_Freq_Plan();
                Log.Progress(XDFStrings.Auto78, sw.Elapsed);
            } catch(Exception e1) {
                throw new Exception(XDFStrings.Auto79, e1);
            }

            Progress_Message(XDFStrings.Auto80);
            // The array is rebuilt on each call, so entries for PLLs that are skipped below stay
            // null.
            Base_Design.Fpfd_Set_By_PLL = new RationalFraction[Base_Design.Meta.Num_PLLs_Avail];
            foreach ( var pll in Base_Design.Config.PLLs) {
                var
                    physical_pll = pll;
                if (PLL_Set_For_Fvco_Determine(physical_pll.Index) is false) {
                    continue;
                }
                // Fpfd is fixed only for a PLL that shares an input with another PLL; any other
                // PLL keeps no fixed value.
                if (Base_Design.Meta.PLL_Shares_Input_With_Another_PLL(physical_pll.Index)) {
                    var
                        fpfd = designCopy.Plan.Fpfd[physical_pll.Index];
                    Progress_Message(XDFStrings.Auto81, physical_pll.Name, DeviceExtensionMethods.ToFreqString(fpfd, RationalFraction.FormatMode.Engineering, RationalFraction.HOL.HOL_Hertz, 16));
                    Base_Design.Fpfd_Set_By_PLL[physical_pll.Index] = fpfd;
                } else {
                    Progress_Message(XDFStrings.Auto82, physical_pll.Name);
                }
            }
            // Fvco and the per-PLL Fpfd must both be set on the main design before it is planned
            // again, or the rerun would not match the copy.
            Base_Design.Planner_Config.Set_Frac(Si538xFreqPlannerPropertyID.Fvco_Set, designCopy.Plan.Fvco);
            Progress_Message(XDFStrings.Auto83);
            Base_Design.Compute_Freq_Plan();
            
            // Setting overrides are added for every PLL, not just those that use alternate plans;
            // each PLL gets one setting forced to 1 and another to 0.
            foreach ( var pll in Base_Design.Config.PLLs) {
                Base_Design.Setting_Overrides.Add(XDFStrings.Auto84 + pll.Name + XDFStrings.Auto85, 1ul, DUTSettingOverrideTarget.VALUE);
                Base_Design.Setting_Overrides.Add(XDFStrings.Auto84 + pll.Name + XDFStrings.Auto87, 0ul, DUTSettingOverrideTarget.VALUE);
            }
        } //Compute_Fvco

    } // class Si538xFOTF

} // namespace
