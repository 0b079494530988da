/*
 * Answers per-part questions about an Si538x design: N divider roles, PLL types and bandwidths,
 * Fvco and N limits taken from the frequency-plan solvers, support for the FOTF tool and for
 * exports, and suffixes for alternate plans. Most answers branch on the design's part, variant or
 * architecture ID, and within that on an index. Several overrides fill in hooks of the generic
 * DesignMeta base: they create, recognise, check and apply PLL edits. Check_Edits_For_Errors
 * reports at most one message key. Two fields hold state across calls: a solver cached for one
 * variant, and a first-time snapshot of each PLL's assigned input indexes.
 */
using User1Exception = Com.ValmeRix.Timing.Misc.FormattedException;
using UnitID = A.OJ.AJ;
namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.IO;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
    using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;
    using Com.ValmeRix.Timing.Device.Si538x.Misc;
    using Com.ValmeRix.Timing.Misc;

    /// <summary>
    /// Si538x design meta
    /// </summary>
    public partial class Si538xDesignMeta : DesignMeta<Si538xDesign, Si538xConfig, ISi538xRefOrInputConfig, Si538xClockOutputConfig, Si538xPLLID, DummyDesignProfiles>
    {
        /// <summary>
        /// Returns N divider use
        /// </summary>
        /// <param name="n_index">N index</param>
        /// <returns>N divider UseID</returns>
        public NDivider.UseID N_Divider_Use(int n_index)
        {
            // The result depends on the part ID first and on the index second. For example, for
            // the first group of parts, index 1 or 4 returns Output and index 2 returns PLL.
            switch (Design.Part_ID)
            {
                case PartID.Si5383_YR_or_P:
                case PartID.Si5387_YR_or_P:
                case PartID.Si5388_YR_or_P:
                case PartID.Si5389_YR_or_P:
                    return (n_index == 1 || n_index == 4) ? NDivider.UseID.Output : NDivider.UseID.PLL;

                case PartID.Si5386_YR_or_P:
                case PartID.Si5389_BR_or_P:

                    return (n_index >= 1 && n_index <= 4) ? NDivider.UseID.Output : NDivider.UseID.PLL;

                case PartID.Si5385_YR_or_P:
                case PartID.Si5389_CR_or_P:
                case PartID.Si5392_CR_or_P:
                    // In this group, index 1 has no use and every other index drives a PLL.
                    return n_index == 1 ? NDivider.UseID.None : NDivider.UseID.PLL;

                case PartID.Si5385_in_5383_YR:
                case PartID.Si5385_in_5388_YR:
                    // Only the first of the two parts has index 2 removed. This check comes before
                    // the mode test, so GM mode cannot give index 2 a use on that part.
                    if (Design.Part_ID == PartID.Si5385_in_5383_YR && n_index == 2)
                    {
                        return NDivider.UseID.None;
                    }

                    if (Design.Config.Si5388.Mode == Si5388ModeID.GM)
                    {
                        return (n_index == 1 || n_index == 4) ? NDivider.UseID.Output : NDivider.UseID.PLL;
                    }
                    else
                    {
                        return n_index == 1 ? NDivider.UseID.None : NDivider.UseID.PLL;
                    }

                default:
                    // For parts that are not listed, the role comes from the PLL count alone: a
                    // part with zero or one PLL uses every N divider as an output divider.
                    return (TimingDeviceGlobals.Parts[Design.Part_ID].Num_PLLs <= 1) ? NDivider.UseID.Output : NDivider.UseID.PLL;
            }
        }

        /// <summary>
        /// Returns PLL actual bandwidth
        /// </summary>
        /// <param name="pll_index">PLL index</param>
        /// <returns>PLL actual bandwidth</returns>
        public double Bandwidth_Actual(int pll_index)
        {
            // When 1PPS firmware is present and in PPS mode, its configured bandwidth is returned
            // for every pll_index, and the per-PLL bandwidth is ignored.
            if (Design.FW1pps != null)
            {
                if (Design.FW1pps.PPS_Mode)
                {
                    return Design.Config.FW1pps.Bandwidth_Actual;
                }
            }

            return Design.Config.PLLs[pll_index].Bandwidth_Actual;
        }

        /// <summary>
        /// Returns PLL type
        /// </summary>
        /// <param name="pll_i">PLL index</param>
        /// <returns>PLL type</returns>
        public Si538xPLLType PLL_Type(int pll_i)
        {
            // The order of the checks matters. A mixed-architecture part returns its types before
            // the single-PLL variant checks can throw.
            if (Design.Variant_ID == Si538xVariantID.Si5341)
            {
                return Si538xPLLType.None;
            }
            else if (Design.Part.Is_Mixed_PLL_Arch_Part)
            {
                // On mixed-architecture parts, index 1 gets one PLL type and every other index
                // gets the other type.
                return (pll_i != 1) ? Si538xPLLType.Si5347 : Si538xPLLType.Si5345;
            }
            else if (Design.Variant_ID == Si538xVariantID.Si5345 || Design.Variant_ID == Si538xVariantID.Si5380)
            {
                // These variants have a single PLL, so any index other than 0 throws an
                // ArgumentException.
                if (pll_i != 0)
                {
                    throw new System.ArgumentException();
                }
                else
                {
                    return Si538xPLLType.Si5345;
                }
            }
            else if (Design.Variant_ID == Si538xVariantID.Si5347)
            {
                return Si538xPLLType.Si5347;
            }
            else
            {
                // Variants that none of the branches cover throw instead of returning a type.
                throw new System.NotImplementedException();
            }
        }

        /// <inheritdoc />
        public override IPhaseNoiseSimulator Create_Phase_Noise_Simulator()
        {
            return new Si538xPhaseNoiseSimulator(Design);
        }

        /// <summary>
        /// True if Wireless-Gen1 embedded XTAL part
        /// </summary>
        public bool Is_Wireless_Gen1_Embedded_XTAL_Part => (Design.Part.ID == PartID.Si5389_YR_or_P || Design.Part.ID == PartID.Si5389_BR_or_P || Design.Part.ID == PartID.Si5342_YR_or_P) ? true : false;

        /// <summary>
        /// Returns Fvco range selectable from the drop-down
        /// </summary>
        /// <returns>Fvco range selectable from the drop-down</returns>
        public RangeDouble Fvco_Range()
        {
            // A new solver is built from the current design on each call.
            Si538xFreqPlanSolver solver = Si538xFreqPlanSolver.Create_Solver(Design);

            if (solver is Si538xMultiPLLFreqPlanSolver s)
            {
                if (s.Fvco_Set != null)
                {
                    // When a multi-PLL solver has a fixed Fvco, the range collapses to a single
                    // point, with minimum and maximum both equal to Fvco_Set.
                    return new RangeDouble(UnitID.J, -1, (double)s.Fvco_Set, (double)s.Fvco_Set);
                }
            }

            return new RangeDouble(UnitID.J, -1, (double)solver.Fvco_Min, (double)solver.Fvco_Max);
        }

        /// <summary>
        /// Returns the minimum N
        /// </summary>
        /// <returns>Minimum N</returns>
        public double N_Min()
        {
            Si538xMultiNFreqPlanSolver s = Multi_N_Solver();

            if (s == null)
            {
                // Without a multi-N solver, a fixed fallback of 10.0 is returned.
                return 10.0;
            }
            else
            {
                return s.Min_N;
            }
        }

        /// <summary>
        /// Returns the minimum N when R is 1, NaN if not supported
        /// </summary>
        /// <returns>Minimum N</returns>
        public double N_Min_R_Equals_1()
        {
            Si538xMultiNFreqPlanSolver s = Multi_N_Solver();

            // NaN is returned both when there is no multi-N solver and when the solver does not
            // allow R = 1, so callers must test with double.IsNaN.
            if (s == null || !s.Allow_R_Equals_1)
            {
                return double.NaN;
            }
            else
            {
                return s.Min_N_When_R_Equals_1;
            }
        }

        /// <summary>
        /// Returns Fvco range for N equals 5, null if N can be as low as 5.0
        /// </summary>
        /// <returns>Fvco range for N equals 5, null if N can be as low as 5.0</returns>
        public RangeDouble Fvco_N_Equals_5_Range()
        {
            Si538xMultiNFreqPlanSolver s = Multi_N_Solver();

            // A range is returned only when the solver's Min_N is 5.0 or lower. For example, Min_N
            // 4.5 gives the range and Min_N 6 gives null.
            if (s == null || s.Min_N > 5.0)
            {
                return null;
            }

            return new RangeDouble(UnitID.J, -1, (double)s.Fvco_Min_For_N_Equals_5, (double)s.Fvco_Max_For_N_Equals_5);
        }

        /// <summary>
        /// Returns PTE Fvco range, in Hertz, null if PTE not supported.
        /// </summary>
        /// <returns>PTE Fvco range, in Hertz, null if PTE not supported.</returns>
        public RangeDouble PTE_Fvco_Range()
        {
            if (Design.Variant_ID == Si538xVariantID.Si5383)
            {
                // For this variant at device revision D, a fixed range in hertz is returned before
                // the die variant info is consulted.
                if (Design.Device_Revision_For_Write == Si538xDeviceRevision.D)
                {
                    return new HertzRangeDouble(13.36e9, 14.4e9);
                }
            }

            Si538xDieVariantInfo info = Design.Die_Variant_Info;

            if (info == null)
            {
                return null;
            }

            // Otherwise the PTE limits come from the die variant info, and the result is null when
            // the design has none.
            return new HertzRangeDouble(info.PTE_Fvco_Min, info.PTE_Fvco_Max);
        }

        // Hardware_PLLs_Available_Indexes and Hardware_PLLs_Available_Names are built in Si538xDesignMeta.AvailablePLLs.cs.

        /// <summary>
        /// True if FOTF Tool is supported
        /// </summary>
        /// <returns>True if FOTF Tool is supported</returns>
        public bool Supports_FOTF_Tool()
        {
            // P-like grades are excluded before the architecture is checked.
            if (Is_P_Like_Grade)
            {
                return false;
            }

            return (Design.Arch_ID == Si538xArchID.Si5347 || Design.Arch_ID == Si538xArchID.Si5341 || Design.Arch_ID == Si538xArchID.Si5345 || Design.Arch_ID == Si538xArchID.Si5348) ? true : false;
        }

        /// <summary>
        /// True if FOTF Tool is supported
        /// </summary>
        /// <param name="pll_or_n_index">PLL or N index</param>
        /// <returns>True if FOTF Tool is supported</returns>
        public bool Supports_FOTF_Tool(int pll_or_n_index)
        {
            // The per-index check first requires support at the part level, then applies
            // exclusions for each architecture or part, then checks a bound on the index.
            if (!Supports_FOTF_Tool())
            {
                return false;
            }

            if (Design.Arch_ID == Si538xArchID.Si5348)
            {
                if (pll_or_n_index == 1)
                {
                    return false;
                }
            }

            if (Design.Part_ID == PartID.Si5392_CR_or_P)
            {
                if (pll_or_n_index == 0 || pll_or_n_index == 2)
                {
                    return false;
                }
            }

            if (Design.Arch_ID == Si538xArchID.Si5381)
            {
                if (pll_or_n_index == 1)
                {
                    return false;
                }
            }

            // With more than one PLL available, the index is treated as a PLL index. For example,
            // with 4 PLLs, index 3 passes and index 4 fails. Otherwise it is treated as an index
            // into the DCO dividers.
            if (Num_PLLs_Avail > 1)
            {
                return pll_or_n_index < Num_PLLs_Avail;
            }
            else
            {
                return pll_or_n_index < Config.DCO.Dividers.Count;
            }
        }

        /// <inheritdoc />
        public override bool Supports_Export(StandardExportID id)
        {
            // This test comes before the variant exclusion, so a design with firmware always
            // supports the legacy export ID.
            if (Design.FW != null && id == StandardExportID.Legacy_ClockBuilder_PRO)
            {
                return true;
            }

            if (Design.Variant_ID == Si538xVariantID.Si5388 && id == StandardExportID.MCUProgrammer_RegisterExport)
            {
                return false;
            }

            return base.Supports_Export(id);
        }

        /// <summary>
        /// Builds the suffix for an output's alternate plan. For example, index 3 gives "_3" when
        /// the design is not an FOTF Franken design. It gives "_3_NN" when the output is missing or
        /// has alternate plan number 0. It gives "_2_1" when the base clock's N divider is 2 and
        /// the plan number is 1.
        /// </summary>
        internal string Alt_Plan_Suffix(int index)
        {
            Si538xClockOutputConfig o = Design.Config.Outputs.Items.FirstOrDefault(q => q.Index == index);

            if (!Design.Is_FOTF_Franken_Design)
            {
                return "_" + index.ToString();
            }

            if (o == null || o.Alt_Plan_Number == 0)
            {
                return "_" + index.ToString() + "_NN";
            }

            // Alt_Plan_Base_Clock is cast to the output config type, and its N_Divider must have a
            // value.
            int N = ((Si538xClockOutputConfig)o.Alt_Plan_Base_Clock).N_Divider.Value;
            int l = o.Alt_Plan_Number.Value;
            return "_" + N.ToString() + "_" + l.ToString();
        }

        /// <inheritdoc />
        protected override bool Is_PLL_Edit(string item_tag)
        {
            return Si538xPLLEdit.Is_Supported_Item(item_tag);
        }

        /// <inheritdoc />
        protected override void Do_Edit_PLL(IPLLEdit edit)
        {
            // Only Si538x edits can be applied; any other IPLLEdit throws NotSupportedException.
            if (!(edit is Si538xPLLEdit e))
            {
                throw new System.NotSupportedException();
            }

            Edit_PLL(e);
        }

        /// <inheritdoc />
        protected override IPLLEdit Create_PLL_Edit(Si538xPLLID pll_id, string item_tag, string item_value)
        {
            // The PLL ID is stored as an int index, and Check_Edits_For_Errors matches edits on
            // that index.
            return new Si538xPLLEdit(Design, (int)pll_id, item_tag, item_value);
        }

        /// <inheritdoc />
        protected override IEnumerable<string> Check_Edits_For_Errors(CheckEditsForErrorsInput edits)
        {
            // The checks run lazily, when the caller enumerates the result. PLLs are visited in
            // the order of the available hardware indexes. The first failing check yields one key
            // and ends the whole enumeration, so PLLs after it are not checked.
            foreach (Si538xPLLID pll_id in Hardware_PLLs_Available_Indexes())
            {
                int i = (int)pll_id;
                Si538xPLLConfig pll = Config.PLLs[i];
                Si538xPLLEdit e = (Si538xPLLEdit)edits.PLL_Edits.FirstOrDefault(q => (q as Si538xPLLEdit)?.Index == i);

                if (e != null)
                {
                    // An edit that sets holdover bandwidth on a PLL without the Bandwidth feature
                    // throws an exception instead of yielding a key.
                    if (e.Holdover_Bandwidth != null)
                    {
                        Check_Bandwidth_Available(pll);
                    }
                }

                if (Input_Needs_Repeat(pll.Ref_A))
                {
                    yield return "PLL_Repeat_A_For_QFN_Pin";
                    yield break;
                }

                if (Input_Needs_Repeat(pll.Ref_B))
                {
                    yield return "PLL_Repeat_B_For_QFN_Pin";
                    yield break;
                }

                if (Needs_X1_X2_Sharing(pll))
                {
                    yield return "PLL_Needs_X1_X2_Sharing_Setting";
                    yield break;
                }

                if (Needs_XAXB_Sharing(pll))
                {
                    yield return "PLL_Needs_XAXB_Sharing_Setting";
                    yield break;
                }

                // This check needs a matching edit, while the input and sharing checks above it
                // run for every available PLL.
                if (e != null && Holdover_Bandwidth_Already_Defined(e))
                {
                    yield return "PLL_HBW_Already_Defined";
                    yield break;
                }
            }
        }

        /// <summary>
        /// Signals the error through a formatted exception that carries the part and PLL names, not
        /// through the yielded message keys.
        /// </summary>
        private void Check_Bandwidth_Available(Si538xPLLConfig pll)
        {
            if (!pll.Is_Feature_Available(Si538xPLLFeature.Bandwidth))
            {
                throw new User1Exception("Bandwidth_Is_Not_Available_On_This_PLL", Design.Part_Name, pll.Name);
            }
        }

        internal Si538xMultiNFreqPlanSolver Multi_N_Solver()
        {
            // Si5349 designs reuse one Si5381 solver built from an Si5381 design, created on first
            // use and kept in Si5349_Solver for later calls.
            if (Design.Variant_ID == Si538xVariantID.Si5349)
            {
                if (Si5349_Solver == null)
                {
                    Si538xDesign d = new Si538xDesign(PartID.Si5381_BR_or_C_only);

                    Si5349_Solver = new Si5381FreqPlanSolver(Design).New_53x2_Solver(d);
                }

                return Si5349_Solver;
            }

            // Every other variant gets a new solver on each call. The as-cast gives null when the
            // solver is not a multi-N solver, and N_Min and the related methods treat null as
            // having no multi-N limits.
            return Si538xFreqPlanSolver.Create_Solver(Design) as Si538xMultiNFreqPlanSolver;
        }

        /// <inheritdoc />
        protected override string _PLL_Name(object pll_tag)
        {
            // A null tag gives an empty name; any other tag must unbox to an int index into
            // Config.PLLs.
            if (pll_tag == null)
            {
                return "";
            }

            return Config.PLLs[(int)pll_tag].Name;
        }

        /// <inheritdoc />
        protected override string _PLL_User_Name(object pll_tag)
        {
            if (pll_tag == null)
            {
                return "";
            }

            return Config.PLLs[(int)pll_tag].User_Name;
        }

        private bool Input_Needs_Repeat(ISi538xRefOrInputConfig input)
        {
            // A gapped clock counts only when the part supports gapped clocks. Otherwise the
            // answer comes from input.P when it is set, and is false when it is null.
            if (Supports_Gapped_Clock && input.Gapped_Clock)
            {
                return true;
            }

            if (input.P != null)
            {
                return input.P.IZ();
            }

            return false;
        }

        /// <summary>
        /// The result depends only on whether this PLL's index shares an input with another PLL.
        /// </summary>
        private bool Needs_X1_X2_Sharing(Si538xPLLConfig pll)
        {
            return PLL_Shares_Input_With_Another_PLL(pll.Index);
        }

        private bool Needs_XAXB_Sharing(Si538xPLLConfig pll)
        {
            return PLL_Shares_Input_With_Another_PLL(pll.Index);
        }

        /// <summary>
        /// The result is true only when the edit leaves holdover bandwidth unset and the PLL's
        /// config already uses it. An edit that sets a value always gives false.
        /// </summary>
        private bool Holdover_Bandwidth_Already_Defined(Si538xPLLEdit edit)
        {
            if (edit.Holdover_Bandwidth == null)
            {
                return Config.PLLs[edit.Index].Is_Holdover_Bandwidth_Used;
            }
            else
            {
                return false;
            }
        }

        // The Si5349 designs' Si5381 solver, made on first use (Multi_N_Solver).
        private Si538xMultiNFreqPlanSolver Si5349_Solver;

        /// <summary>
        /// Each PLL's assigned input indexes as they were before its first bandwidth edit.
        /// </summary>
        internal readonly Dictionary<int, List<int>> Backed_Up_Input_Indexes = new Dictionary<int, List<int>>();

        /// <summary>
        /// The first call for a PLL index records the indexes of its assigned inputs, and later
        /// calls return early, so the earliest snapshot is kept. ToList copies the indexes, so
        /// later changes to the assignments do not alter the stored list.
        /// </summary>
        private void Backup_Input_Indexes_For_PLL_Config_If_First_Time(Si538xPLLConfig pll_config)
        {
            if (Backed_Up_Input_Indexes.ContainsKey(pll_config.Index)) return;
            Backed_Up_Input_Indexes[pll_config.Index] = pll_config.Assigned_Inputs.Select(i => i.Index).ToList();
        }

        /// <summary>
        /// The inputs, then the reference when the part has one.
        /// </summary>
        protected override IEnumerable<ISi538xRefOrInputConfig> Refs_And_Inputs()
        {
            // The inputs come first, in their configured order, and the reference follows when
            // Config.Ref is not null.
            foreach (var input in Config.Inputs.Items) yield return input;
            if (Config.Ref != null) yield return Config.Ref;
        }
    }
}
