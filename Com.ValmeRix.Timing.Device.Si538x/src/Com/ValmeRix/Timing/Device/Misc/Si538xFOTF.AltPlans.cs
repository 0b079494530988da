/*
 * Models what the on-the-fly frequency plan editing can change (a DSPLL or an N divider), the
 * alternate plans built for each such target, and the logic that samples, compares and reports
 * those plans. An EditTarget is derived from an EditTargetID, and All_Plans, indexed by that ID,
 * holds each target's AltPlan list in plan order. PlanSampler walks those lists to pick which
 * plans are sampled, keeping one running count across every target it is asked about.
 * Generate_Performance_Report lines up the base design with each plan's design and writes
 * per-target files named from Run_Folder_Prefix. Compute_Max_Nx rewrites an N-divider plan's N,
 * Fid and R values from the solver, and the nested class c caches the delegates these queries use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Common1;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using A;

namespace Com.ValmeRix.Timing.Device.Misc
{
    public partial class Si538xFOTF
    {
        /// <summary>
        /// Immutable description of one editable resource, with every field fixed by the
        /// constructor from the ID alone, so two targets built from the same ID carry equal values.
        /// </summary>
        public class EditTarget
        {
            public readonly EditTargetType Type;

            public readonly EditTargetID ID;

            public readonly int Index;

            public readonly string Name;

            public readonly string Index_String;

            public readonly string Type_Label;

            /// <summary>Whether the target may run free of an input: the code states it for none.</summary>
            public bool Free_Run_Allowed => false;

            /// <summary>
            /// The numeric value of the ID picks both kind and index: values 0 to 9 are DSPLLs
            /// whose index is the value itself, and values from 10 up are N dividers whose index is
            /// the value minus 10.
            /// </summary>
            public EditTarget(EditTargetID id)
            {
                // Values outside the enum throw before any field is set, so no partly built target
                // can exist.
                if (!Enum.IsDefined(typeof(EditTargetID), id))
                {
                    throw new Exception(A.XDF.ZZ(306322));
                }
                this.ID = id;
                int num = unchecked((int)id);
                // Example: an ID of value 3 becomes a DSPLL with Index 3 and an Index_String from
                // TimingUtils.PLL_Name, while value 12 falls through to the N-divider branch with
                // Index 2.
                if (num < 10)
                {
                    this.Type = EditTargetType.DSPLL;
                    this.Index = num;
                    this.Type_Label = A.XDF.ZZ(105106);
                    // The DSPLL name joins the type label with the PLL name rather than the raw
                    // number, so Name and Index_String can differ from Index.ToString().
                    this.Index_String = TimingUtils.PLL_Name(this.Index, false);
                    this.Name = A.XDF.ZZ(105106) + this.Index_String;
                    return;
                }
                // Reached only for values of 10 or more; the N-divider Index_String is the plain
                // decimal index.
                this.Type = EditTargetType.NDivider;
                this.Index = num - 10;
                this.Index_String = this.Index.ToString();
                this.Type_Label = A.XDF.ZZ(306355);
                this.Name = A.XDF.ZZ(105117) + this.Index.ToString();
            }
        }

        /// <summary>
        /// Maps each edit target to its alternate plans. Generate_Performance_Report and PlanSampler
        /// treat the list order as the plan order, with the first and last entries handled specially
        /// by PlanSampler.
        /// </summary>
        public class PlanDictionary : Dictionary<EditTargetID, List<Si538xFOTF.AltPlan>>
        {
            public PlanDictionary()
            {
            }
        }

        /// <summary>
        /// One candidate configuration for a target: Number and Target never change after
        /// construction, while Design is a public field that callers set and reuse.
        /// </summary>
        public class AltPlan
        {
            /// <summary>
            /// Compute_Max_Nx and Generate_Performance_Report read this design; Compute_Max_Nx
            /// changes its plan in place.
            /// </summary>
            public Si538xDesign Design;

            public readonly int Number;

            public readonly Si538xFOTF.EditTarget Target;

            /// <summary>
            /// The edit lists start empty rather than null, so callers can add to them or enumerate
            /// them without a null check.
            /// </summary>
            public List<Si538xClockEdit> Output_Clock_Edits = new List<Si538xClockEdit>();

            public List<Si538xClockEdit> Input_Clock_Edits = new List<Si538xClockEdit>();

            public List<Si538xInputConfigEdit> Input_Config_Edits = new List<Si538xInputConfigEdit>();

            public List<Si538xPLLEdit> PLL_Edits = new List<Si538xPLLEdit>();

            /// <summary>The plan's routes as the report lists them: the code fills in none.</summary>
            public string[] Routes = new string[0];

            public AltPlan(int plan_number, Si538xFOTF.EditTarget target)
            {
                this.Number = plan_number;
                this.Target = target;
            }
        }

        private partial class PlanSampler
        {
            /// <summary>
            /// Supplies All_Plans, which both the constructor and Is_Sampled index by target ID; a
            /// target missing from it raises KeyNotFoundException.
            /// </summary>
            private readonly Si538xFOTF owner;
            /// <summary>
            /// Number of middle plans between samples; the first and last plan of each target do
            /// not take part in this count.
            /// </summary>
            private int interval;

            /// <summary>
            /// Runs on across all targets rather than resetting for each one, so sampling spacing
            /// continues from one target's list into the next.
            /// </summary>
            private int counter;

            /// <summary>
            /// The interval is the total plan count of the given targets divided by steps, rounded
            /// up. Example: 25 plans and 10 steps give 2.5, which rounds to 3, so every third
            /// middle plan is sampled. A steps value of 0 makes the division infinite, and
            /// Convert.ToInt32 then throws OverflowException.
            /// </summary>
            public PlanSampler(Si538xFOTF owner, IEnumerable<Si538xFOTF.EditTarget> targets, int steps)
            {
                this.owner = owner;
                int count = targets.SelectMany<Si538xFOTF.EditTarget, Si538xFOTF.AltPlan>((Si538xFOTF.EditTarget target) => owner.All_Plans[target.ID]).Count<Si538xFOTF.AltPlan>();
                this.interval = Convert.ToInt32(Math.Ceiling((double)count / (double)steps));
                this.counter = 0;
            }

            /// <summary>
            /// The first and last plan of a target's list are always sampled and leave the counter
            /// unchanged; every other plan advances the counter and is sampled when the counter
            /// reaches a multiple of the interval. A one-plan list matches both checks and is
            /// sampled.
            /// </summary>
            public bool Is_Sampled(Si538xFOTF.AltPlan plan)
            {
                // Matching is by reference, so a plan only counts as first or last if it is the
                // very object stored in All_Plans.
                if (!object.ReferenceEquals(plan, this.owner.All_Plans[plan.Target.ID].First<Si538xFOTF.AltPlan>()) && !object.ReferenceEquals(plan, this.owner.All_Plans[plan.Target.ID].Last<Si538xFOTF.AltPlan>()))
                {
                    this.counter++;
                    return this.counter % this.interval == 0;
                }
                return true;
            }
        }

        /// <summary>
        /// Writes the comparison outputs for one target: a summary sheet (or, for a DSPLL, the call
        /// on FileAndStreamHelpers instead), one sheet per design, a settings sheet, and a text file. All file names
        /// start from the run folder prefix plus the target name.
        /// </summary>
        private void Generate_Performance_Report(IList<Si538xFOTF.AltPlan> plans, Si538xFOTF.EditTarget target)
        {
            ELL eLL;
            // ext is the shared stem for every file this method writes; str adds the suffix for
            // the summary output.
            string ext = this.Run_Folder_Prefix + target.Name + A.XDF.ZZ(105297);
            string str = ext + A.XDF.ZZ(112357);
            List<Si538xDesign> list = new List<Si538xDesign>()
			{
				this.Base_Design
			};
            // The base design sits at position 0 and each plan's design follows in plan order, so
            // position i in si538xDesigns, and in each value list from Compare, is the i-th plan
            // for i from 1 up.
            list.AddRange(Enumerable.Select<Si538xFOTF.AltPlan, Si538xDesign>(plans, Si538xFOTF.c.PZ ?? (Si538xFOTF.c.PZ = new Func<Si538xFOTF.AltPlan, Si538xDesign>(Si538xFOTF.c.WZ.VA))));
            List<Si538xDesign> si538xDesigns = list;
            DesignComparer.CompareResult compareResult = DesignComparer.Compare(si538xDesigns);
            // Both tables get two header cells and then, in the loop below, one row per plan
            // labelled with plan.Number.
            MultiLineText registerTable = new MultiLineText(new string[] { A.XDF.ZZ(112309), A.XDF.ZZ(112324) });
            MultiLineText settingTable = new MultiLineText(new string[] { A.XDF.ZZ(112333), A.XDF.ZZ(112324) });
            foreach (Si538xFOTF.AltPlan plan in plans)
            {
                string str2 = A.XDF.ZZ(112348) + plan.Number.ToString();
                registerTable.Add(new string[] { str2 });
                settingTable.Add(new string[] { str2 });
            }
            // Fixed and variable settings both come from the base design and the compare result,
            // so every sheet below uses the same lists.
            List<RegisterScriptWrite> list1 = this.Get_Fixed_Settings(this.Base_Design, target, compareResult.Settings);
            List<RegisterScriptWrite> registerOnlySettings = this.Get_Variable_Settings(this.Base_Design, target, compareResult.Settings);
            // DSPLL targets hand the summary path to FileAndStreamHelpers; only N-divider targets
            // build the summary sheet here.
            if (target.Type == Si538xFOTF.EditTargetType.DSPLL)
            {
                FileAndStreamHelpers.GZ(str);
            }
            else
            {
                eLL = ELL.AA(str);
                eLL.BA(A.XDF.ZZ(107635) + target.Name + A.XDF.ZZ(112416), new object[0]);
                eLL.BA(A.XDF.ZZ(112473), new object[0]);
                this.Write_Control_Explanation(eLL, plans);
                eLL.UZ(registerTable);
                if (Enumerable.Any<RegisterScriptWrite>(list1))
                {
                    eLL.BA(A.XDF.ZZ(112476), new object[0]);
                    foreach (RegisterScriptWrite list11 in list1)
                    {
                        MultiLineText yYL = new MultiLineText();
                        yYL.WA(A.XDF.ZZ(108674), new object[] { list11.WZ });
                        foreach (Si538xDesign si538xDesign in si538xDesigns)
                        {
                            yYL.WA(A.XDF.ZZ(108689), new object[] { list11.ZZ });
                        }
                        eLL.UZ(yYL);
                    }
                }
                eLL.BA(A.XDF.ZZ(112525), new object[0]);
                // Only registers passing the cached predicate are listed; each row holds the
                // address and then one value per design, in list order.
                foreach (DesignComparer.RegisterInfo registerInfo in Enumerable.Where<DesignComparer.RegisterInfo>(compareResult.Registers, Si538xFOTF.c.XZ ?? (Si538xFOTF.c.XZ = new Func<DesignComparer.RegisterInfo, bool>(Si538xFOTF.c.WZ.WF))))
                {
                    MultiLineText yYL1 = new MultiLineText();
                    yYL1.WA(A.XDF.ZZ(108674), new object[] { registerInfo.Address });
                    foreach (byte? value in registerInfo.Values)
                    {
                        yYL1.WA(A.XDF.ZZ(108689), new object[] { value });
                    }
                    eLL.UZ(yYL1);
                }
                eLL.BA(A.XDF.ZZ(112568), new object[0]);
                foreach (RegisterScriptWrite registerOnlySetting in this.Get_Variable_Settings(this.Base_Design, target, compareResult.Settings))
                {
                    MultiLineText yYL2 = new MultiLineText();
                    yYL2.WA(A.XDF.ZZ(108674), new object[] { registerOnlySetting.WZ });
                    foreach (Si538xDesign si538xDesign1 in si538xDesigns)
                    {
                        yYL2.WA(A.XDF.ZZ(108689), new object[] { registerOnlySetting.ZZ });
                    }
                    eLL.UZ(yYL2);
                }
                eLL.NZ();
            }
            // One sheet per design, base first, so a run with n plans writes n + 1 sheets.
            for (int i = 0; i < si538xDesigns.Count; i++)
            {
                // Position 0 gets its own label; the others use a prefix plus the list position i,
                // which matches plan.Number only if plan numbers follow list order from 1.
                string str3 = (i == 0 ? A.XDF.ZZ(112619) : A.XDF.ZZ(112348) + i.ToString());
                eLL = ELL.AA(ext + A.XDF.ZZ(112638) + str3 + A.XDF.ZZ(112671));
                eLL.BA(A.XDF.ZZ(107635) + target.Name + A.XDF.ZZ(112680) + str3, new object[0]);
                eLL.BA(A.XDF.ZZ(112473), new object[0]);
                this.Write_Control_Explanation(eLL, plans);
                eLL.BA(A.XDF.ZZ(112473), new object[0]);
                Si538xDesign item = si538xDesigns[i];
                // Whether any plan has alternate routes is worked out over all plans, so every
                // sheet describes its design the same way.
                string str4 = this.Describe_Target(item, target, this.AnyAltRoutes(plans));
                // Regex.Split uses Environment.NewLine as the pattern, so text using a different
                // line ending stays on one line.
                this.Write_Lines(eLL, Regex.Split(str4, Environment.NewLine));
                // DSPLL sheets get an extra mask column in the header, matching the extra value
                // written per register below.
                if (target.Type == Si538xFOTF.EditTargetType.DSPLL)
                {
                    eLL.XZ(new object[] { A.XDF.ZZ(112309), A.XDF.ZZ(112719), A.XDF.ZZ(112730) });
                    eLL.BA(A.XDF.ZZ(112739), new object[0]);
                    eLL.BA(A.XDF.ZZ(112869), new object[0]);
                }
                else
                {
                    eLL.XZ(new object[] { A.XDF.ZZ(112309), A.XDF.ZZ(112719) });
                }
                if (Enumerable.Any<RegisterScriptWrite>(list1))
                {
                    eLL.BA(A.XDF.ZZ(112476), new object[0]);
                    this.Write_Registers(eLL, list1);
                }
                eLL.BA(A.XDF.ZZ(112525), new object[0]);
                foreach (DesignComparer.RegisterInfo registerInfo1 in Enumerable.Where<DesignComparer.RegisterInfo>(compareResult.Registers, Si538xFOTF.c.VZ ?? (Si538xFOTF.c.VZ = new Func<DesignComparer.RegisterInfo, bool>(Si538xFOTF.c.WZ.ZF))))
                {
                    MultiLineText yYL3 = new MultiLineText();
                    yYL3.WA(A.XDF.ZZ(108674), new object[] { registerInfo1.Address });
                    // Values[i] picks this sheet's design from the compare result by the same
                    // position used in si538xDesigns.
                    yYL3.WA(A.XDF.ZZ(108689), new object[] { registerInfo1.Values[i] });
                    if (target.Type == Si538xFOTF.EditTargetType.DSPLL)
                    {
                        // The mask starts with all eight bits set and loses the bits of every
                        // setting at this address that belongs to a different PLL. Example: a
                        // setting of another PLL with register mask 0x0F leaves 0xF0. Settings not
                        // tied to any PLL keep their bits.
                        int mask = 255;
                        foreach (Si538xRegmapSetting si538xRegmapSetting in item.Reg_Map.Settings_For_Address(registerInfo1.Address))
                        {
                            int? pLLIndexForSettingName = Si538xUtils.PLL_Index_For_Setting_Name(si538xRegmapSetting.Name);
                            if (pLLIndexForSettingName.HasValue)
                            {
                                int? nullable = pLLIndexForSettingName;
                                int zZ = target.Index;
                                // The HasValue test above already holds here, so this branch runs
                                // exactly when the setting's PLL index differs from the target
                                // index.
                                if (nullable.GetValueOrDefault() != zZ || !nullable.HasValue)
                                {
                                    // Masking works on one register per setting; a setting spread
                                    // over several registers stops the report with
                                    // NotSupportedException.
                                    if (si538xRegmapSetting.Registers.Count<Si538xRegmapRegister>() > 1)
                                    {
                                        throw new NotSupportedException();
                                    }
                                    Si538xRegmapRegister item1 = si538xRegmapSetting.Registers[0];
                                    mask &= ~item1.Mask;
                                }
                            }
                        }
                        yYL3.WA(A.XDF.ZZ(108689), new object[] { mask });
                    }
                    eLL.UZ(yYL3);
                }
                eLL.BA(A.XDF.ZZ(112568), new object[0]);
                // The variable settings computed before the loop are written on every design
                // sheet, so each sheet carries the same list.
                this.Write_Registers(eLL, registerOnlySettings);
                eLL.NZ();
            }
            // The settings sheet lists one row per setting that passes the cached predicate, named
            // with the base design's customer display name and followed by each design's value in
            // list order.
            eLL = ELL.AA(ext + A.XDF.ZZ(113001));
            eLL.BA(A.XDF.ZZ(107635) + target.Name + A.XDF.ZZ(113056), new object[0]);
            eLL.BA(A.XDF.ZZ(112473), new object[0]);
            this.Write_Control_Explanation(eLL, plans);
            eLL.UZ(settingTable);
            foreach (DesignComparer.SettingInfo settingInfo in Enumerable.Where<DesignComparer.SettingInfo>(compareResult.Settings, Si538xFOTF.c.NZ ?? (Si538xFOTF.c.NZ = new Func<DesignComparer.SettingInfo, bool>(Si538xFOTF.c.WZ.AF))))
            {
                MultiLineText yYL4 = new MultiLineText();
                string str5 = this.Base_Design.Reg_Map.Customer_Display_Name(this.Base_Design.Part_ID, settingInfo.Name);
                yYL4.Add(new string[] { str5 });
                foreach (ulong? nullable1 in settingInfo.Values)
                {
                    yYL4.WA(A.XDF.ZZ(113135), new object[] { nullable1 });
                }
                eLL.UZ(yYL4);
            }
            eLL.NZ();
            // File.WriteAllText replaces any existing file at this path with the text from
            // Build_Target_Report.
            File.WriteAllText(ext + A.XDF.ZZ(113148), this.Build_Target_Report(target, plans));
        }

        /// <summary>
        /// Works from the first output on the target's N divider to find an N through the solver,
        /// then asks the solver for the N, Fid and R values that serve all outputs on that divider
        /// at the base design's Fvco. It writes these into the plan's design and marks that plan as
        /// not needing recalculation. An N divider with no outputs makes First throw
        /// InvalidOperationException.
        /// </summary>
        private void Compute_Max_Nx(Si538xFOTF.AltPlan alt_plan)
        {
            // The target index is used directly as the N-divider slot, so this expects an
            // N-divider target.
            int index = alt_plan.Target.Index;
            List<Si538xClockOutputConfig> outputs = alt_plan.Design.Plan.N[index].Outputs;
            Si538xClockOutputConfig item = outputs.First<Si538xClockOutputConfig>();
            RationalFraction nDivider = this.Solver.Calc_N_And_R(this.Base_Design.Plan.Fvco, item, item.N_Divider, false).N;
            Si538xMultiNFreqPlanSolver.NAndRDividers nAndRDivider = this.Solver.Calculate_N_And_R(this.Base_Design, this.Base_Design.Plan.Fvco, nDivider, outputs);
            Si538xFreqPlan plan = alt_plan.Design.Plan;
            NDivider item1 = plan.N[index];
            item1.Value = nAndRDivider.N;
            item1.Fid = nAndRDivider.Fid;
            // Only R dividers of outputs on this N divider are replaced; R values for other
            // outputs keep their earlier values.
            foreach (Si538xClockOutputConfig outputConfig in item1.Outputs)
            {
                plan.R[outputConfig.Index] = RationalFraction.OA(nAndRDivider.R[outputConfig.Index]);
            }
            alt_plan.Design.Plan_Needs_Calc_Due_To_Config_Change = false;
        }

        /// <summary>
        /// True only when a plan file exists for the ID with the same number as the PLL index and
        /// the base design reports that this PLL shares its input with another PLL; without a plan
        /// file the sharing check is skipped.
        /// </summary>
        private bool PLL_Uses_FOTF(Si538xPLLConfig pll)
        {
            return (this.Plan_Files.ContainsKey((Si538xFOTF.EditTargetID)pll.Index) ? this.Base_Design.Meta.PLL_Shares_Input_With_Another_PLL(pll.Index) : false);
        }

        /// <summary>
        /// True when the edit leaves the holdover bandwidth unset and the base design's PLL at the
        /// edit's index already uses a holdover bandwidth; an edit that sets a holdover bandwidth
        /// always gives false.
        /// </summary>
        private bool IA(Si538xPLLEdit edit)
        {
            return (edit.Holdover_Bandwidth.HasValue ? false : this.Base_Design.Config.PLLs[edit.Index].Is_Holdover_Bandwidth_Used);
        }

        [Serializable]
        private sealed partial class c
        {
            public static Func<List<Si538xFOTF.AltPlan>, IEnumerable<Si538xFOTF.AltPlan>> ZZ;

            public static Func<Si538xFOTF.AltPlan, Si538xFOTF.EditTargetType> AZ;

            public static Func<Si538xClockInputConfig, bool> FZ;

            public static Func<Si538xFreqPlan.ToneResultForOutput, bool> KZ;

            public static Func<Si538xFreqPlan.ToneResultForOutput, string> LZ;

            public static Action<Si538xClockInputPLLConfig> OZ;

            public static Func<Si538xFOTF.AltPlan, bool> GZ;

            public static Func<Si538xPLLConfig, string> BZ;

            public static Func<Si538xFOTF.EditTargetID, Si538xFOTF.EditTarget> RZ;

            public static Func<Si538xFOTF.EditTarget, bool> YZ;

            public static Func<Si538xFOTF.EditTargetID, Si538xFOTF.EditTarget> IZ;

            public static Func<Si538xFOTF.EditTarget, bool> DZ;

            public static Func<Si538xFOTF.AltPlan, int> QZ;

            public static Func<Si538xPLLEdit, bool> SZ;

            public static Func<Si538xPLLEdit, bool> JZ;

            public static Func<Si538xPLLEdit, bool> EZ;

            public static Func<Si538xPLLEdit, bool> HZ;

            public static Func<Si538xPLLEdit, bool> CZ;

            public static Func<Si538xPLLEdit, bool> MZ;

            public static Func<Si538xPLLEdit, bool> UZ;

            public static Func<Si538xFOTF.AltPlan, Si538xDesign> PZ;

            public static Func<DesignComparer.RegisterInfo, bool> XZ;

            public static Func<DesignComparer.RegisterInfo, bool> VZ;

            public static Func<DesignComparer.SettingInfo, bool> NZ;

            /// <summary>
            /// Created once when the class is initialised; every cached delegate is bound to this
            /// single instance.
            /// </summary>
            public static readonly Si538xFOTF.c WZ = new Si538xFOTF.c();

            public c()
            {
            }

            /// <summary>
            /// Returns the same list, typed as a sequence, so a SelectMany over plan lists can
            /// flatten them without copying.
            /// </summary>
            internal IEnumerable<Si538xFOTF.AltPlan> WA(List<Si538xFOTF.AltPlan> WZ)
            {
                return WZ;
            }

            internal Si538xFOTF.EditTargetType ZA(Si538xFOTF.AltPlan WZ)
            {
                return WZ.Target.Type;
            }

            internal bool AA(Si538xClockInputConfig WZ)
            {
                return WZ.Supports_OOF;
            }

            internal bool FA(Si538xFreqPlan.ToneResultForOutput WZ)
            {
                return WZ.Has_Reportable_Tone;
            }

            internal string KA(Si538xFreqPlan.ToneResultForOutput WZ)
            {
                return WZ.Clock.Name;
            }

            /// <summary>
            /// Clears the assignment flag of the given input-to-PLL entry; it returns nothing and
            /// changes the object passed in.
            /// </summary>
            internal void LA(Si538xClockInputPLLConfig WZ)
            {
                WZ.Assigned = false;
            }

            /// <summary>
            /// True when the plan has at least one input clock edit.
            /// </summary>
            internal bool OA(Si538xFOTF.AltPlan WZ)
            {
                return Enumerable.Any<Si538xClockEdit>(WZ.Input_Clock_Edits);
            }

            internal string GA(Si538xPLLConfig WZ)
            {
                return WZ.Name;
            }

            internal Si538xFOTF.EditTarget BA(Si538xFOTF.EditTargetID WZ)
            {
                return new Si538xFOTF.EditTarget(WZ);
            }

            /// <summary>
            /// The pair RA and IA split targets by kind, so a caller can pick out the DSPLL targets
            /// and the N-divider targets from the same ID list.
            /// </summary>
            internal bool RA(Si538xFOTF.EditTarget WZ)
            {
                return WZ.Type == Si538xFOTF.EditTargetType.DSPLL;
            }

            internal Si538xFOTF.EditTarget YA(Si538xFOTF.EditTargetID WZ)
            {
                return new Si538xFOTF.EditTarget(WZ);
            }

            internal bool IA(Si538xFOTF.EditTarget WZ)
            {
                return WZ.Type == Si538xFOTF.EditTargetType.NDivider;
            }

            internal int DA(Si538xFOTF.AltPlan WZ)
            {
                return WZ.Number;
            }

            internal bool QA(Si538xPLLEdit WZ)
            {
                return WZ.Bandwidth.HasValue;
            }

            /// <summary>
            /// TA, QA, JA, HA and CA each test whether one bandwidth field of a PLL edit is set,
            /// which lets callers filter edits by which bandwidths they change.
            /// </summary>
            internal bool TA(Si538xPLLEdit WZ)
            {
                return !WZ.Fastlock_Bandwidth.HasValue;
            }

            internal bool JA(Si538xPLLEdit WZ)
            {
                return WZ.Bandwidth.HasValue;
            }

            internal bool HA(Si538xPLLEdit WZ)
            {
                return WZ.Fastlock_Bandwidth.HasValue;
            }

            internal bool CA(Si538xPLLEdit WZ)
            {
                return !WZ.Bandwidth.HasValue;
            }
        }
    }
}
