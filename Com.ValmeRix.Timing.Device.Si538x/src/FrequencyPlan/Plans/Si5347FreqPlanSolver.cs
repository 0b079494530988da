/*
 * Chooses the dividers of a frequency plan for this device variant. It first fixes one shared VCO
 * frequency and inner M. It then builds, for each PLL, candidate DCO frequencies that are common
 * multiples of that PLL's outputs. For each group of PLLs sharing a phase-detector frequency, it
 * picks Fpfd and Fdco and writes input P, outer M, N and output R values into Solution.
 * Do_Solve_For_Variant runs these steps in order: Fvco must exist before Define_Fdco_Groups, whose
 * Fdco bounds depend on it, and Fdco_Multiples must be filled before the group strategies and the
 * free-run step read it. Each search stops at the first candidate that passes its checks and
 * throws FrequencyPlanUnrealizableException when none does.
 */
#region

using StrList = A.MultiLineText;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using Si538xRefOrInputConfig = Com.ValmeRix.Timing.Device.Si538x.Data.ISi538xRefOrInputConfig;

// ReSharper disable InconsistentNaming
#endregion

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans {
	[Serializable]
	public class Si5347FreqPlanSolver : Si5347FreqPlanSolverBase {
		#region _FIELDS_
		/// <summary>
		/// PLL groups built from this solver during Do_Solve_For_Variant; each group is solved by
		/// exactly one of three strategies.
		/// </summary>
		private Si5347FreqPlanSolver.FpfdPLLGroupList Fpfd_PLL_Groups;

		/// <summary>
		/// Candidate Fdco common-multiple groups per PLL, filled by Define_Fdco_Groups and read by
		/// Sample_Fdcos, Do_Free_Run, Do_Assign_Fpfd_Only and Fdcos. A PLL skipped in
		/// Define_Fdco_Groups has no entry, so indexing it throws KeyNotFoundException.
		/// </summary>
		internal Dictionary<Si538xPLLConfig, MultipleGroupList> Fdco_Multiples =
			new Dictionary<Si538xPLLConfig, MultipleGroupList>();
		#endregion _FIELDS_

		internal Si5347FreqPlanSolver(Si538xDesign design)
			: base(design)
		{
			Override_Properties();
		}

		/// <summary>
		/// Order matters: Assign_Pxo sets Solution.Fpfdi, which every Fvco candidate below is built
		/// from, and Fvco must be final before Define_Fdco_Groups computes Fdco bounds.
		/// </summary>
		protected override void Do_Solve_For_Variant(Boolean is_compostition_solver) {
			Solution = new Si5347FreqPlan(Design);
			Solution.Tone_Score_Version = Tone_Score_Version;
			Validate_Ready_To_Solve(is_compostition_solver);
			Assign_Pxo();
			this.OnDebugMessage("Pxo={0}, Fpfdi={1}", Solution.Pxo, Solution.Fpfdi.ToFreqString());

			//Determine Fvco;
			RationalFraction max_fout = Outputs.Max(x => x.Frequency);
			// An explicit Fvco and fixed-Fvco mode are rejected together because the branch below
			// would otherwise silently let the explicit value win.
			if (Fvco_Set != null) {
				if (Is_Fixed_Fvco) {
					throw new Exception("User selected Fvco=Fixed, but also specified a fixed Fvco value to use.");
				}
			}

			if (Fvco_Set != null) {
				Solution.Fvco = Fvco_Set;
				// M_Inner is taken as the exact ratio Fvco_Set/Fpfdi, so it can be fractional
				// here, unlike the two search branches.
				Solution.M_Inner = RationalFraction.Div(Fvco_Set, Solution.Fpfdi);
			} else {
				if (Is_Fixed_Fvco) {
					Boolean found = false;
					RationalFraction n = RationalFraction.Div(Fvco_Max_Goal_Rev_ABC, Solution.Fpfdi).Ceil();

					foreach (var n_add in Fvco_Solve_Order_For_PLL) {
						RationalFraction n_test = RationalFraction.Sub(n, n_add);
						RationalFraction fvco_test = RationalFraction.Mult(n_test, Solution.Fpfdi);
						if (fvco_test <= Fvco_Max) {
							if (max_fout <= RationalFraction.Div(fvco_test, 20)) {
								Solution.M_Inner = n_test;
								Solution.Fvco = fvco_test;
								found = true;
								break;
							}
						}
					}

					if (!found) {
						//Auto mode would have been able to get higher Fvco, so let's see if we can find one that is greater than Max_Fvco but less than the ABC goal
						Boolean more_solutions = true;
						// Fallback sweep: n restarts at ceil(Fvco_Max/Fpfdi) and drops by 1 after
						// each full pass over the offsets. The sweep ends once any candidate falls
						// below Fvco_Min.
						n = RationalFraction.Div(Fvco_Max, Solution.Fpfdi).Ceil();

						while (more_solutions) {
							foreach (var n_add in Fvco_Solve_Order_For_PLL) {
								RationalFraction n_test = RationalFraction.Sub(n, n_add);
								RationalFraction fvco_test = RationalFraction.Mult(n_test, Solution.Fpfdi);
								if (fvco_test < Fvco_Min) {
									more_solutions = false;
									break;
								}
								if (fvco_test <= Fvco_Max) {
									if (max_fout <= RationalFraction.Div(fvco_test, 20)) {
										Solution.M_Inner = n_test;
										Solution.Fvco = fvco_test;
										more_solutions = false;
										found = true;
										break;
									}
								}
							}
							n = RationalFraction.Sub(n, 1);
						}

						if (!found) {
							throw new FrequencyPlanUnrealizableException(
								"Fixed Fvco does not meet requirement that Fvco is sufficiently greater than all outputs");
						}
					}
				} else {
					// Auto mode floors goal/Fpfdi to get the highest Fvco not above the goal, then
					// raises M_Inner one step at a time until Fvco/20 reaches the highest output.
					// Example: goal 13.5 GHz, Fpfdi 100 MHz gives M = 135; a 700 MHz output needs
					// Fvco of at least 14 GHz, so M climbs to 140. Fvco_Max is not checked in this
					// branch.
					RationalFraction test_fvco = Fvco_Max_Goal_Rev_ABC;
					Solution.M_Inner = RationalFraction.Div(test_fvco, Solution.Fpfdi).Floor();
					Solution.Fvco = RationalFraction.Mult(Solution.M_Inner, Solution.Fpfdi);
					if (RationalFraction.Div(Solution.Fvco, 20) < max_fout) {
						do {
							Solution.M_Inner = RationalFraction.Add(Solution.M_Inner, 1);
							Solution.Fvco = RationalFraction.Mult(Solution.M_Inner, Solution.Fpfdi);
						} while (RationalFraction.Div(Solution.Fvco, 20) < max_fout);
					}
				}
			}

			OnDebugMessage("Selected M={0}, Resulting Fvco={1}", Solution.M_Inner,
				Solution.Fvco.ToFreqString());

			Fpfd_PLL_Groups = new FpfdPLLGroupList(this);
			// Allows at most 100 common-multiple groups per PLL.
			Define_Fdco_Groups(100);

			int j = 1;
			foreach (var fpfd_pll_group in Fpfd_PLL_Groups) {
				OnDebugMessage("======FPDF / PLL Group #{0}======", j++);
				OnDebugMessage("PLLs: {0}", fpfd_pll_group.PLL_Names);
				OnDebugMessage("Inputs: {0}", fpfd_pll_group.Input_Names);
				OnDebugMessage("Outputs: {0}", fpfd_pll_group.Output_Names);

				// A fixed-Fpfd group uses its Fpfd_Min directly.
				// Avoid_RevB_FracPM_Problem_Dividers switches to the GCD search. Otherwise Fpfd is
				// searched.
				if (fpfd_pll_group.Is_Fpfd_Fixed) {
					Do_Fixed_Fpfd(fpfd_pll_group);
				} else if (Avoid_RevB_FracPM_Problem_Dividers) {
					Do_Fixed_M_And_Px(fpfd_pll_group);
				} else {
					Do_Variable_Fpfd(fpfd_pll_group);
				}
			}

			// Runs after all groups, so Assign_Fdco_And_NR here replaces any Fdco, N and R already
			// written for a free-run PLL.
			foreach (Si538xPLLConfig pll in Design.Config.PLLs.Where(x => x.Free_Run_Enable)) {
				Do_Free_Run(pll);
			}
		}

		/// <summary>
		/// Up to four passes in falling preference, each returning at the first hit through
		/// Do_Assign_Fdco_Fpfd. All passes draw Fdco samples from the first PLL only. The break on
		/// a low fin assumes the quotient list is ordered high to low.
		/// </summary>
		private void Do_Variable_Fpfd(Si5347FreqPlanSolver.FpfdPLLGroup group) {
			//Determine Fpfd only
			Si538xPLLConfig first_pll = group.PLLs[0];
			RationalFraction lowest_assigned_input = group.Inputs.Min(x => x.Frequency);

			RationalFraction Fpfd_Min_IntP_Mod =
				RationalFraction.Floor(this.Fpfd_Min_IntP, lowest_assigned_input);
			this.OnDebugMessage("Fpfd_Min_IntP_Mod={0}", Fpfd_Min_IntP_Mod.ToFreqString());

			// When set, pass two keeps scanning Fpfd candidates below Fpfd_Min_IntP_Mod instead of
			// stopping there.
			Boolean use_fin_min_fracp =
				lowest_assigned_input < Fin_Min_FracP ||
				(Use_Fin_Min_FracP_With_HS_Or_Hold && lowest_assigned_input < Fin_Min_FracP_With_HS_Or_Hold);

			this.OnDebugMessage("use_fin_min_fracp={0}", use_fin_min_fracp);


			//Search by going through all Fdco values. Prefer integer px values.
			this.OnDebugMessage("Searching for best Fdco/Fpfd/Px common multiple, requiring Px to be an integer.");

			// A lazy query, re-evaluated each time a pass enumerates it.
			IEnumerable<RationalFraction> test_fdcos = group.Sample_Fdcos(this);

			foreach (var test_fdco in test_fdcos) {
				foreach (var fin in group.CQs[0]) {
					SolverUtils.Check_Cancel();
					if (fin < Fpfd_Min_IntP_Mod) {
						break;
					}
					if (Is_All_Px_Valid(group.Inputs, fin)) {
						// Pass one needs Fdco/Fpfd to be whole, so the outer M divider is an
						// integer.
						if (RationalFraction.Div(test_fdco, fin).Is_Whole()) {
							//Exit Loop
							this.OnDebugMessage("Using {0} Fpfd to search preferred divider combinations.",
								first_pll.User_Name);
							Do_Assign_Fdco_Fpfd(group, fin, test_fdco);
							return;
						}
					}
				}
			}

			//Now just search looking for common multiple
			this.OnDebugMessage("Searching for best Fdco/Fpfd/Px, allowing Px to be a non-integer value.");
			foreach (var test_fdco in test_fdcos) {
				SolverUtils.Check_Cancel();

				foreach (var fin in group.CQs[0]) {
					if (fin < Fpfd_Min_IntP_Mod && !use_fin_min_fracp) {
						break;
					}
					SolverUtils.Check_Cancel();
					if (Is_All_Px_Valid(group.Inputs, fin)) {
						RationalFraction px = RationalFraction.Div(test_fdco, fin);
						// Pass two accepts a fractional Fdco/Fpfd if M_Outer_Limits can hold it
						// and Skip_Px_Mx_Due_To_Bug does not reject it.
						if (M_Outer_Limits.Can_Store(px)) {
							if (!Skip_Px_Mx_Due_To_Bug(px)) {
								//Exit Loop
								this.OnDebugMessage("Using {0} Fpfd to search preferred divider combinations.",
									first_pll.User_Name);
								Do_Assign_Fdco_Fpfd(group, fin, test_fdco);
								return;
							}
						}
					}
				}
			}

			//Fallback using the inputs available
			var possible_fin_mults = (from x in @group.Inputs where x.Frequency < Fin_Min_FracP select x).ToList();
			// Pass three rebuilds group.CQs from only the inputs below Fin_Min_FracP, limited to
			// the group's Fpfd range. This replaces the group's stored quotients.
			if (possible_fin_mults.Count > 0) {
				this.OnDebugMessage("Using inputs < Fin_Min_FracP for Fpfdin with many P divider combinations");
				group.CQs = FreqUtils.Common_Quotients(possible_fin_mults, group.Fpfd_Min, group.Fpfd_Max);
				Debug_Quotients(group.CQs, FreqUtils.Bound.Max, true, "Trial Quotients Meeting Desired Fpfd ({0} to {1}) and Not Reqiuring Unusual Fin", Calculate.ToEngineeringFormat(group.Fpfd_Min.ToDouble(), 3), Calculate.ToEngineeringFormat(group.Fpfd_Max.ToDouble(), 3));

				foreach (var test_fdco in test_fdcos) {
					foreach (var fin in group.CQs[FreqUtils.Bound.Max]) {
						SolverUtils.Check_Cancel();
						if (Is_All_Px_Valid(group.Inputs, fin)) {
							RationalFraction px = RationalFraction.Div(test_fdco, fin);
							if (M_Outer_Limits.Can_Store(px)) {
								if (!Skip_Px_Mx_Due_To_Bug(px)) {
									//Exit Loop
									this.OnDebugMessage("Using {0} Fpfd to search preferred divider combinations.",
										first_pll.User_Name);
									Do_Assign_Fdco_Fpfd(group, fin, test_fdco);
									return;
								}
							}
						}
					}
				}
			} else {
				this.OnDebugMessage("All allowed Fin values are above Fin_Min_FracP so just trying values sufficient to reach range requirements");
				foreach (var test_fdco in test_fdcos){
					SolverUtils.Check_Cancel();
					// Pass four starts the divider at ceil(Fdco/2e6), so the first fin_test is at
					// most 2e6. Each step raises the divider by one, lowering fin_test until it
					// drops below Fpfd_Min. Example: Fdco 100e6 starts at divider 50 (fin 2e6),
					// then tries 100e6/51.
					RationalFraction divider = RationalFraction.Div(test_fdco, 2e6).Ceil();
					while (true) {
						SolverUtils.Check_Cancel();
						RationalFraction fin_test = RationalFraction.Div(test_fdco, divider);
						if (fin_test < group.Fpfd_Min) {
							//Done ... search failure
							break;
						}
						if (Is_All_Px_Valid(group.Inputs, fin_test)) {
							//Exit Loop
							this.OnDebugMessage("Using {0} Fpfd to search preferred divider combinations.",
								first_pll.User_Name);
							Do_Assign_Fdco_Fpfd(group, fin_test, test_fdco);
							return;
						}
						divider++;
					}
				}
			}
			//Went through all the Fdco and nothing can be found ... fall back to using symbolic calculations
			//with the desired minimum Fpfd
			this.OnDebugMessage("Using fallback Px/Fpfd Calculations");
			// Last resort: Fpfd_For_FracP_FracM derives an Fpfd from the inputs within range.
			// Do_Fixed_Fpfd then throws if even that fails.
			RationalFraction chosen_fpfd = Fpfd_For_FracP_FracM(group.Inputs, group.Fpfd_Min, group.Fpfd_Max);
			Do_Fixed_Fpfd(group, chosen_fpfd);
		}

		private void Do_Fixed_Fpfd(Si5347FreqPlanSolver.FpfdPLLGroup group) {
			Do_Fixed_Fpfd(group, group.Fpfd_Min);
		}

		/// <summary>
		/// Checks every input that has a hardware P divider against P_Limits and collects all
		/// failures before throwing, so one message names every bad input. It then takes the first
		/// sampled Fdco within the group's bounds whose ratio to Fpfd fits the outer M limits.
		/// </summary>
		private void Do_Fixed_Fpfd(Si5347FreqPlanSolver.FpfdPLLGroup group, RationalFraction fpfd) {
			Si538xPLLConfig first_pll = group.PLLs[0];
			DividerList Test_Px= new DividerList(Config.Inputs);
			StrList Invalid_Inputs_Out_Of_Range = new StrList();
			StrList Invalid_Inputs_Due_To_Bug = new StrList();

			//First check all inputs to see if can be divided appropriately; if not, print listing of
			//invalid inputs
			foreach (var input in group.Inputs) {
				if (input.Has_Hardware_P_Divider) {
					Test_Px[input] = RationalFraction.Div(input.Frequency, fpfd);
					if (!P_Limits.Can_Store(Test_Px[input])) {
						Invalid_Inputs_Out_Of_Range.Add(input.User_Name);
					}else if (Skip_Px_Mx_Due_To_Bug(Test_Px[input])) {
						Invalid_Inputs_Due_To_Bug.Add($"{input.Index}");
					}
				}
			}
			if (Invalid_Inputs_Out_Of_Range.Length > 0) {
				throw new FrequencyPlanUnrealizableException(Invalid_Inputs_Out_Of_Range.Join("; ") + " is outside the range of the Px divider.");
			}
			if (Invalid_Inputs_Due_To_Bug.Count > 0) {
				throw new FrequencyPlanUnrealizableException("Px for Input {0} triggers a bug. TODO: Document which values. TODO: Resolve by traversing fdcos in search.", Invalid_Inputs_Due_To_Bug.Join_To_String("; "));
			}


			//Get Test Frequencies
			foreach (RationalFraction test_fdco in group.Sample_Fdcos(this)) {
				SolverUtils.Check_Cancel();
				if (test_fdco >= group.Fdco_Min(this)) {
					if (test_fdco <= Fdco_Max_For_PLL(group.PLLs[0], Solution.Fvco)) {
						RationalFraction test_px = RationalFraction.Div(test_fdco, fpfd);
						if (M_Outer_Limits.Can_Store(test_px)) {
							if (!Skip_Px_Mx_Due_To_Bug(test_px)) {
								if (Is_All_Px_Valid(group.Inputs, fpfd)) {
									this.OnDebugMessage("Px Calc Success for {0}", first_pll.User_Name);
									Do_Assign_Fdco_Fpfd(group, fpfd, test_fdco);
									return;
								}
							}
						}
					}
				}
			}
			throw new FrequencyPlanUnrealizableException("Failed in Do_Fixed_Fpfd()");
		}

		/// <summary>
		/// Tries three successively looser GCD searches over every Fdco combination. The first uses
		/// unscaled values with the Fpfd_Min_IntP floor. The second scales the Fdcos by 2^31 and
		/// uses the group's Fpfd_Min. The third also scales the inputs by 2^31. The first search
		/// that yields a factor is assigned.
		/// </summary>
		private void Do_Fixed_M_And_Px(FpfdPLLGroup group)
		{
			List<List<RationalFraction>> fdcox = Get_Fxcos_From_Each_PLL(group, null);
			RationalFraction Fdco_Min = group.Fdco_Min(this);

			PB_Factor solution =
				Do_Fixed_M_And_Px_Sub(group, fdcox, 1, 1, Fdco_Min, Fpfd_Min_IntP);
			if (solution != null) {
				Do_Assign_Fdco_Fpfd(group, solution);
				return;
			}

			solution = Do_Fixed_M_And_Px_Sub(group, fdcox, RationalFraction.Pow(2, 31), 1, Fdco_Min, group.Fpfd_Min);
			if (solution != null) {
				Do_Assign_Fdco_Fpfd(group, solution);
				return;
			}

			solution = Do_Fixed_M_And_Px_Sub(group, fdcox, RationalFraction.Pow(2, 31), RationalFraction.Pow(2, 31), Fdco_Min,
				group.Fpfd_Min);
			if (solution != null) {
				Do_Assign_Fdco_Fpfd(group, solution);
				return;
			}

			throw new FrequencyPlanUnrealizableException("Failed in Do_Guaranteed_Fixed_M_And_Px");
		}

		/// <summary>
		/// For each Fdco combination, the candidate Fpfd is the GCD of all scaled inputs and scaled
		/// Fdcos. A GCD in range is used as is; one below fpfd_min skips the set; one above
		/// Fpfd_Max is divided by ceil(common/Fpfd_Max). Example: common 30e6 and Fpfd_Max 8e6 give
		/// divider 4 and Fpfd 7.5e6. Returns null when no set passes Is_All_Px_Valid.
		/// </summary>
		private PB_Factor Do_Fixed_M_And_Px_Sub(FpfdPLLGroup group, List<List<RationalFraction>> fdco_sets, RationalFraction fdco_mult, RationalFraction fin_mult, RationalFraction fdco_min,
			RationalFraction fpfd_min)
		{
			OnDebugMessage("{0} = Trying pb_m = {1}, pb_fdco_min = {2}, pb_fpfd_min = {3}", fdco_mult, fin_mult, fdco_min.ToFreqString(), fpfd_min.ToFreqString());
			RationalFraction input_gcd = SolverUtils.Gcd(group.Inputs.Select(x => RationalFraction.Mult(x.Frequency, fin_mult)).ToList());
			RationalFraction fdco_max = Fdco_Max_For_PLL(group.PLLs[0], Solution.Fvco);

			foreach (List<RationalFraction> fdcos in fdco_sets) {
				// Every PLL's Fdco in the set is bounded by the first PLL's maximum.
				if (!fdcos.Any(x => x < fdco_min || x > fdco_max)) {
					RationalFraction fdco_gcd = SolverUtils.Gcd(fdcos.Select(x => RationalFraction.Mult(x, fdco_mult)).ToList());
					RationalFraction common = SolverUtils.Gcd(input_gcd, fdco_gcd);
					RationalFraction fpfd;
					if (common >= fpfd_min && common <= group.Fpfd_Max) {
						fpfd = common;
					} else {
						if (!(common > group.Fpfd_Max)) {
							continue;
						}
						RationalFraction divider = RationalFraction.Div(common, group.Fpfd_Max).Ceil();
						fpfd = RationalFraction.Div(common, divider);
					}

					if (Is_All_Px_Valid(group.Inputs, fpfd)) {
						OnDebugMessage("Selected Fpfd = {0}", fpfd.ToFreqString());
						PB_Factor pb = new PB_Factor();
						pb.Fpfd = fpfd;
						// Holds one Fdco per PLL in the order of group.PLLs; the group overload of
						// Do_Assign_Fdco_Fpfd relies on that index match.
						pb.Fdcos = new PelsaRel<RationalFraction>(group.PLLs.Count, true);
						for (int i = 0; i < group.PLLs.Count; i++) {
							pb.Fdcos[i] = fdcos[i];
						}
						return pb;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Among this PLL's in-range Fdco multiples, keeps the one with the lowest N-divider tone
		/// score. On a tie the earlier multiple stays, because only a strictly lower score replaces
		/// it.
		/// </summary>
		private void Do_Free_Run(Si538xPLLConfig pll) {
			OnDebugMessage("Trying Freerun for PLL {0}", pll.Name);

			RationalFraction fdco_for_lowest_free_run_freq = null;
			double score_for_lowest_free_run_freq = Int32.MaxValue;

			foreach (RationalFraction fdco in Fdco_Multiples[pll].Select(x => x.Multiple)) {
				if (fdco >= Fdco_Min_For_PLL(pll, Solution.Fvco)) {
					if (fdco <= Fdco_Max_For_PLL(pll, Solution.Fvco)) {
						RationalFraction n = RationalFraction.Div(Solution.Fvco, fdco);
						double test_fr_score =
							N_Divider_Tone_Score(pll.Index, true, Solution.Fvco, n, fdco, pll.Assigned_Outputs);

						if (test_fr_score < score_for_lowest_free_run_freq) {
							fdco_for_lowest_free_run_freq = fdco;
							score_for_lowest_free_run_freq = test_fr_score;

						}
					}
				}
			}

			// Reached when no multiple lies in range or no score falls below Int32.MaxValue.
			if (fdco_for_lowest_free_run_freq == null) {
//This really shouldn't happen because the common multiple group list would fail out first
				throw new Exception("Failed to find free run Fdco for PLL");
			}

			Assign_Fdco_And_NR(pll, fdco_for_lowest_free_run_freq);
		}

		/// <summary>
		/// Used for the PLLs after the first in a group: they share the group's Fpfd but take their
		/// own first in-range Fdco whose M fits the limits.
		/// </summary>
		private void Do_Assign_Fpfd_Only(RationalFraction fpfd, Si538xPLLConfig pll) {
			foreach (RationalFraction fdco in Fdco_Multiples[pll].Select(x => x.Multiple)) {
				SolverUtils.Check_Cancel();
				if (fdco >= Fdco_Min_For_PLL(pll, Solution.Fvco)) {
					if (fdco <= Fdco_Max_For_PLL(pll, Solution.Fvco)) {
						RationalFraction m = RationalFraction.Div(fdco, fpfd);
						OnDebugMessage("Trying M={0}", m);
						if (M_Outer_Limits.Can_Store(m)) {
							if (!Skip_Px_Mx_Due_To_Bug(m) && Is_All_Px_Valid(pll.Assigned_Inputs, fpfd)) {
								Do_Assign_Fdco_Fpfd(pll, fpfd, fdco);
								return;
							}
						}
					}
				}
			}
			throw new FrequencyPlanUnrealizableException("Failed in Do_Assign_Fpfd_Only()");
		}

		/// <summary>
		/// Writes Px for every input assigned to the PLL. Find_Best_Fdco may then replace the given
		/// Fdco, and M is derived from the replacement, so the stored Fdco and M stay consistent.
		/// </summary>
		private void Do_Assign_Fdco_Fpfd(Si538xPLLConfig pll, RationalFraction fpfd, RationalFraction fdco) {
			OnDebugMessage("PLL {0}: Assign Fpfd={1}, Fdco={2}", pll.Name, fpfd.ToFreqString(), fdco.ToFreqString());
			foreach (Si538xRefOrInputConfig input in pll.Assigned_Inputs) {
				RationalFraction px = RationalFraction.Div(input.Frequency, fpfd);
				Solution.P[input] = px;
				this.OnDebugMessage("Assign input {0} Px={1}", input.Suffix, px);
			}

			RationalFraction best_fdco = Find_Best_Fdco(pll, fdco, Solution.Fvco);
			RationalFraction m = RationalFraction.Div(best_fdco, fpfd);

			OnDebugMessage("PLL {0} Select M={1}", pll.Index, m);
			Assign_Fdco_And_NR(pll, best_fdco);
			Assign_Fpfd_M(pll, fpfd, m);
		}

		/// <summary>
		/// N is set from Fvco/Fdco and each assigned output gets R = Fdco/Fout. Example: Fvco 14e9
		/// and Fdco 700e6 give N = 20; a 100e6 output then gets R = 7.
		/// </summary>
		public void Assign_Fdco_And_NR(Si538xPLLConfig pll, RationalFraction fdco) {
			List<Si538xClockOutputConfig> assigned_outputs = pll.Assigned_Outputs.ToList();

			OnDebugMessage("PLL {0} Select Fdco dco={1}", pll.Index, fdco.ToFreqString());
			Solution.Fdco[pll.Index] = fdco;

			RationalFraction n = RationalFraction.Div(Solution.Fvco, fdco);
			OnDebugMessage("PLL {0} Select n={1}", pll.Index, n);

			Solution.N.Set(pll, Solution.Fvco, fdco);

			foreach (Si538xClockOutputConfig output in assigned_outputs) {
//Write R
				RationalFraction r = RationalFraction.Div(fdco, output.Frequency);
				Solution.R[output] = r;
				OnDebugMessage("Set r for {0} to {1}", output.Suffix, r);
			}
		}

		private void Do_Assign_Fdco_Fpfd(FpfdPLLGroup group, RationalFraction fpfd,
			RationalFraction fdco) {
			// Only the first PLL takes the searched Fdco; the others reuse Fpfd and choose their
			// own Fdco.
			Do_Assign_Fdco_Fpfd(group.PLLs[0], fpfd, fdco);

			for (int i = 1; i < group.PLLs.Count; i++) {
				Do_Assign_Fpfd_Only(fpfd, group.PLLs[i]);
			}
		}

		private void Do_Assign_Fdco_Fpfd(FpfdPLLGroup group, PB_Factor factor) {
			for (int i = 0; i < group.PLLs.Count; i++) {
				Do_Assign_Fdco_Fpfd(group.PLLs[i], factor.Fpfd, factor.Fdcos[i]);
			}
		}

		/// <summary>
		/// When Fpfd equals exactly 1, M is stored divided by 256; any other Fpfd stores M
		/// unchanged.
		/// </summary>
		protected void Assign_Fpfd_M(Si538xPLLConfig pll, RationalFraction fpfd, RationalFraction m) {
			if (fpfd == 1) {
				m = RationalFraction.Div(m, 256);
			}
			Solution.Fpfd[pll.Index] = fpfd;
			Solution.M_Outer[pll.Index] = m;
		}

		/// <summary>
		/// Returns the stored multiples when present. Otherwise it computes groups between Fdco_Min
		/// and Fvco/10, which needs fvco; that result is not stored in Fdco_Multiples.
		/// </summary>
		protected IEnumerable<RationalFraction> Fdcos(Si538xPLLConfig pll, RationalFraction fvco) {
			MultipleGroupList test_multiples;

			if (Fdco_Multiples.ContainsKey(pll)) {
				test_multiples = Fdco_Multiples[pll];
			} else {
				if (fvco == null) {
					throw new ArgumentException("If pll_samples has not been populated, you need to supply an fvco");
				}

				test_multiples = FreqUtils.Find_Common_Multiple_Groups(FreqUtils.CommonMode.Quotient,
					pll.Assigned_Outputs, Fdco_Min, RationalFraction.Div(fvco, 10),
					max_groups: Max_Num_Fdco_Variations, preferred_mult: Fdco_Solve_Order(pll.Index));
			}


			return test_multiples.Select(x => x.Multiple); //Already sorted
		}

		internal List<List<RationalFraction>> Get_Fxcos_From_Each_PLL(FpfdPLLGroupBase group, RationalFraction fvco) {
			//don't use the whole list ... it use use lots of memory, possibly way too much.

			List<IList<RationalFraction>> pll_fxcos = new List<IList<RationalFraction>>();

			// Caps the Cartesian product size: four or more PLLs keep 25 each (25^4 = 390,625
			// combinations), three keep 75 (421,875), and fewer keep up to Int16.MaxValue.
			int keep_qty = (group.PLLs.Count >= 4) ? 25 : (group.PLLs.Count >= 3) ? 75 : Int16.MaxValue;

			foreach (Si538xPLLConfig pll in group.PLLs) {
				List<RationalFraction> fdcos_for_pll = Fdcos(pll, fvco).Take(keep_qty).ToList();

				pll_fxcos.Add(fdcos_for_pll);
			}

			return ListUtils.Cartesian_Product(pll_fxcos);
		}

		protected void Define_Fdco_Groups(Int32 max_fdco_common_multiples) {
			// From die revision C0 onward, a PLL whose outputs share one frequency is skipped and
			// gets no Fdco_Multiples entry.
			foreach (Si538xPLLConfig pll in Design.Meta.Assigned_PLLs(true, true)) {
				IEnumerable<Si538xClockOutputConfig> outputs = Design.Meta.Assigned_Outputs(pll.Index);

				if (this.Design.Die_Revision_For_Write >= Si538xDieRevision.C0) {
					if (outputs.Num_Unique_Frequencies() == 1) {
						continue;
					}
				}
				
				RationalFraction min_mult_allowed = Fdco_Min_For_PLL(pll, Solution.Fvco);
				RationalFraction max_mult_allowed = Fdco_Max_For_PLL(pll, Solution.Fvco);
				MultipleGroupList fdco_groups = FreqUtils.Find_Common_Multiple_Groups(FreqUtils.CommonMode.Quotient, outputs, min_mult_allowed, max_mult_allowed, max_groups:max_fdco_common_multiples,
					preferred_mult:Fdco_Solve_Order(pll.Index));

				Debug_Multiples(fdco_groups, false, "Trial Common Fdco Multiple Groups for PLL {0}, Fdco Range = {1} to {2}", pll.User_Name, Calculate.ToEngineeringFormat(min_mult_allowed.ToDouble(), 3), Calculate.ToEngineeringFormat(max_mult_allowed.ToDouble(), 3));

				// No common multiple inside the PLL's Fdco range makes the plan unrealizable; the
				// message names the outputs involved.
				if (fdco_groups.Count == 0) {
					string message = outputs.Select(x => x.User_Name).Join_To_String("; ");
					throw new FrequencyPlanUnrealizableException("Assigned Outputs {0} to PLL {1} produce no common multiple group with Fdco in allowed range", message, pll.User_Name);
				} else {
					Fdco_Multiples[pll] = fdco_groups;
				}

			}
		}

		#region class_FpfdPLLGroup
		public class FpfdPLLGroup : FpfdPLLGroupBase {
			public FpfdPLLGroup()
				: base() {

			}

			/// <summary>
			/// Group samples always come from the first PLL's multiples.
			/// </summary>
			public MultipleGroupList Sample_Fdco_Multiples(Si5347FreqPlanSolver solver) {
				return solver.Fdco_Multiples[PLLs[0]];
			}


			/// <summary>
			/// Lazily filters the first PLL's multiples to the group minimum and the first PLL's
			/// Fdco maximum.
			/// </summary>
			public IEnumerable<RationalFraction> Sample_Fdcos(Si5347FreqPlanSolver solver) {
				RationalFraction fdco_min = Fdco_Min(solver);
				MultipleGroupList multiples = Sample_Fdco_Multiples(solver);
				RationalFraction fdco_at_or_above_fdco_max = solver.Fdco_Max_For_PLL(PLLs[0], solver.Solution.Fvco);

				return multiples.Select(x => x.Multiple).Where(
					x => x >= fdco_min && x <= fdco_at_or_above_fdco_max);
			}

			/// <summary>
			/// IO delay takes precedence over HS, which takes precedence over the default minimum.
			/// </summary>
			public RationalFraction Fdco_Min(Si5347FreqPlanSolverBase solver) {
				if (Has_IO_Delay) {
					return solver.Fdco_Min_With_IO_Delay;
				}
				if (Has_HS) {
					return solver.Fdco_Min_With_HS;
				}
				return solver.Fdco_Min;
			}

		}
		#endregion class_FpfdPLLGroup

		#region class_FpfdPLLGroupList
		public class FpfdPLLGroupList : FpfdPLLGroupList<FpfdPLLGroup> {
			public
				FpfdPLLGroupList(Si538xDesign design)
				: base(design, false) {
			}

			public
				FpfdPLLGroupList(Si5347FreqPlanSolverBase solver)
				: base(solver, false) {
			}


			/// <summary>
			/// Lets the generic base list create this solver's group type.
			/// </summary>
			protected override FpfdPLLGroup Create_Group() {
				return new FpfdPLLGroup();
			}
		}
		#endregion class_FpfdPLLGroupList

		#region OTHER_CLASSES_ETC

		/// <summary>
		/// Result of Do_Fixed_M_And_Px_Sub: one shared Fpfd plus one Fdco per PLL of the group.
		/// </summary>
		private class PB_Factor {
			public RationalFraction Fpfd;
			public List<RationalFraction> Fdcos;
		}
		#endregion OTHER_CLASSES_ETC
	}
}
