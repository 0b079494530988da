/*
 * Computes per-input P values against an FPFD, searches integer R candidates for an N divider that
 * can produce one output clock from a given VCO frequency, picks among grouped divider candidates,
 * and writes debug dumps of candidate solutions. Calc_N_And_R keeps candidates whose R and N fit
 * the divider limits and whose Fid lies within Fid_Min..Fid_Max. It scores them with
 * Estimate_Oid_Tone_Score and returns the lowest-scoring one, or a low-jitter one at once; if none
 * qualifies it throws with a reason code. P values go into the shared Solution.P, and one P
 * overload reads Solution.Fpfd[0], so Solution must be populated first. The print helpers only
 * emit OnDebugMessage text, except Print_Solution_Set, which also numbers the solutions it prints.
 */
using QueryMode = A.FidSolveOrder;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans.Tones;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using MathNet.Numerics;


namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans {
	/// <summary>
	/// Method mixin for solving for a Si538x multi-N frequency plan.
	/// </summary>
	public abstract partial class Si538xMultiNFreqPlanSolver : Si538xFreqPlanSolver {
		#region Public Methods

		#region Calc P

		/// <summary>
		/// Calculates P and stores it for each input clock.
		/// </summary>
		/// <param name="fpfd">The the frequency plan's F<sub>PFD</sub>.</param>
		protected void Calc_And_Assign_P( RationalFraction fpfd ) {
			// Each input clock gets its own entry from the same fpfd.
			foreach ( var clock in Inputs ) {
				var p = RationalFraction.HZ( clock.Frequency, fpfd );
				Assign_P( p, clock );
			}
		}

		/// <summary>
		/// Calculates P for each input clock in the given list of clocks.
		/// </summary>
		/// <param name="input_clocks">The input clocks.</param>
		protected void Calc_And_Assign_P( IEnumerable<IClockIndexedConfig> input_clocks ) {
			foreach ( var clock in input_clocks ) {
				// Only the first FPFD entry is used, so Solution.Fpfd must already hold at least
				// one value before this overload runs.
				var p = RationalFraction.HZ( clock.Frequency, Solution.Fpfd[0] );
				Assign_P( p, clock );
			}
		}

		/// <summary>
		/// Stores the given P for the given clock.
		/// </summary>
		/// <param name="p">The p.</param>
		/// <param name="clock">The clock.</param>
		protected void Assign_P( RationalFraction p, IClockIndexedConfig clock ) {
			// Indexing by clock overwrites any P already stored for that clock, so calling this
			// twice keeps only the latest value.
			Solution.P[clock] = p;
		}

		#endregion // region Calc P

		private double Estimate_Oid_Tone_Score(int? n_index, RationalFraction fvco, PossibleNDivider div) {
			// The DCO range percentage is nonzero only when an N index is given and the design
			// uses the N DCO scheme; in every other case the estimator gets 0.
			double dco_range_pct = ( n_index.HasValue && Design.Meta.DCO_Scheme == Si538xDCOScheme.N ) ? (double)RationalFraction.To_Long( Design.Meta.DCO_Range_Pct( n_index.Value ) ) : 0;


			var sum = 0.0;

			// Sums one estimate per clock the divider drives, passing null as the last argument; a
			// divider with no clocks scores 0.
			foreach ( var c in div.Clocks )
				sum += Si538xFreqPlan.Estimate_Tone_Nx_Outside_PLL( Tone_Score_Version, fvco, div.Value, div.Fid, dco_range_pct, c, null );

			return sum;
		}

		/// <summary>
		/// Maps a divider's Fid onto a weight from 1 to 2, linear between the 50,000,000 threshold
		/// and Fid_Max.
		/// </summary>
		private double Fid_Weight(PossibleNDivider div) {
			const int FOUT_THRESHOLD = 50000000;
			var Fid_Max_dbl = (double)RationalFraction.To_Long( Fid_Max );
			var Fid_dbl = (double)RationalFraction.To_Long( div.Fid );

			// Below the threshold the weight is fixed at 1; at exactly 50,000,000 the formula
			// below also gives 1, so the weight has no jump there.
			if ( RationalFraction.Lt( div.Fid, FOUT_THRESHOLD ) )
				return 1;
			
			if ( RationalFraction.Gt( div.Fid, Fid_Max_dbl ) )
				return 2;

			// Example: with Fid_Max of 150,000,000 and Fid of 100,000,000 the weight is 2 -
			// 50,000,000 / 100,000,000 = 1.5.
			return 2 - ( Fid_Max_dbl - Fid_dbl ) / ( Fid_Max_dbl - FOUT_THRESHOLD );
		}

		/// <summary>
		/// Tops the fid group.
		/// </summary>
		/// <param name="mode">The mode.</param>
		/// <param name="cm_groups">The cm groups.</param>
		/// <returns>MultipleGroup.</returns>
		protected virtual MultipleGroup Top_Fid_Group( QueryMode mode, IEnumerable<MultipleGroup> cm_groups ) {
			// An empty group set gives null, so callers must handle a missing top group.
			if ( cm_groups.Count() == 0 )
				return null;

			var max = cm_groups.Max( fg => fg.Count );

			// Keeps every group whose count is within 1% of the largest count. For example, with a
			// max of 100, a count of 99 passes because 99 >= 0.99 * 100 = 99, while 98 fails
			// because 98 < 99.
			var possible = cm_groups.Where( fg => fg.Count >= 0.99d * max );

			// ONLY_POLL prefers the highest Fid among the near-largest groups, any other mode the
			// lowest; LINQ ordering is stable, so groups with equal Fid keep their input order.
			possible = mode == QueryMode.ONLY_POLL
					? possible.OrderByDescending( fg => fg.Fid )
					: possible.OrderBy( fg => fg.Fid );

			return possible.First();

		}
		#region Solution

		private void Print_All_Solutions( PossibleNDividerCombinationsList possibles ) {
			OnDebugMessage( MessagePrefix + "\tPossible Input Divider Combinations:" );
			var i = 0;
			foreach ( var outputs in possibles ) {
				// Solutions are numbered from 1 in enumeration order.
				OnDebugMessage( MessagePrefix + "\t\tSolution #{0}", ++i );
				foreach ( var div in outputs )
					OnDebugMessage( MessagePrefix + "\t\t\t{0}:now[{1}]", div.Fid, div.Clocks.Select( n => n.To_String() ).ToString( ", " ) );
			}
		}

		private void Print_Solution_Set( List<PossibleSolution> possibles, string description ) {
			OnDebugMessage( MessagePrefix + "\tResults ({0}):", description );
			var i = 0;
			foreach ( var possible in possibles ) {
				// The limit is checked before i is incremented, so at most 41 solutions are
				// numbered and printed.
				if ( i > 40 ) {
					OnDebugMessage( MessagePrefix + "\t\t\t (dropping remaining {0} solutions...)", possibles.Count - 40 );
					break;
				}

				// Number is written onto the solution object itself, so only solutions that reach
				// this line receive a number.
				possible.Number = ++i;
				Print_Solution( possible );
			}
		}

		private void Print_Solution( PossibleSolution possible_solution ) {
			// Null N entries and entries with Index 0 or below are excluded from the per-divider
			// listing and from the summed value printed below.
			var dividers = possible_solution.Plan.N.Non_Null().Where(n => n.Index > 0);

			OnDebugMessage( MessagePrefix + "\t\t\t\tSolution #{0}:", possible_solution.Number );
			OnDebugMessage( MessagePrefix + "\t\t\t\t\tVCO:\t{0}", possible_solution.Plan.Fvco.ToFreqString() );
			OnDebugMessage( MessagePrefix + "\t\t\t\t\tFPFD:\t{0}", possible_solution.Plan.Fpfd[0].ToFreqString() );
			OnDebugMessage( MessagePrefix + "\t\t\t\t\tM Inner:\t{0}", possible_solution.Plan.M_Inner.ToDividerString() );
			OnDebugMessage( MessagePrefix + "\t\t\t\t\tM Outer:\t{0}", possible_solution.Plan.M_Outer[0].ToDividerString() );
			OnDebugMessage( MessagePrefix + "\t\t\t\t\tInteger N Outputs: {0}", possible_solution.Num_Integer_N_Outputs );
			OnDebugMessage( MessagePrefix + "\t\t\t\t\tP Outputs: {0}", possible_solution.Plan.P.Count(p => p != null) );
			OnDebugMessage( MessagePrefix + "\t\t\t\t\tAll N TS Mets: {0,1}", ( (double?)dividers.Sum( p => (double)p.Value ) ).ToScoreString() );
			OnDebugMessage( MessagePrefix + "\t\t\t\t\tTone Score: OID={0,2}, Max={1} (Integer N={2}, Integer N Outputs={3})", possible_solution.Tones.M_Inner_Score, possible_solution.Tones.Max_Output_Tone_Score, possible_solution.Num_Integer_N, possible_solution.Num_Integer_N_Outputs );

			foreach ( var div in dividers ) {


				// Finds the highest OS tone score among the outputs of the tone data whose N
				// divider index matches this divider.
				var max_os = possible_solution.Tones.N_Divider(div.Index).Outputs.Max(t => t.Output_Tone_Score.OS_Tone_Score);

				// Format slots are filled out of argument order: the OS score ({2}) prints last,
				// after the Fid ({3}) and the output list ({4}).
				OnDebugMessage( MessagePrefix + "\t\t\t\t\t\t{0}:\t{1,-13}\t{3}\t{4}\tOS={2}",
					Design.Meta.To_String( div.Index ),
					div.Value.ToDividerString(),
					max_os,
					div.Fid.ToFreqString(),
					div.Outputs.Select( o => o.To_String() ).ToString( ", " )
					);
				
			}
		}

		#endregion



		#endregion // region Public Methods

		#region N

		/// <summary>
		/// Calculates N and R for the given VCO frequency, output frequency, and optionally DCO parameters.  If no
		/// valid N-divider is found, a FrequencyPlanUnrealizableViaNAndRSearchException is thrown.
		/// </summary>
		/// <param name="fvco">The FVCO frequency.</param>
		/// <param name="clock">Output clock frequency configuration.</param>
		/// <param name="n_index">The N divider index.</param>
		/// <param name="allow_error">if set to <c>true</c> [allow error].</param>
		/// <returns>NAndR.</returns>
		/// <exception cref="FrequencyPlanUnrealizableViaNAndRSearchException"></exception>
		public NAndR Calc_N_And_R( RationalFraction fvco, IClockConfig clock, int? n_index, bool allow_error ) {
			// Holds the lowest OID tone score candidate found so far; it stays null if no R
			// candidate passes every limit check.
			NAndR best = null;
			var num_tried = 0;

			// When DCO is enabled for this N index, the early low-jitter return is skipped, so
			// every candidate is scored instead.
			var n_can_get_dco_resolution_with_r_1 = n_index.HasValue && Design.Meta.Is_DCO_Enabled( n_index.Value );

			// Divide the N divider among reasonable fractional R dividers.
			foreach ( var r_int in Candidate_Int_R( fvco, clock.Frequency ) ) {
				// Caps the search at 10,000 R candidates; after that the best found so far, or
				// none, is used.
				if ( ++num_tried > 10000 ) {
					OnDebugMessage( MessagePrefix + "Stopping N-divider search since we have tried too many dividers." );
					break;
				}

				var n = RationalFraction.HZ( fvco, RationalFraction.MZ( RationalFraction.OA( r_int ), clock.Frequency ) );

				// Candidates whose R and derived N cannot be stored for this output are skipped
				// entirely.
				if ( R_Limits.Can_Store( this, clock as Si538xClockOutputConfig, RationalFraction.OA( r_int ), n ) ) {
					var fout_plan = RationalFraction.HZ( fvco, n );
					var fout_actual = clock.Frequency;

					// With error allowed, an N that does not fit is fitted to the N and D bit
					// widths; if the fitted value fits, Actual_Fout is recomputed from it and may
					// then differ from the target frequency.
					if ( allow_error && !( N_Limits.Can_Store( n ) ) ) {
						var new_n = n.Fit( N_Limits.N_Bits, N_Limits.D_Bits );

						if ( N_Limits.Can_Store( new_n ) ) {
							n = new_n;
							fout_actual = RationalFraction.HZ( RationalFraction.HZ( fvco, n ), RationalFraction.OA( r_int ) );
						}
					}

					if ( N_Limits.Can_Store( n ) ) {
						// Only candidates whose planned Fid lies within Fid_Min..Fid_Max inclusive
						// are considered.
						if ( RationalFraction.Ge( fout_plan, Fid_Min ) ) {
							if ( RationalFraction.Le( fout_plan, Fid_Max ) ) {
								if ( !n_can_get_dco_resolution_with_r_1 ) {
									if ( NFractionalDividerLimits.Is_Low_Jitter( n ) ) {
										// The first low-jitter N is returned at once, without
										// Target_Fout, Actual_Fout or OID_Tone_Score being set.
										return new NAndR {
											N = n,
											R = new RationalFraction( r_int ),
											Fid = fout_plan
										};
									}
								}

								var possible = new PossibleNDivider( false, n, RationalFraction.HZ( fvco, n ), null, clock );

								var oid_tone_score = Estimate_Oid_Tone_Score( n_index, fvco, possible );

								// The strict less-than keeps the earlier candidate when two scores
								// tie.
								if ( best == null || oid_tone_score < best.OID_Tone_Score ) {
									best = new NAndR {
										N = n,
										R = new RationalFraction( r_int ),
										Fid = fout_plan,
										Target_Fout = clock.Frequency,
										Actual_Fout = fout_actual,
										OID_Tone_Score = oid_tone_score
									};

									// A zero score cannot be improved on, so the search stops
									// early.
									if ( oid_tone_score == 0 )
										break;
								}
							}
						}
					}
				}
			}

			// No candidate passed, so the clock frequency is compared with two bounds to pick the
			// reason code.
			if ( best == null ) {
				var fvco_lowest_no_low_frac_n_output = RationalFraction.HZ( RationalFraction.HZ( Fvco_Max, RationalFraction.OA( Min_Frac_N ) ), R_Limits.Min );

				var min_output_freq_with_min_scheme =  Outputs.Max( o => o.Divider_Group_Min_Fid );

				// Below fvco_lowest_no_low_frac_n_output the reason is a low fractional N if the
				// clock is above min_output_freq_with_min_scheme, otherwise unrelated
				// high-frequency outputs.
				if ( RationalFraction.Lt( clock.Frequency, fvco_lowest_no_low_frac_n_output ) ) {
					if ( RationalFraction.Gt( clock.Frequency, min_output_freq_with_min_scheme ) ) {
						throw new FrequencyPlanUnrealizableViaNAndRSearchException(
							FrequencyPlanUnrealizableViaNAndRSearchException.ReasonCode.LowFracNRequired,
							"{0} would only be synthesizable using a fractional N divider < {1}.  Please change the output frequency or " +
							"provide a different input frequency to use this output.", clock.ToStringWithLabel( RationalFraction.FormatMode.BRIEF ), Min_Frac_N );
					}

					throw new FrequencyPlanUnrealizableViaNAndRSearchException(
						FrequencyPlanUnrealizableViaNAndRSearchException.ReasonCode.MultipleUnrelatedHighFrequencyOutputs,
						"{0} would need to use a VCO that would have unreachable resolution for other requested output frequencies." +
						"The output would use a fractional N divider value greater than or equal to {1} to reach {2}.  Please change " +
						"the output frequency or provide a different input frequency to use this output.",
						clock.ToStringWithLabel( RationalFraction.FormatMode.BRIEF ), fvco_lowest_no_low_frac_n_output.ToFreqString( addl_digits: 0 ), Fvco_Min.ToFreqString( addl_digits: 0 ), min_output_freq_with_min_scheme.ToFreqString( addl_digits: 0 ) );
				}

				// A clock at or above that bound still reports unrelated high-frequency outputs
				// when the largest Divider_Group_Min_Fid among all outputs is below it.
				if ( RationalFraction.Lt( min_output_freq_with_min_scheme, fvco_lowest_no_low_frac_n_output ) ) {
					throw new FrequencyPlanUnrealizableViaNAndRSearchException(
						FrequencyPlanUnrealizableViaNAndRSearchException.ReasonCode.MultipleUnrelatedHighFrequencyOutputs,
						"{0} would need a VCO below the minimum of {1} to reach {2}.  Please change the output frequency or " +
						"provide a different input frequency to use this output.",
						clock.ToStringWithLabel( RationalFraction.FormatMode.BRIEF ),
						Fvco_Min.ToFreqString( addl_digits:0 ),
						min_output_freq_with_min_scheme.ToFreqString( addl_digits: 0 ) );
				}

				// In every other case the failure is put down to the multisynth resolution; the
				// message uses the clock's User_Name, read by casting clock to
				// Si538xClockOutputConfig.
				throw new FrequencyPlanUnrealizableViaNAndRSearchException(
					FrequencyPlanUnrealizableViaNAndRSearchException.ReasonCode.MultiSynthResolutionLimitReached,
					"{1} generates output frequency {0} which is limited by N'' = int(FVCO/R) resolution of the multisynth.",
					clock.ToStringWithLabel( RationalFraction.FormatMode.BRIEF ), ( clock as Si538xClockOutputConfig ).User_Name );
			}

			return best;
		}

		/// <summary>
		/// Calculates N and R for the given VCO frequency, output frequency, and optional DCO tuning.  If no
		/// valid N-divider is found, a FrequencyPlanUnrealizableViaNAndRSearchException is thrown.
		/// </summary>
		/// <param name="fvco">The FVCO frequency.</param>
		/// <param name="clock">Output clock frequency configuration.</param>
		/// <param name="n_index">The N divider index.</param>
		/// <returns>NAndR.</returns>
		/// <exception cref="FrequencyPlanUnrealizableViaNAndRSearchException"></exception>
		public NAndR Calc_N_And_R( RationalFraction fvco, IClockConfig clock, int? n_index ) {
			// Takes the allow-error choice from the design setting, so whether N may be fitted is
			// decided by the design rather than the caller.
			return Calc_N_And_R( fvco, clock, n_index, Design.Allow_Freq_Plan_Nx_To_Fout_Error );
		}

		#endregion // region N
	}
}
