/*
 * Builds a frequency plan for a Si535x design by checking the design, splitting its planned
 * outputs between PLL A and PLL B, solving each PLL against an input and storing the result as
 * Solution. Do_Solve first rejects designs without usable inputs or outputs, plus some
 * grade-specific cases. It then builds both PLLs with features taken from the spread-spectrum and
 * VCXO settings. It walks output subsets until PLL A and PLL B can each find a VCO frequency for
 * their share, then assigns inputs, solves each PLL, and links every PLL, output and input back to
 * the plan. Solve errors are thrown only after Solution has been set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;
using NativeInterop;
using EnumHelper = NativeInterop.EnumHelper;

using C_=Com.ValmeRix.Timing.Device.Si535x.Data.ClockOutputFeature;
using ErrorCollector = A.MultiLineText;

namespace Com.ValmeRix.Timing.Device.Si535x.FrequencyPlan {
	/**
	 * <summary>Si535x frequency planner</summary>
	 */
	public class Si535xFreqPlanSolver : FreqPlanSolver<Si535xDesign, EstimatedPowerSet, Si535xFreqPlan, Si535xEasyDUT> {
		public Si535xFreqPlanSolver(Si535xDesign design) : base(design) {
		}

		/**
		 * <summary>Version of the frequency planner</summary>
		 */
		public static int Version = 3;

		/// <summary>
		/// The planner plans every part of the family: the parts its part dictionary lists.
		/// </summary>
		public static bool Is_Device_Supported(PartID part_id) {
			return Si535xGlobals.Parts.ContainsKey(part_id);
		}

		public static Si535xFreqPlanSolver Create_Solver(Si535xDesign design) {
			return new Si535xFreqPlanSolver(design);
		}

		protected override void Do_Solve() {

			// For now, do some sanity checking here first
			if (!this.Design.Is_Ready_To_Calculate_Plan()) {
				throw new DesignNotReadyToCalculateFrequencyPlanException();
			}

			var inputs = this.Design.Config.Inputs.Items;
			// Where is lazy, so Is_Output_Available runs again each time outputs is enumerated;
			// only non-disabled outputs within the part's maximum index remain.
			var outputs = this.Design.Config.Outputs.Items.Where(Is_Output_Available);

			if (CollectionChecks.IsNullOrEmpty(inputs, true) || CollectionChecks.IsNullOrEmpty(outputs, true)) {
				throw new DesignNotReadyToCalculateFrequencyPlanException();
			}

			var enabled_inputs = inputs.Where(X => X.Include_In_Freq_Plan);
			var enabled_outputs = outputs.Where(Y => Y.Include_In_Freq_Plan);
			if (CollectionChecks.IsNullOrEmpty(enabled_inputs, true) || CollectionChecks.IsNullOrEmpty(enabled_outputs, true)) {
				throw new DesignNotReadyToCalculateFrequencyPlanException();
			}

			// check some grade specific items
			if (this.Design.Part_Grade_Fixed == StringTable.GetString(269)) {
				var output_features = Si535xUtils.SelectOutputFeatures(outputs);
				// The two-input test counts enabled inputs, but reads features from every
				// available output, including ones left out of the plan.
				if (enabled_inputs.Count() == 2) {
					// with two inputs, at least one output has to select a feature
					if (output_features.All(X => X == ClockOutputFeature.None)) {
						throw new DesignNotReadyToCalculateFrequencyPlanException();
					}
				}
				// we error out if spread spectrum is enabled but no output uses PLL A
				if (!enabled_outputs.Any(X => EnumHelper.HasFlag(X.Features, ClockOutputFeature.PLLA)) && 
				     this.Design.Meta.Is_SS_Enabled) {
					throw new DesignNotReadyToCalculateFrequencyPlanException();
				}
			}

			// high frequency outputs on the upper drivers are not supported
			if (outputs.Any(X => X.Driver_Index > 5 && X.Frequency > 1.5e8)) {
				throw new FrequencyPlanUnrealizableException(StringTable.GetString(13267));
			}

			// Collects validation messages; the same list goes to each PLL.Solve call and into the
			// final plan.
			var errors = new MessageList(true, false);
			Si535xUtils.ValidateOutputConfigs(enabled_outputs, errors);

			var pllAFeatures = C_.PLLA;
			if (this.Design.Config.Spread_Spectrum_Feature_Enabled || this.Design.Meta.Is_SS_Pin_Enabled)
				pllAFeatures = C_.PLLA | C_.SpreadSpectrum;

			var pllA = new Si535xFreqPlanPLL(
				'A',
				pllAFeatures        // PLL A allows spread spectrum if it is enabled
			);
			var pllB = new Si535xFreqPlanPLL(
				'B',
				this.Design.Config.Vcxo_Feature_Enabled ? C_.VCXO : C_.PLLB  // PLL B allows VCXO if VCXO is enabled
			){ Absolute_Pull_Range = (int)this.Design.Config.Vcxo_Pull_Range };

			var freqPlanPLLs = new [] { pllA, pllB };

			// Outputs are handled highest frequency first.
			var freqPlanOuts = enabled_outputs
				.OrderByDescending(Y => Y.Frequency)
				.Select(Y => new Si535xFreqPlanOutput(Y)).ToList();

			// For each PLL that permits at least one output, the other PLL runs CountSolutions
			// over all planned outputs.
			foreach (var pll in freqPlanPLLs) {
				uint matching_outputs = pll.CountMatching(freqPlanOuts, KV => Permits_Output(pll, KV));
				if (matching_outputs != 0) {
					var opposite_pll = ClockOutputSelector.Except(freqPlanPLLs, pll).First();
					opposite_pll.CountSolutions(freqPlanOuts);
				}
			}

			// Only numbers the debug messages for each pass.
			var plan_pass = 0;
			
			// Each subset is a candidate for PLL A; the outputs not in it go to PLL B.
			foreach (var pass in SubsetGrouper.EnumerateSubsets(freqPlanOuts)) {
				Logger.Debug(string.Format(StringTable.GetString(13334), plan_pass++));

				var otherOutputs = freqPlanOuts.Except(pass);
				
				var prePlan = pllA.FindFvco(pass, true);
				var postPlan = pllB.FindFvco(otherOutputs, true);

				// An empty subset is allowed through, so that every output can go to PLL B.
				if (prePlan == null && pass.Any()) {
					continue;
				}

				// The first subset that works is kept; clearing the list and breaking ends the
				// search. If none works, both PLLs stay empty, and the count check below throws.
				if (postPlan != null || !otherOutputs.Any()) {
					pllA.Outputs.AddRange(pass);
					pllB.Outputs.AddRange(otherOutputs);
					freqPlanOuts.Clear();
					break;
				}
			}

			// assign inputs to plls
			Si535xClockInputConfig inputFro, inputVcxo;
			// Counts inputs by Mode rather than by Include_In_Freq_Plan. When more than one is
			// enabled, each PLL's source depends on its feature flags; otherwise both PLLs share
			// the single enabled input, or null if there is none.
			if (inputs.Count(X => X.Mode == ClockConfigMode.Enabled) > 1) {
				inputFro = (EnumHelper.HasFlag(pllA.Enabled_Features, C_.SpreadSpectrum) || EnumHelper.HasFlag(pllA.Enabled_Features, C_.PLLA))
					? Design.Config.Spread_Spectrum_Source : Design.Config.None_Feature_Source;
				inputVcxo = (EnumHelper.HasFlag(pllB.Enabled_Features, C_.VCXO) || EnumHelper.HasFlag(pllB.Enabled_Features, C_.PLLB))
					? Design.Config.Vcxo_Source : Design.Config.None_Feature_Source;
			} else {
				inputFro = inputs.FirstOrDefault(X => X.Mode == ClockConfigMode.Enabled);
				inputVcxo = inputs.FirstOrDefault(X => X.Mode == ClockConfigMode.Enabled);
			}

			pllA.Input = new Si535xFreqPlanInput(inputFro);
			pllB.Input = new Si535xFreqPlanInput(inputVcxo);

			string plan_errors = string.Empty;
			try {
				foreach (var PLL in freqPlanPLLs) {
					if (PLL.Input != null) {
						// A PLL whose input frequency is zero is left unsolved.
						if (PLL.Input.Frequency != 0) {
							PLL.Solve(errors);
						}
					}
				}
			}
			catch (OverflowException) {
				plan_errors += StringTable.GetString(13353);
			} catch (FrequencyPlanUnrealizableException e) {
				plan_errors += e.Message;
			}

			this.Solution = new Si535xFreqPlan(this.Design, pllA, pllB, errors);

			foreach (var PLL in freqPlanPLLs) {
				PLL.Plan = this.Solution;
				foreach (var OUT in PLL.Outputs) {
					OUT.Plan = this.Solution;
				}
				// Both inputs were set above, so this reference is never null here.
				PLL.Input.Plan = this.Solution;
			}

			if (Design.Part_Grade_Fixed == StringTable.GetString(269)) {
				// Each output on PLL A gains the spread-spectrum flag when PLL A can offer it.
				if (EnumHelper.HasFlag(pllA.Available_Features, ClockOutputFeature.SpreadSpectrum)) {
					foreach (var OUT in pllA.Outputs) {
						OUT.Features |= ClockOutputFeature.SpreadSpectrum;
					}
				}
			}

			// Compares the placed outputs against all available outputs, not just the enabled
			// ones.
			if (pllA.Outputs.Count + pllB.Outputs.Count != outputs.Count()) {
				throw new FrequencyPlanUnrealizableException(StringTable.GetString(13103));
			}

			if (!string.IsNullOrEmpty(plan_errors)) {
				throw new FrequencyPlanUnrealizableException(plan_errors);
			}
		}

		/**
		 * <summary>Returns true if the PLL's available features overlap the features
		 * of a particular output.</summary>
		 *
		 * <param name="PLL">The PLL to check</param>
		 * <param name="OUT">The output in question</param>
		 *
		 * <returns>true if the PLL provides any of the output's features</returns>
		 */
		private bool Permits_Output(Si535xFreqPlanPLL PLL, Si535xFreqPlanOutput OUT) {
			// Bitwise overlap: a PLL offering PLLA|SpreadSpectrum permits an output with only
			// SpreadSpectrum set, but not one with only VCXO.
			return (PLL.Available_Features & OUT.Features) != 0;
		}

		protected override void Do_Validate(ErrorCollector error_collector) {
			// Validation is done by the solved plan, so Solution must already be set.
			base.Solution.ValidateAll(error_collector);
		}
	
		protected override int Get_Version() {
			return Version;
		}

		private bool Is_Output_Available(Si535xClockOutputConfig output) {
			// For example, if the maximum output index is 3, an enabled output with index 4 is
			// excluded.
			if (output.Mode != ClockConfigMode.Disabled) {
				return output.Index <= this.Design.Meta.Maximum_Output_Index;
			}
			return false;
		}
	}
}
