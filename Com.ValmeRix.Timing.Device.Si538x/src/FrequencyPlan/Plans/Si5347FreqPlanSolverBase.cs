/*
 * Checks solved frequency plans and helps search for them on multi-PLL devices of the Si5347,
 * Si5348 and Si5381 architectures. Do_Validate walks a finished Solution PLL by PLL, then input by
 * input, then output by output, and adds one error to the list for each broken rule. The Fdco
 * bounds come from Fdco_Min_For_PLL and Fdco_Max_For_PLL, which Find_Best_Fdco also uses to limit
 * its search. FpfdPLLGroupList merges PLLs that share an input into groups, folds their per-PLL
 * Fpfd bounds into one pair per group, and builds each group's candidate Fpfds from its input
 * frequencies.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Com.ValmeRix.Timing.Device.Data;
	using Com.ValmeRix.Timing.Device.FrequencyPlan;
	using Com.ValmeRix.Timing.Device.Misc;
	using Com.ValmeRix.Timing.Device.Si538x.Data;
	using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
	using Com.ValmeRix.Timing.Device.Si538x.Misc;
	using Com.ValmeRix.Timing.Misc;
	using A;
	
	public abstract class Si5347FreqPlanSolverBase: Si538xMultiPLLFreqPlanSolver
	{
		protected static double Min_N_1pps;
		protected static double Min_N_Standard;
	
		/// <summary>
		/// Exposed to the composing solver as Force_Adjust_Divider_N.
		/// </summary>
		internal bool 
			Solver_Flag;
		
		/// <summary>
		/// Filled once by the constructor from Gen_Mi_Fracs(false) and exposed as Fnms.
		/// </summary>
		internal IEnumerable<RationalFraction> 
			Mi_Fracs;

	// The composing solver's names for the M inner fractions to try and the solver's flag.
	internal IEnumerable<RationalFraction> Fnms { get { return Mi_Fracs; } set { Mi_Fracs = value; } }
	internal bool Force_Adjust_Divider_N { get { return Solver_Flag; } set { Solver_Flag = value; } }

	// Fvco fixed by the user (not the searched one): no configuration sets it, so it stays off.
	public bool Is_Fixed_Fvco { get; set; }
	protected bool Is_Fvco_Fixed => Is_Fixed_Fvco;

	// The offsets tried on the M inner divider below its highest value: none beside zero is
	// stated by the code.
	protected IEnumerable<RationalFraction> Fvco_Solve_Order_For_PLL => new RationalFraction[] { 0 };
	protected IEnumerable<RationalFraction> HA => Fvco_Solve_Order_For_PLL;
	/// <summary>
	/// Hides the base Solution with a typed view; the explicit cast throws InvalidCastException if
	/// the base holds a non-null plan of another type.
	/// </summary>
	public new Si5347FreqPlan 
			Solution
	{
		get
		{
			return (Si5347FreqPlan)base.Solution;
		}
		
		set
		{
			base.Solution = 
				value;
		}
	}
	
	public Si5347FreqPlanSolverBase(Si538xDesign 
			design): base(design)
	{
		Mi_Fracs = Gen_Mi_Fracs(false);
		// Only Si5347, Si5348 and Si5381 designs pass; any other architecture throws with the
		// design's Arch_ID.
		if (design.Arch_ID != Si538xArchID.Si5347)
		{
			if (design.Arch_ID != Si538xArchID.Si5348 && 
				design.Arch_ID != Si538xArchID.Si5381)
			{
				throw new AGL(XDF.ZZ(202517), 
					design.Arch_ID);
			}
		}
			
		// When the design fixes a per-PLL Fpfd, both bound fields point to the same array, so each
		// PLL gets an equal min and max. FpfdPLLGroupList clones these arrays before filling gaps,
		// so the shared array is not changed.
		if (design.Fpfd_Set_By_PLL != null)
		{
			Fpfd_Min_By_PLL = 
			Fpfd_Max_By_PLL = 
				design.Fpfd_Set_By_PLL;
		}
	}
	
	/// <summary>
	/// Checks in a fixed order, and the first match wins: 1 Hz input, then IO delay, then hitless
	/// switching, else Fdco_Min. Only the 1 Hz branch reads fvco, and only when Fdco_Min_1pps is
	/// null; it then builds the bound from fvco and OA(21).
	/// </summary>
	protected 
	RationalFraction 
		Fdco_Min_For_PLL(Si538xPLLConfig 
			pll, 
		RationalFraction 
			fvco)
	{
		if (pll.Has_1Hz_Input)
		{
			return Fdco_Min_1pps != null ? Fdco_Min_1pps : 
				RationalFraction.HZ(fvco, RationalFraction.OA(21));
		}
		
		if (pll.Is_IO_Delay_Used)
		{
			return Fdco_Min_With_IO_Delay;
		}
		
		if (pll.Is_Hitless_Switching_Used)
		{
			return Fdco_Min_With_HS;
		}
		
		return Fdco_Min;
	}
	
	protected 
	RationalFraction 
		Fdco_Max_For_PLL(Si538xPLLConfig 
			pll, 
		RationalFraction 
			fvco)
	{
		// min_n is 10.5 for a PLL with a 1 Hz input, else 10. The fallback bound is built from
		// fvco and OA(min_n) in both branches.
		double
			min_n = Min_N(pll.Index);
		// For a 1 Hz PLL only Fdco_Max_1pps can override the computed bound; Fdco_Max is not
		// consulted.
		if (pll.Has_1Hz_Input)
		{
			return Fdco_Max_1pps != null ? Fdco_Max_1pps : 
				RationalFraction.HZ(fvco, RationalFraction.OA(min_n));
		}
		
		return Fdco_Max != null ? Fdco_Max : 
			RationalFraction.HZ(fvco, RationalFraction.OA(min_n));
	}
	
	protected 
	override 
	void Do_Validate(MultiLineText 
			errors)
	{
		// Runs before the per-PLL, per-input and per-output checks, so its errors come first in
		// the list.
		Validate_Exact_MAXAB(errors);
		
		foreach (Si538xPLLConfig 
			pll in Design.Config.PLLs)
		{
			// The M outer limit is checked only for PLLs not in free run, and only once an M outer
			// value exists.
			if (!pll.Free_Run_Enable)
			{
				if (Solution.M_Outer[pll.Index] != null)
				{
					string 
						error = M_Outer_Limits.Error(
							Solution.M_Outer[pll.Index], DividerLimitCheckMode.StepBit1);
							
					if (error != "")
					{
						errors.WA(XDF.ZZ(201296), 
							pll.Name, 
							Solution.M_Outer[pll.Index], 
							error);
					}
				}
			}
			
			NDivider 
				n = Solution.N[pll.Index];
			if (n != null)
			{
				if (n.Value != null)
				{
					if (RationalFraction.WA(n.Value, Min_N(pll.Index)))
					{
						errors.WA(XDF.ZZ(201349), 
							pll.Index, 
							n.Value, 
							Min_N(pll.Index));
					}
				}
			}
			
			// Both bounds use the single Solution.Fvco shared by all PLLs, but each PLL may take a
			// different branch in the bound methods.
			RationalFraction 
				fdco_min = Fdco_Min_For_PLL(pll, Solution.Fvco), 
				fdco_max = Fdco_Max_For_PLL(pll, Solution.Fvco), 
				fdco     = Solution.Fdco[pll.Index];
				
			if (fdco != null)
			{
				// For a non-free-run PLL with hitless switching and an M_Outer for which IZ()
				// holds, the lower check uses Fdco_Min_With_HS. It does so even when a 1 Hz input
				// or IO delay would make Fdco_Min_For_PLL choose another bound. The upper check
				// below runs in either case.
				bool 
					hs_check = !pll.Free_Run_Enable && 
						Solution.M_Outer[pll.Index].IZ() && 
						pll.Is_Hitless_Switching_Used;
						
				if (hs_check)
				{
					if (RationalFraction.WA(fdco, Fdco_Min_With_HS))
					{
						errors.WA(
							XDF.ZZ(201448), 
							pll.Name, 
							fdco.ToFreqString(RationalFraction.FormatMode.Long), 
							Fdco_Min.ToFreqString(RationalFraction.FormatMode.Long)
						);
					}
				}
				else if (RationalFraction.WA(fdco, fdco_min))
				{
					errors.WA(XDF.ZZ(201612), 
						pll.Name, 
						fdco.ToFreqString(RationalFraction.FormatMode.Long), 
						fdco_min.ToFreqString(RationalFraction.FormatMode.Long)
					);
				}
				
				if (RationalFraction.FA(fdco, fdco_max))
				{
					errors.WA(XDF.ZZ(201707), 
						pll.Name, 
						fdco.ToFreqString(RationalFraction.FormatMode.Long), 
						fdco_max.ToFreqString(RationalFraction.FormatMode.Long)
					);
				}
			}
		}
		
		foreach (Si538xClockInputConfig 
			input in Inputs)
		{
			// Only inputs with a hardware P divider are checked. A missing P is reported on its
			// own, and the frequency checks then need a P value.
			if (input.Has_Hardware_P_Divider)
			{
				RationalFraction 
					p = Solution.P[input];
				
				if (p == null)
				{
					errors.WA(XDF.ZZ(201804), 
						input.User_Name
					);
				}
				else
				{
					string 
						error = P_Limits.Error(p, DividerLimitCheckMode.StepBit1);
						
					if (error != "")
					{
						errors.WA(XDF.ZZ(201883), 
							input.Suffix, 
							input, 
							error);
					}
					
					foreach (Si538xPLLConfig 
						pll in input.PLLs_Assigned_To())
					{
						// Compares the input frequency taken with p through HZ against the Fpfd of
						// each PLL the input feeds.
						if (RationalFraction.LA(
							RationalFraction.HZ(input.Frequency, p), 
							Solution.Fpfd[pll.Index])
						)
						{
							errors.WA(XDF.ZZ(201932), 
								input.User_Name, 
								pll.Name
							);
						}
						
						// o is rebuilt from the PLL's Fdco, its effective M outer and this input's
						// p, and is then compared with the input's own frequency.
						RationalFraction 
							o = RationalFraction.MZ(
								RationalFraction.HZ(Solution.Fdco[pll.Index], 
									Solution.Effective_M_Outer(pll.Index)), 
									p);
						if (RationalFraction.LA(o, input.Frequency))
						{
							errors.WA(XDF.ZZ(202005), 
								input.User_Name, 
								input.Frequency.ToFreqString(RationalFraction.FormatMode.Long), 
								o.ToFreqString(RationalFraction.FormatMode.Long)
							);
						}
					}
				}
			}
		}
		
		foreach (Si538xClockOutputConfig 
			output in Outputs)
		{
			RationalFraction 
				r = Solution.R[output];
			if (r == null)
			{
				errors.WA(
					XDF.ZZ(202120), 
					output.User_Name);
			}
			else
			{
				// R limits take the solver and the output as well as r, so the allowed range can
				// vary by output.
				string 
					error = R_Limits.Error(this, output, r);
					
				if (error != "")
				{
					errors.WA(XDF.ZZ(202201), 
						output.Suffix, 
						output, 
						error);
				}
				
				Si538xPLLConfig 
					pll = output.PLL_Config;
					
				// Uses the Fdco of the PLL that drives this output, combined with r, against the
				// requested output frequency.
				if (RationalFraction.LA(
					RationalFraction.HZ(Solution.Fdco[pll.Index], r), output.Frequency))
				{
					errors.WA(XDF.ZZ(202250), 
						output.User_Name, 
						pll.Name
					);
				}
			}
		}
	}
	
	/// <summary>
	/// Holds PLLs that must share one Fpfd. FpfdPLLGroupList sets Fpfd_Min, Fpfd_Max and CQs. The
	/// derived properties, which have private setters, are valid only after Finish.
	/// </summary>
	public abstract 
	class 
		FpfdPLLGroupBase
	{
		bool 
			has_hs, 
			has_io_delay;
			
		List<ISi538xRefOrInputConfig> 
			inputs;
			
		RationalFraction 
			fin_min;
			
		List<Si538xClockOutputConfig> 
			outputs;
			
		string 
			pll_names, 
			input_names, 
			output_names;
			
	public RationalFraction 
			Fpfd_Min;
			
	public RationalFraction 
			Fpfd_Max;
			
	public ClockCommonQuotients 
			CQs;
			
	public List<Si538xPLLConfig> 
			PLLs = new List<Si538xPLLConfig>();
		
	protected 
	FpfdPLLGroupBase()
	{
	}
	
	public 
	bool 
		Has_HS
	{
		get
		{
			return has_hs;
		}
		
		private 
		set
		{
			has_hs = 
			value;
		}
	}
	
	public 
	bool 
		Has_IO_Delay
	{
		get
		{
			return has_io_delay;
		}
		
		private 
		set
		{
			has_io_delay = 
			value;
		}
	}
	
	public 
	List<ISi538xRefOrInputConfig> 
		Inputs
	{
		get
		{
			return inputs;
		}
		
		private 
		set
		{
			inputs = 
			value;
		}
	}
	
	public 
	RationalFraction 
		Fin_Min
	{
		get
		{
			return fin_min;
		}
		
		private 
		set
		{
			fin_min = 
			value;
		}
	}
	
	public 
	List<Si538xClockOutputConfig> 
		Outputs
	{
		get
		{
			return outputs;
		}
		
		private 
		set
		{
			outputs = 
			value;
		}
	}
	
	public 
	string 
		PLL_Names
	{
		get
		{
			return pll_names;
		}
		
		private 
		set
		{
			pll_names = 
			value;
		}
	}
	
	public 
	string 
		Input_Names
	{
		get
		{
			return input_names;
		}
		
		private 
		set
		{
			input_names = 
			value;
		}
	}
	
	public 
	string 
		Output_Names
	{
		get
		{
			return output_names;
		}
		
		private 
		set
		{
			output_names = 
			value;
		}
	}
	
	public 
	IEnumerable<RationalFraction> 
		Fpfds()
	{
		// CQs is set only for groups with at least one input, so call this only on such groups.
		return CQs.Enumerate(FidSolveOrder.Increasing);
	}
	
	public 
	bool 
		Is_Fpfd_Fixed
	{
		get
		{
			// A null Fpfd_Min means the Fpfd is not fixed, whatever Fpfd_Max holds.
			return Fpfd_Min != null && RationalFraction.KA(Fpfd_Min, Fpfd_Max);
		}
	}
	
	public 
	bool 
		Is_Free_Run_Only
	{
		get
		{
			// True only for a group of exactly one PLL that has Free_Run_Enable set.
			return PLLs.Count == 1 && PLLs[0].Free_Run_Enable;
		}
	}
	
	public 
	void 
		Finish()
	{
		// Inputs is deduplicated because merged PLLs can share an input; Outputs below is not.
		// Inputs must be built first, since Fin_Min and Input_Names read it.
		Inputs = PLLs.SelectMany(pll => pll.Assigned_Inputs).Distinct().ToList();
		
		Fin_Min = Inputs.Min(input => input.Frequency);
		
		Has_HS = PLLs.Any(pll => pll.Is_Hitless_Switching_Used);
		
		Has_IO_Delay = PLLs.Any(pll => pll.Is_IO_Delay_Used);
		
		PLL_Names = PLLs.Select(pll => pll.Name).LZ(XDF.ZZ(105962));
		
		Outputs = PLLs.SelectMany(pll => pll.Assigned_Outputs).ToList();
		
		Input_Names = Inputs.Select(input => input.User_Name).LZ(XDF.ZZ(105962));
			
		Output_Names = Outputs.Select(output => output.User_Name).LZ(XDF.ZZ(105962));
	}
	
	public override 
	string 
		ToString()
	{
		return XDF.ZZ(310097).GZ(
			PLL_Names, Input_Names, Output_Names, Has_HS
		);
	}
	
	} // FpfdPLLGroupBase
	
	/// <summary>
	/// A list of groups that keeps every PLL in exactly one group after construction, with groups
	/// linked through any shared input.
	/// </summary>
	public abstract 
	class 
		FpfdPLLGroupList<T>: List<T> 
		
	where T: FpfdPLLGroupBase
	{
		protected abstract 
		T 
			Create_Group();
			
		public 
		FpfdPLLGroupList(Si538xDesign design, 
			bool 
			include_free_run_only)
		{
			// Starts with one group per assigned PLL; free-run-only PLLs are included when the
			// flag asks for them.
			foreach (Si538xPLLConfig pll in design.Meta.Assigned_PLLs(true, 
				include_free_run_only))
			{
				T 
					group = Create_Group();

				group.PLLs.Add(pll);
				
				Add(group);
			}
				
			foreach (ISi538xRefOrInputConfig input in design.Meta.Assigned_Inputs())
			{				
				List<Si538xPLLConfig> 
					plls = input.PLLs_Assigned_To();

				if (plls.Count > 1)
				{
					T 
						new_group,
						old_group = Find(plls[0]);
						
					// Merges into the group of the input's first PLL and empties each other group.
					// A moved PLL is found in old_group later, so it is never added twice. For
					// example, if input A feeds PLL0 and PLL1 and input B feeds PLL1 and PLL2, A
					// gives {0,1} and an empty group, and B then gives {0,1,2}.
					for (int j = 1; j < plls.Count; j++)
					{
						Si538xPLLConfig 
							old_pll = plls[j];
							
						new_group = Find(old_pll);
						
						if (old_group != new_group)
						{
							old_group.PLLs.AddRange(new_group.PLLs);
							
							new_group.PLLs.Clear();
						}
					}
				}
			}
			
			// Iterates over a copy because removing from the list while enumerating it would
			// throw. Finish runs only after all merging is done.
			foreach (T group in this.ToList())
			{
				if (group.PLLs.Count == 0)
				{
					Remove(group);
				}
				else
				{
					group.Finish();
				}
			}
		}
			
		public 
		FpfdPLLGroupList(Si5347FreqPlanSolverBase 
				solver, 
			Si538xDesign 
				design, 
			RationalFraction 
				global_fpfd_min, 
			RationalFraction 
				global_fpfd_max, 
			RationalFraction[] 
				per_pll_fpfd_min, 
			RationalFraction[]
				per_pll_fpfd_max, 
			bool 
				include_free_run_only):
			this(design, include_free_run_only)
		{
			// A per-PLL array with gaps takes the global bound in each gap. With no array at all,
			// every group gets the global bound directly below.
			if (per_pll_fpfd_min != null)
			{
				per_pll_fpfd_min = (RationalFraction[])per_pll_fpfd_min.Clone();
				
				foreach (Si538xPLLConfig pll in design.Config.PLLs)
				{
					if (per_pll_fpfd_min[pll.Index] == null)
					{
						per_pll_fpfd_min[pll.Index] = global_fpfd_min;
					}
				}
			}
			
			if (per_pll_fpfd_max != null)
			{
				per_pll_fpfd_max = (RationalFraction[])per_pll_fpfd_max.Clone();
				
				foreach (Si538xPLLConfig pll in design.Config.PLLs)
				{
					if (per_pll_fpfd_max[pll.Index] == null)
					{
						per_pll_fpfd_max[pll.Index] = global_fpfd_max;
					}
				}
			}
			
			// For each member PLL, the group bound is replaced when it is still null or when WA
			// (for min) or FA (for max) holds against that PLL's bound. This leaves one bound pair
			// per group.
			foreach (T group in this)
			{
				if (per_pll_fpfd_min != null)
				{
					foreach (Si538xPLLConfig pll in group.PLLs)
					{
						if (group.Fpfd_Min == null || 
							RationalFraction.WA(group.Fpfd_Min, per_pll_fpfd_min[pll.Index]))
						{
							group.Fpfd_Min = per_pll_fpfd_min[pll.Index];
						}
					}
				}
				else
				{
					group.Fpfd_Min = global_fpfd_min;
				}
				
				if (per_pll_fpfd_max != null)
				{
					foreach (Si538xPLLConfig pll in group.PLLs)
					{
						if (group.Fpfd_Max == null || 
							RationalFraction.FA(group.Fpfd_Max, per_pll_fpfd_max[pll.Index]))
						{
							group.Fpfd_Max = per_pll_fpfd_max[pll.Index];
						}
					}
				}
				else
				{
					group.Fpfd_Max = global_fpfd_max;
				}
			}
			
			foreach (T group in this)
			{
				// Groups with no inputs keep CQs null.
				if (group.Inputs.Any())
				{
					group.CQs = FreqUtils.Common_Quotients(
						group.Inputs, group.Fpfd_Min, group.Fpfd_Max);
					
					solver.Debug_Quotients(
						group.CQs, 
						FidSolveOrder.Increasing, 
						false,
						XDF.ZZ(206533), 
						Units.CZ((double)RationalFraction.GA(group.Fpfd_Min), 3), 
						Units.CZ((double)RationalFraction.GA(group.Fpfd_Max), 3)
					);
				}
			}
		}
		
		/// <summary>
		/// Takes the global and per-PLL Fpfd bounds from the solver's current fields.
		/// </summary>
		public 
		FpfdPLLGroupList(Si5347FreqPlanSolverBase 
				solver, 
			bool 
				include_free_run_only): this(solver, 
			solver.Design, 
			solver.Fpfd_Min, 
			solver.Fpfd_Max, 
			solver.Fpfd_Min_By_PLL, 
			solver.Fpfd_Max_By_PLL, 
			include_free_run_only)
		{
		}
		
		public 
		T 
			Find(Si538xPLLConfig 
				pll)
		{
			// Returns the first group holding the PLL by ==, or null when no group holds it.
			return Find(group => group.PLLs.Any(member => member == pll));
		}
	} // FpfdPLLGroupList
	
	/// <summary>
	/// Tries candidate Fdco values and keeps the one with the lowest tone score. The first strict
	/// improvement wins ties. It stops at the first out-of-bounds candidate or at a zero score, and
	/// returns initial_fdco when no candidate is scored.
	/// </summary>
	protected 
	RationalFraction 
		Find_Best_Fdco(Si538xPLLConfig 
			pll, 
		RationalFraction 
			fdco, 
		RationalFraction 
			fvco)
	{
		IEnumerable<Si538xClockOutputConfig> 
			outputs = 
				pll.Assigned_Outputs;
		
		RationalFraction 
			initial_fdco = 
				fdco, 
			best_fdco = 
				null;
				
		int 
			i = 
				0;
				
		RationalFraction 
			f = 
				null;
				
		double 
			best_score = int.MaxValue;
			
		FidSolveOrder 
			order = 
				Fdco_Solve_Order(pll.Index);
			
		RationalFraction 
			max_fdco = Fdco_Max_For_PLL(pll, fvco), 
			min_fdco = Fdco_Min_For_PLL(pll, fvco);
			
		// With exactly one distinct output frequency the search steps a factor f; with none or
		// several it steps a multiplier i.
		RationalFraction[] 
			fdcos = outputs.Select(output => output.Frequency).Distinct().ToArray();
			
		RationalFraction 
			output_f = 
				fdcos.Length == 1 ? fdcos[0] : null;
				
		bool 
			do_multiple = 
				output_f == null;
				
		// In multiplier mode i starts at 1. In non-Descending order it falls to 0 after one pass,
		// so only i = 1 is tried. In Descending order it rises until a candidate leaves the
		// bounds.
		if (do_multiple)
		{
			i = 1;
		}
		else
		{
			f = 
				RationalFraction.HZ(initial_fdco, output_f);
		}
		
		while (true)
		{
			fdco = do_multiple ? 
				RationalFraction.MZ(initial_fdco, RationalFraction.OA(i)) : 
					RationalFraction.MZ(output_f, f);
				
			// The bounds come from the same methods Do_Validate uses, so a returned candidate
			// passes those Fdco checks for this fvco.
			if (RationalFraction.FA(fdco, max_fdco) || 
				RationalFraction.WA(fdco, min_fdco))
			{
				OnDebugMessage(XDF.ZZ(202323), 
					i
				);
				
				break;
			}
			
			RationalFraction 
				n = RationalFraction.HZ(fvco, fdco);
			double 
				score = N_Divider_Tone_Score(pll.Index, true, fvco, n, fdco, 
					outputs);
			
			if (score < best_score)
			{
				best_fdco = fdco;
				best_score = score;
				OnDebugMessage(XDF.ZZ(202420), 
					score, i, n
				);
				
				if (score == 0)
				{
					break;
				}
			}
			
			if (do_multiple)
			{
				if (order == FidSolveOrder.Descending)
				{
					i++;
				}
				else
				{
					i--;
					if (i == 0)
					{
						break;
					}
				}
			}
			else
			{
				if (order == FidSolveOrder.Descending)
				{
					// In Descending order only the Fdco bound check ends the factor walk. In the
					// other order it also ends once WA(f, 1D) holds.
					f = RationalFraction.UZ(f, RationalFraction.OA(2));
				}
				else
				{
					f = RationalFraction.PZ(f, RationalFraction.OA(2));
					
					if (RationalFraction.WA(f, 1D))
					{
						break;
					}
				}
			}
		}
		
		// If no candidate is scored, the input Fdco is returned unchanged, even if it lies outside
		// the bounds.
		if (best_fdco == null)
		{
			best_fdco = initial_fdco;
		}
		
		return best_fdco;
	}
	
	/// <summary>
	/// Adds one tone estimate per clock, so an empty clocks sequence scores 0. The DCO range
	/// percent for n_index and the master-or-actual architecture feed each estimate.
	/// </summary>
	protected 
	double 
		N_Divider_Tone_Score(int 
			n_index, 
		bool 
			frac_exact_is_tone, 
		RationalFraction 
			fvco, 
		RationalFraction 
			n, 
		RationalFraction 
			fdco, 
		IEnumerable<IClockConfig> 
			clocks)
	{
		double 
			score = 0;
		foreach (IClockConfig clock in clocks)
		{
			double 
				fround = 
					(double)RationalFraction.GA(Design.Meta.DCO_Range_Pct(n_index));
			
			score += Si538xFreqPlan.Estimate_Tone_Nx_Inside_PLL(
				Tone_Score_Version, 
				Design.Master_Or_Actual.Arch_ID, 
				fvco, n, fdco, fround, clock);
		}
		
		return score;
	}
	
	protected 
	double 
		Min_N(int 
			pll_i)
	{
		// Uses that PLL's own 1 Hz flag; the parameterless overload uses the design-wide flag.
		return Min_N(Design.Config.PLLs[pll_i].Has_1Hz_Input);
	}
	
	protected 
	double 
		Min_N(bool 
			has_1pps)
	{
		return has_1pps ? 
			10.5 : 
			10D;
	}
	
	protected 
	double 
		Min_N()
	{
		return Min_N(Design.Meta.Has_1Hz_Input); 
	}
	
	} // Si5347FreqPlanSolverBase
}
