using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
	public class RDividerLimits : Device.FrequencyPlan.FractionalDividerLimits
	{
		public RDividerLimits(
			int num_numerator_bits, int num_denominator_bits,
			ulong min_integer, ulong max_integer )
			: base( num_numerator_bits, num_denominator_bits, min_integer, max_integer )
		{
			// NA.
		}
		public override string Error( RationalFraction fraction, Device.FrequencyPlan.DividerLimitCheckMode mode = Device.FrequencyPlan.DividerLimitCheckMode.Resolved )
		{
			// Special processing for R dividers:
				// Check for R - 1 / 2.
			if( fraction != 1 )
			{
				// R must be 1 or a multiple of 2. An odd value such as 3 is reported as the prefix
				// followed by "3/2".
				if( fraction % 2 != 0 )
				{
					return Device.Si538x.Si538xApp.NotIntegerPrefix + (fraction.N).ToString() + "/2";
				}
			}
			return fraction == 1 ? string.Empty : base.Error( fraction, mode );
		}
		public string Error( Si538xFreqPlanSolver solver, Si538xClockOutputConfig output, RationalFraction r )
		{
			// Call default.
			return Error( solver, output, r, (RationalFraction)null );
		}
		public string Error( Si538xFreqPlanSolver solver, Si538xClockOutputConfig output, RationalFraction r, NDividerList n_dividers )
		{
			// A missing N divider for the output throws instead of returning a message, so
			// Can_Store can throw here too.
			NDivider n = n_dividers.Find( output );
			if( n == null )
				throw new Exceptions.AGLException( "Could not find N divider could not be found for clock config '{0}'.", output );
			return Error( solver, output, r, n.Value );
		}
		public string Error( Si538xFreqPlanSolver solver, Si538xClockOutputConfig output, RationalFraction r, RationalFraction n )
		{
			// Compose a description of why r and n cannot be stored.
			Si538xDesign design = output.Design.Master_Or_Actual;
			// A candidate n and r for further scrutiny.
			// Check against frac N limits.
			if( n != null && n != 7.5 && n.IZ() )
			{
				if( n < solver.Min_Frac_N )
				{
					return Si538xApp.FracNLessThanMinimumPrefix + n.ToDividerString( RationalFraction.HOL.Round, 16 ) + Si538xApp.FracNGreater7_5;
				}
			}
			// Check against R = 1, N limits.
			if( r == 1 && n != null )
			{
				// Can't be 1 for these devices.
				if( !design.Meta.Supports_R_Equals_1 )
				{
					return "R = 1 is not supported in this device.";
				}
				// Must be an integer.
				if( n.IZ() )
				{
					return "N must be an integer when R = 1.";
				}
				// N = 10 is not allowed in some divide-by-10 modes.
				if( n == 10 )
				{
					if( design.Meta.Divide_By_10_Mode == Si538xDivideBy10Mode.NEquals5REquals2 )
					{
						return "N must be at least 10 when R = 2 when divide_by_10_circuitry_mode is 5_2.";
					}
				}
				// Max limits.
				if( n > solver.Max_N_When_R_Equals_1 )
				{
					return string.Format( "N must not exceed maximum supported N value of {0} when R = 1.", solver.Max_N_When_R_Equals_1 );
				}
				// All error checks passed...
				return string.Empty;
			}
			// Check common limits.
			// Check for R - 1 / 2.
			if( r % 2 != 0 )
			{
				return Device.Si538x.Si538xApp.NotIntegerPrefix + r.N.ToString() + "/2";
			}
			// Check for n = 5 when r = 2 when divide-by-10 is installed.
			if( r == 2 && n == 5 )
			{
				// In the N = 10 / R = 1 divide-by-10 mode, the pair R = 2, N = 5 is rejected and
				// the message suggests the other form.
				if( design.Meta.Divide_By_10_Mode == Si538xDivideBy10Mode.NEquals10REquals1 )
				{
					return "When N = 10 and R = 1, use N = 5 and R = 2.";
				}
			}
			// Defer to base limits for N or R out of range, etc.
			return base.Error( r, Device.FrequencyPlan.DividerLimitCheckMode.Resolved );
		}
		public bool Can_Store( Si538xFreqPlanSolver solver, Si538xClockOutputConfig output, RationalFraction r, RationalFraction n )
		{
			// An empty or null message means the pair can be stored.
			return string.IsNullOrEmpty( Error( solver, output, r, n ) );
		}
		public bool Can_Store( Si538xFreqPlanSolver solver, Si538xClockOutputConfig output, RationalFraction r, NDividerList n_dividers )
		{
			return string.IsNullOrEmpty( Error( solver, output, r, n_dividers ) );
		}

		public override bool Can_Store( RationalFraction fraction, Device.FrequencyPlan.DividerLimitCheckMode mode = Device.FrequencyPlan.DividerLimitCheckMode.Resolved )
		{
			return base.Can_Store( fraction, mode );
		}
	}
    /// <summary>
    /// A collection of functions used in grading a Si538x FreqPlan.
    /// </summary>
    public partial class Si538xFreqPlanMeta
    {
        Si538xFreqPlan FP;
        public Si538xFreqPlanMeta( Si538xFreqPlan plan )
        {
			FP = plan;
		}
        public int Num_N_Dividers
        {
            get
            {
                // N.B. In the case of the 5347, PLLs can be combined for one N divider. Do not count n divider unless the PLL is the first one used by the N divider.
                if( Design.Arch_ID == Si538xArchID.Si5347 )
                {
                    // On the Si5347 several PLLs can share one N divider, so PLLs used are counted
                    // instead of N dividers.
                    return Design.Meta.Num_PLLs_Used( true );
                }
                // Default:
                return FP.N.Num_Used;
            }
        }
		public int Num_Integer_N_Dividers
		{
			get
			{
				return FP.N.Count(
					( n ) =>
					{
						// Null and unused entries are skipped. Integer plus fractional counts
						// equal the number of used, non-null dividers.
						return (n != null) && n.Is_Used && n.Is_Low_Jitter;
					});
			}
		}
		public int Num_Frac_N_Dividers
        {
			get
			{
				return FP.N.Count(
					( n ) =>
					{
						return (n != null) && n.Is_Used && !n.Is_Low_Jitter;
					} );
			}
        }
		public int Num_Integer_N_Outputs
		{
			get
			{
				// Each used divider adds the size of its output list. Two low-jitter dividers with
				// 2 and 3 outputs give 5.
				return FP.N.Where( ( n ) => { return (n != null) && n.Is_Used && n.Is_Low_Jitter; } ).Sum( ( n ) => { return n.Outputs.Count; } );
			}
		}
		public int Num_Frac_N_Outputs
		{
			get
			{
				return FP.N.Where( ( n ) => { return (n != null) && n.Is_Used && !n.Is_Low_Jitter; } ).Sum( ( n ) => { return n.Outputs.Count; } );
			}
		}
        /// <summary>
        /// Finds the adjusted grade of this freq plan.
        /// </summary>
        public PlanGrade Grade
        {
            get
            {
				// The last supported grade is taken. An empty sequence makes Last throw
				// InvalidOperationException.
				return Supported_Grades().Last();
            }
        }

        public string Grade_Letter
        {
            get
            {
                return Si538xUtils.Grade( Design, Grade ).Grade;
            }
        }

        public SynthesisMode Synthesis_Mode
        {
            get
            {
                // Special case for the Si5347.
                if( FP is Plans.Si5347FreqPlan || FP is Plans.Si5348FreqPlan )
                    return SynthesisMode.Frac_N_M;

                // Default:
                bool frac_n = FP.N.Count( ( n ) => { return n.Is_Used && !n.Is_Low_Jitter; } ) > 0;
                if( !frac_n )
                    return SynthesisMode.Int_N_M;

                return SynthesisMode.Frac_N_M;
            }
        }
        public Si538xPxMxDividerState Px_Mx_State( int input_clock_i, int pll_i, bool treat_gapped_input_clock_as_frac_p = false )
        {
			// The divider values of a plan with an error are not used; the query throws instead.
			if( FP.Has_Error )
			{
				throw new Exception( "Cannot query state based on a freq plan with an error." );
			}

			bool has_FracP = false;
            // First, check Fractional P. If p is fractional on the input clock driving us, its a fracP.
			Si538xClockInputConfig input = Design.Config.Inputs[input_clock_i];
            if( input.Has_Hardware_P_Divider )
            {
               	// Maybe its a frac p.
                if( FP.P[input.Index].IZ() == false )
                {
                    // On this branch a gapped input clock counts as FracP only when the caller
                    // asks for it.
                    has_FracP = has_FracP || ( treat_gapped_input_clock_as_frac_p && input.Gapped_Clock );
                }
                else
                {
                    has_FracP = true;
                }
            }

            // Check after FracP test, because FracP has more priority...
            if( FP.M_Outer[pll_i].YZ() ) // Is M Integer?
            {
                if( !has_FracP )
                    return Si538xPxMxDividerState.IntPIntM;
				else
					return Si538xPxMxDividerState.FracPIntM;
            }

            // Default to only Int p.
			if( !has_FracP )
				return Si538xPxMxDividerState.IntPFracM;
			else
                return Si538xPxMxDividerState.FracPFracM;
        }
		/// <summary>
		/// Considering all clock input divider combinations for the current freq plan, check for fracP or gapped input clock influence for a PLL.
		/// </summary>
		public Si538xPxMxDividerState Px_Mx_State( int pll_i, bool treat_gapped_input_clock_as_frac_p = false )
		{
			// The simplest answer is generated by checking every input clock. First, check for FracP.
			bool has_FracP = false;
			// Any assigned input whose own state has FracP marks the whole PLL as FracP. The M
			// test then matches the single-input overload.
			foreach( ISi538xRefOrInputConfig input in Design.Meta.Assigned_Inputs( pll_i, true ) )
			{
				switch( Px_Mx_State( input.Index, pll_i, treat_gapped_input_clock_as_frac_p ) )
				{
					case Si538xPxMxDividerState.FracPFracM:
					case Si538xPxMxDividerState.FracPIntM:
					has_FracP = true;
					break;
				}
			}
			// Do the M divider test...
			if( FP.M_Outer[pll_i].YZ() ) // Is M Integer?
			{
				if( !has_FracP )
					return Si538xPxMxDividerState.IntPIntM;
				else
					return Si538xPxMxDividerState.FracPIntM;
			}
			// Default to only Int p.
			if( !has_FracP )
				return Si538xPxMxDividerState.IntPFracM;
			else
				return Si538xPxMxDividerState.FracPFracM;
		}

		public bool Has_FracP_Or_Gapped_Input_Clock( int pll_i )
        {
			foreach( ISi538xRefOrInputConfig input in Design.Meta.Assigned_Inputs( pll_i, true ) )
			{
				// Maybe its a frac p.
				if( FP.P[input.Index].IZ() )
				{
					return true;
				}
				if( input.Gapped_Clock == true )
				{
					return true;
				}
			}
			return false;
        }

		public bool Has_FracP_Or_Gapped_Input_Clock()
		{
			// Covers the inputs assigned to any PLL, not just one.
			foreach( ISi538xRefOrInputConfig input in Design.Meta.Assigned_Inputs() )
			{
				// Maybe its a frac p.
				if( FP.P[input.Index].IZ() )
				{
					return true;
				}
				if( input.Gapped_Clock == true )
				{
					return true;
				}
			}
			return false;
		}
		private Si538xDesign Design
        {
            get
            {
                // Read from the plan on every access, so it follows the plan's current design.
                return FP.Design;
            }
        }

		public List<RationalFraction> P_Dividers (int pll_i)
		{
			List<RationalFraction> p_dividers = new List<RationalFraction>();
			foreach( Si538xClockInputConfig input in Design.Config.Inputs )
			{
				if( input.Is_Assigned_To_PLL( pll_i ) )
				{
					// Order follows Config.Inputs. The list is empty when no input is assigned to
					// the PLL.
					p_dividers.Add( FP.P[input.Index] );
				}
			}
			return p_dividers;
		}
    }
	[Serializable]
	public class Si538xFreqPlannerPropertyOverride : Device.FrequencyPlan.FreqPlannerPropertyOverride<Si538xFreqPlannerPropertyID>
	{
		public Si538xFreqPlannerPropertyOverride()
		{
			// NA.
		}
		override public string Value_String
		{
			get
			{
				if( ID == Si538xFreqPlannerPropertyID.Min_N )
				{
					// Value is unboxed through object, so anything other than a boxed double
					// throws InvalidCastException. "N3" gives three decimals with group separators
					// in the current culture, e.g. 1234.5 becomes "1,234.500".
					double property = (double)(object)Value;
					return property.ToString( "N3" );
				}
				return base.Value_String;
			}
		}
		protected override Type Enum_Type()
		{
			// Only the tone score version has an enum type. Any other ID throws
			// NotImplementedException.
			if( ID == Si538xFreqPlannerPropertyID.Tone_Score_Version )
				return typeof( Si538xFreqPlan.ToneScoreVersion );

			throw new NotImplementedException();
		}
	}
}
