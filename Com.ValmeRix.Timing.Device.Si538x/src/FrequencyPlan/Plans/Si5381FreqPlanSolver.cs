/*
 * Solves a frequency plan for a multi-PLL device in two stages. First it builds a separate
 * single-PLL design for PLL B (index 1) from the crystal settings, PLL B's inputs and outputs,
 * planner priority and renamed planner limits, and solves it. Next it clones the full design,
 * strips PLL B's clocks and assignments, and pins the other PLLs to PLL B's solved Fvco and, for
 * PLLs sharing its Fpfd group, to its Fpfd. It then solves them with a 47-style solver. Both
 * results are merged into one Si5381FreqPlan, and validation afterwards checks each Fpfd group
 * across the merged solution.
 */
using System;
using System.Linq;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using MultiLineText = global::A.MultiLineText;
using Si5347_Solver_47 = Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans.Si5347FreqPlanSolver;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans {
	/// <summary>
	/// Plans PLL B with its own sub-solver and the remaining PLLs with a second solver, so PLL B
	/// must be solved first.
	/// </summary>
	[Serializable]
	public class Si5381FreqPlanSolver : Si538xMultiPLLFreqPlanSolver {
		/// <summary>
		/// Fpfd groups of the design, kept after solving so Do_Validate can walk them.
		/// </summary>
		private Si5347_Solver_47.FpfdPLLGroupList Fpfd_PLL_Groups;
		/// <summary>
		/// Solver for every PLL except PLL B, created from a clone of the design after PLL B is
		/// solved.
		/// </summary>
		private Si5347FreqPlanSolverBase Planner_47;
		/// <summary>
		/// Solver for the single-PLL design built from PLL B; Do_Validate also uses it.
		/// </summary>
		private Si538xMultiNFreqPlanSolver Planner_PLL_B;

		/// <summary>
		/// The VCO range depends on the part: 13200–14745.6 MHz for Si5381/Si5382 and 12410–14350
		/// MHz for Si5383/Si5384, while any other part gets a fixed Fvco_Set of 14745.6 MHz.
		/// </summary>
		public Si5381FreqPlanSolver(Si538xDesign design) : base(design) {
			if (Part_ID == PartID.Si5381 || Part_ID == PartID.Si5382) {
				Fvco_Min = RationalFraction.OA (13200.0d * MHz);
				Fvco_Max = RationalFraction.OA (14745.6d * MHz);
			} else if (Part_ID == PartID.Si5383 || Part_ID == PartID.Si5384) {
				Fvco_Min = RationalFraction.OA (12410.0d * MHz);
				Fvco_Max = RationalFraction.OA (14350.0d * MHz);
			} else {
				Fvco_Set = new RationalFraction (14745.6d * MHz);
			}

			// PLL B's lowest Fpfd is 8 kHz on the Si5349 variant and 1 MHz otherwise;
			// Override_Properties runs only after all these defaults are assigned.
			Fpfd_Min_PLLB = design.Variant_ID == Si538xVariantID.Si5349 ? new RationalFraction (8.0 * kHz) : new RationalFraction (1.0 * MHz);
			Override_Properties();
		}

		/// <summary>
		/// The cast holds once Do_Solve_For_Variant has stored a Si5381FreqPlan in base.Solution.
		/// </summary>
		public new Si5381FreqPlan Solution { get { return (Si5381FreqPlan) base.Solution; } }

		public RationalFraction Fdco_Min_PLLB { get; internal set; }
		public RationalFraction Fdco_Max_PLLB { get; internal set; }
		public RationalFraction Fdco_Min_PLLACD { get; internal set; }
		public RationalFraction Fdco_Max_PLLACD { get; internal set; }

		/// <summary>
		/// Unless PLL B free-runs, it must have at least one included input assigned to it and at
		/// least one included output routed to it.
		/// </summary>
		protected override void Validate_Ready_To_Solve(bool is_compostition_solver) {
			base.Validate_Ready_To_Solve (is_compostition_solver);
			if (!Design.Meta.Is_Free_Run_PLL(1)) {
				if (!Inputs.Any(x => x.Is_Assigned_To_PLL(1) && x.Include_In_Freq_Plan)) { throw new Exception (Strings.Freq_Planner_Error_No_Inputs_Assigned_To_PLLB); }
				if (!Outputs.Any(x => x.PLL == Si538xPLLID.B && x.Include_In_Freq_Plan)) { throw new Exception (Strings.Freq_Planner_Error_All_Outputs_Assigned_To_PLLA); }
			}
		}

		/// <summary>
		/// The solution object is created before validation, so a failed check still leaves an
		/// empty Si5381FreqPlan in place.
		/// </summary>
		protected override void Do_Solve_For_Variant(bool is_compostition_solver) {
			base.Solution = new Si5381FreqPlan (Design);
			Solution.Tone_Score_Version = Tone_Score_Version;
			Validate_Ready_To_Solve(is_compostition_solver);

			Fpfd_PLL_Groups = new Si5347_Solver_47.FpfdPLLGroupList(Design);
			// The group holding PLL B ties its Fpfd to any PLLs that share inputs with it.
			Si5347_Solver_47.FpfdPLLGroup pll_group = Fpfd_PLL_Groups.Find(x => x.PLLs.Any(y => y.Index == 1));
			// A missing group is allowed only when PLL B runs free. Note that the non-Si5349
			// branch below reads pll_group.Inputs only when a group exists.
			if (pll_group == null) { if (!Design.Config.PLLs[1].Free_Run_Enable) { throw new Exception (Strings.Freq_Planner_Error_All_Outputs_Assigned_To_PLLA); } }

			Si538xDesign pllB_only_design;
			if (Design.Part_ID == PartID.Si5382) { pllB_only_design = new Si538xDesign (PartID.Si5385); }
			else if (Design.Variant_ID == Si538xVariantID.Si5349) { pllB_only_design = new Si538xDesign (PartID.Si5355); }
			else { pllB_only_design = new Si538xDesign (PartID.Si5345); }
			pllB_only_design.Master_Design = Design;
			pllB_only_design.Config.XA_XB.Frequency = Design.Config.XA_XB.Frequency;
			pllB_only_design.Config.XA_XB.Reference_ID = Design.Config.XA_XB.Reference_ID;
			// PLL B becomes the only PLL, index A, of the sub-design, so its free-run flag lands
			// there.
			pllB_only_design.Config.PLLs [Si538xPLLID.A].Free_Run_Enable = Design.Config.PLLs[1].Free_Run_Enable;
			pllB_only_design.Die_Revision = Design.Die_Revision_For_Write;
			pllB_only_design.Config.Misc.Avoid_RevB_Px_Mx_Bug = Design.Config.Misc.Avoid_RevB_Px_Mx_Bug;
			if (Design.Config.ZDB != null) { pllB_only_design.Config.ZDB.Enable = Design.Config.ZDB.Enable; }

			Import_Overrides(Design, pllB_only_design);
			
			// PLL B-specific planner limits are renamed to the generic IDs the single-PLL solver
			// reads, for example Fdco_Min_PLLB becomes Fid_Min.
			pllB_only_design.Planner_Config.Import_With_Mapping(Design.Planner_Config, Si538xFreqPlannerPropertyID.Fdco_Min_PLLB, Si538xFreqPlannerPropertyID.Fid_Min);
			pllB_only_design.Planner_Config.Import_With_Mapping(Design.Planner_Config, Si538xFreqPlannerPropertyID.Fdco_Max_PLLB, Si538xFreqPlannerPropertyID.Fid_Max);
			pllB_only_design.Planner_Config.Import_With_Mapping(Design.Planner_Config, Si538xFreqPlannerPropertyID.Fpfd_Min_PLLB, Si538xFreqPlannerPropertyID.Fpfd_Min);
			pllB_only_design.Planner_Config.Import_With_Mapping(Design.Planner_Config, Si538xFreqPlannerPropertyID.Fpfd_Max_PLLB, Si538xFreqPlannerPropertyID.Fpfd_Max);

			if (pll_group != null) {
				// Inputs are copied by index, and only when PLL B has a group; a free-running PLL
				// B gets none.
				foreach (Si538xClockInputConfig source_input in Design.Config.Inputs.Items.Where(x => x.Include_In_Freq_Plan && x.Is_Assigned_To_PLL(1))) {
					Si538xClockInputConfig target_input = pllB_only_design.Config.Inputs[source_input.Index];
					target_input.Frequency = source_input.Frequency;
					target_input.Mode = ClockConfigMode.Auto;
				}
			}

			// Each output assigned to PLL B keeps its index, frequency, N divider choice and
			// JESD204 mode in the sub-design.
			foreach (Si538xClockOutputConfig source_output in Design.Meta.Assigned_Outputs(1)) {
				Si538xClockOutputConfig target_output = pllB_only_design.Config.Outputs[source_output.Index];
				target_output.Frequency = source_output.Frequency;
				target_output.Mode = ClockConfigMode.Auto;
				target_output.N_Divider = source_output.N_Divider;
				target_output.JESD204.Mode = source_output.JESD204.Mode;
			}

			// The design's priority is reused if supported; otherwise, only when Inner_Loop_Cal is
			// 0, the sub-design gets a new priority in LowestMaxSpurs mode.
			if (Design.Meta.Supports_Planner_Priority_For_Current_Configuration) {
				pllB_only_design.Config.Planner_Priority = Design.Config.Planner_Priority;
			} else if (Design.Meta.Inner_Loop_Cal == 0) {
				pllB_only_design.Config.Planner_Priority = new Si538xPlannerPriority (pllB_only_design);
				pllB_only_design.Config.Planner_Priority.Mode = Si538xPlannerPriority.ModeID.LowestMaxSpurs;
			}

			if (Design.Variant_ID == Si538xVariantID.Si5349) {
				Planner_PLL_B = New_53x2_Solver(pllB_only_design);
			} else {
				Planner_PLL_B = new Si5380FreqPlanSolver(pllB_only_design);
				Planner_PLL_B.Fvco_Min = Planner_PLL_B.Fvco_Max = Fvco_Set;
				// With a group present, Fpfd_Max is recomputed from the lowest input frequency in
				// PLL B's group and the solver's existing Fpfd_Max.
				if (pll_group != null) { Planner_PLL_B.Fpfd_Max = RationalFraction.CA(pll_group.Inputs.Min(x => x.Frequency), Planner_PLL_B.Fpfd_Max); }
			}
			Planner_PLL_B.Device_Descr1 = Design.Part_Name + Strings.Freq_Planner_PLL_User_Name + Design.Meta.PLL_User_Name(1);
			// Both the ZDB and IntP minimums take PLL B's minimum Fpfd along with Fpfd_Min.
			Planner_PLL_B.Fpfd_Min_With_ZDB = Planner_PLL_B.Fpfd_Min_IntP = Fpfd_Min_PLLB;
			Planner_PLL_B.Fpfd_Min = Fpfd_Min_PLLB;

			Planner_PLL_B.Max_Num_N = Design.Meta.Num_Non_PLL_N_Dividers;
			if (Design.Config.ZDB != null) {
				Planner_PLL_B.ZDB_N_Index = Design.Config.ZDB.N_Divider_Index;
			}

			OnDebugMessage (Strings.Freq_Planner_Calling_Solver_For_PLL, ((object) Planner_PLL_B).GetType().Name);
			// Solve_Or_Throw aborts the whole plan if PLL B has no solution; the variable is then
			// reused for a full clone of the design.
			Planner_PLL_B.Solve_Or_Throw(true);
			pllB_only_design = Design.Clone();
			Import_Overrides(Design, pllB_only_design);

			FreqUtils.Remove_Frequency_Expressions(pllB_only_design.Config.Inputs);
			FreqUtils.Remove_Frequency_Expressions(pllB_only_design.Config.Outputs);
			// Inputs used only by PLL B become Exact, and PLL B loses its inputs, outputs and
			// free-run in the clone, so the second solver sees those clocks as fixed.
			foreach (var input in pllB_only_design.Config.Inputs) { if (input.PLLs_Assigned_To().Count == 1) { if (input.PLLs_Assigned_To()[0].Index == 1) { input.Mode = ClockConfigMode.Exact; } } }
			foreach (var input_pllcfg in pllB_only_design.Config.PLLs[1].Inputs) { input_pllcfg.Assigned = false; }
			foreach (var output in pllB_only_design.Meta.Assigned_Outputs(1)) { output.Mode = ClockConfigMode.Exact; output.PLL = null; }
			pllB_only_design.Config.PLLs[1].Free_Run_Enable = false;
			Planner_47 = Si538xFreqPlanSolver.Create_47_Solver(pllB_only_design);
			// PLLACD limits are applied only when explicitly set; the minimum also sets
			// Fdco_Min_With_HS.
			if (Design.Planner_Config.Has (Si538xFreqPlannerPropertyID.Fdco_Max_PLLACD)) { Planner_47.Fdco_Max = Design.Planner_Config.Get_Frac_Or_Default (Si538xFreqPlannerPropertyID.Fdco_Max_PLLACD); }
			if (Design.Planner_Config.Has (Si538xFreqPlannerPropertyID.Fdco_Min_PLLACD)) { Planner_47.Fdco_Min = Planner_47.Fdco_Min_With_HS = Design.Planner_Config.Get_Frac_Or_Default (Si538xFreqPlannerPropertyID.Fdco_Min_PLLACD); }
			// A PLL in PLL B's group gets min and max Fpfd both equal to PLL B's solved Fpfd, e.g.
			// 10 MHz gives [10 MHz, 10 MHz]; the others keep this solver's range.
			foreach (var pll_cfg in Design.Config.PLLs) {
				var use_pllb_cal = pll_group != null && pll_group.PLLs.Any(x => x.Index == pll_cfg.Index);
				Planner_47.Fpfd_Min_By_PLL[pll_cfg.Index] = use_pllb_cal ? Planner_PLL_B.Solution.Fpfd[0] : Fpfd_Min;
				Planner_47.Fpfd_Max_By_PLL[pll_cfg.Index] = use_pllb_cal ? Planner_PLL_B.Solution.Fpfd[0] : Fpfd_Max;
			}
			// All remaining PLLs must run at the VCO frequency PLL B chose.
			Planner_47.Fvco_Set = Planner_PLL_B.Solution.Fvco;

			OnDebugMessage (Strings.Freq_Planner_Calling_Solver_For_PLLAC);
			Planner_47.Solve_Or_Throw(true);

			// PLLB copy must be done after 47 solution which writes its M divider to the M_Outer property
			Solution.Fvco = Planner_PLL_B.Solution.Fvco;
			// PLL 0 of the sub-design is copied into PLL index 1 after the other PLLs.
			if (Planner_47 != null) { for (int i = 0; i < Design.Meta.Num_PLLs_Avail; i++) { if (i != Design.Meta.PLL_Index_That_Multiple_N_Dividers_Are_On) { Copy_Solution_PLLs(Planner_47, i); } } }
			Copy_Solution_PLL(Planner_PLL_B, 0, 1);
			Solution.M_Inner = Planner_PLL_B.Solution.M_Inner;
			Solution.Fpfdi = Planner_PLL_B.Solution.Fpfdi;
			Solution.Pxo = Planner_PLL_B.Solution.Pxo;
			// For each input, PLL B's P divider is written after the second solver's, so it
			// replaces that value whenever both pass the LA check.
			for (int p_index = 0; p_index < Design.Config.Inputs.Count; p_index++) {
				if (Planner_47 != null) {
					if (RationalFraction.LA(Planner_47.Solution.P[p_index], null)) {
						Solution.P[p_index] = Planner_47.Solution.P[p_index];
					}
				}
				if (RationalFraction.LA(Planner_PLL_B.Solution.P[p_index], null)) {
					Solution.P[p_index] = Planner_PLL_B.Solution.P[p_index];
				}
			}

			Copy_45_DSPLLB_Solution_N_Dividers (Planner_PLL_B.Solution);
			// Each output takes its R divider from whichever solver planned its PLL.
			foreach (Si538xClockOutputConfig output in Outputs) {
				if (output.PLL == Si538xPLLID.B) {
					Solution.R[output.Index] = Planner_PLL_B.Solution.R[output.Index];
				} else if (Planner_47 != null) {
					Solution.R[output.Index] = Planner_47.Solution.R[output.Index];
				}
			}
			Solution.Plan_Calc_Successful ();
		}

		/// <summary>
		/// Builds the Si5349 sub-solver with this solver's VCO range, R of 1 allowed, and minimum N
		/// of 5, or 7 when R is 1; the N limits are rebuilt to carry the new minimum while keeping
		/// their bit widths.
		/// </summary>
		internal Si5345FreqPlanSolver New_53x2_Solver(Si538xDesign pe) {
			var res = new Si5345FreqPlanSolver (pe);
			res.Fvco_Min = Fvco_Min;
			res.Fvco_Max = Fvco_Max;
			res.Allow_R_Equals_1 = true;
			res.Min_N = 5;
			res.Min_N_When_R_Equals_1 = 7;
			res.Fvco_Min_For_N_Equals_5 = Fvco_Min;
			res.Fvco_Max_For_N_Equals_5 = Fvco_Max;
			res.N_Limits = new NFractionalDividerLimits(res.N_Limits.N_Bits, res.N_Limits.D_Bits, (byte) res.Min_N, res.Min_Frac_N, RationalFraction.GA(res.N_Limits.Max));
			return res;
		}

		/// <summary>
		/// Relies on Fpfd_PLL_Groups and Planner_PLL_B, which only Do_Solve_For_Variant sets, so it
		/// must follow a solve.
		/// </summary>
		protected override void Do_Validate(MultiLineText errors) {
			Validate_Exact_MAXAB(errors);
			if (Planner_47 != null) { Planner_47.Validate_Solution_FpfdPLLGroups(errors); }
			Planner_PLL_B.Validate_Solution_FpfdPLLGroups(errors);
			// Within each group, every PLL's Fpfd is compared with the first PLL's, and the LA
			// check adds an error naming the group's PLLs and inputs.
			foreach (var Fpfd_PLL_Group in Fpfd_PLL_Groups) {
				RationalFraction fpfd = null;
				foreach (var pll_cfg in Fpfd_PLL_Group.PLLs) {
					RationalFraction cur_fpfd = Solution.Fpfd[pll_cfg.Index];
					if (null == fpfd) { fpfd = cur_fpfd; } else {
						if (RationalFraction.LA(cur_fpfd, fpfd)) { errors.Add (Strings.Freq_Planner_Err_PLLAC_and_B_Fpfd_Invalid, Fpfd_PLL_Group.PLL_Names, Fpfd_PLL_Group.Input_Names); }	
					}
				}
			}
		}

	} // class
} // ns
