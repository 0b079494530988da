/*
 * Solves the input side of a frequency plan. Solve_Fpfd picks Fpfd[0], the outer divider
 * M_Outer[0] and a P value for each input clock by trying a chain of increasingly permissive
 * strategies, and it returns at the first one that succeeds. Every stage derives M_Outer[0] from
 * the same Fvco-and-5 expression over the chosen Fpfd, and Do_Validate rebuilds each input
 * frequency with that expression, so the two must stay in step. Set_Additional_Limits fixes the
 * Fpfd window that the search and the CQ overrides read.
 */
using QuotientOrder = A.FidSolveOrder;
using System;
using System.Linq;
using System.Numerics;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using Lister = A.MultiLineText;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{   
    [Serializable]
    public class Si5345FreqPlanSolver : Si538xMultiNFreqPlanSolver
    {

        //
        // The list of all the inputs on all the chip's PLLs
        //
        protected ClockIndexedConfigList Inputs2;


        /// <summary>
        /// An optional fixed M value (inner divider).
        /// </summary>
        protected internal RationalFraction Fixed_Mi = null;
        
        public Si5345FreqPlanSolver(Si538xDesign design )
            :base( design )
        {
        }

        /// <summary>
        /// The getter casts the shared base plan, so storing a plan of any other type in
        /// base.Solution makes it throw InvalidCastException; Do_Create_Plan supplies the matching
        /// type.
        /// </summary>
        public new Si5345FreqPlan Solution
        {
            get
            {
                return (Si5345FreqPlan) base.Solution;
            }

            set
            {
                 base.Solution = value;
               
            }
        }

        /// <summary>
        /// Both CQ bounds simply return the Fpfd window set in Set_Additional_Limits, so changing
        /// that window moves them too.
        /// </summary>
        protected override RationalFraction Fpfd_Min_For_CQ
        {
            get
            {
                return Fpfd_Min;
            }
        }

        protected override RationalFraction Fpfd_Max_For_CQ
        {
            get
            {
                return Fpfd_Max;
            }
        }


        protected override void Set_Additional_Limits()
        {
            // The base runs first, so the Fpfd window assigned below is the last write to these
            // bounds.
            base.Set_Additional_Limits();

            // Fpfd is bounded to 8000 through 2000000; both the Revise M_Outer stage and Plan C
            // derive their values from these two bounds.
            Fpfd_Min = new RationalFraction( 8000.0 );
            Fpfd_Max = new RationalFraction( 2000000.0 );

        }

        protected override Si538xMultiNFreqPlan Do_Create_Plan()
        {
            return new Si5345FreqPlan( Design );
        }

        protected override void Solve_Fpfd()
        {
            // Pxo values are assigned before M_Inner and the Fpfd search are worked out.
            Assign_Pxo();

            //
            // Setting the Ms
            //
            if (RationalFraction.LA(Fixed_Mi, null)) //  != null)
            {
                // When Fixed_Mi passes the LA test against null, it is used as M_Inner as given,
                // with no limit fitting.
                Solution.M_Inner = Fixed_Mi;
            }
            else
            {
                // Without a fixed value, the Fvco and Fpfdi combination is passed through
                // M_Inner_Limits.Make_Fit before it is stored.
                RationalFraction x = RationalFraction.HZ(Solution.Fvco, Solution.Fpfdi);
                Solution.M_Inner = M_Inner_Limits.Make_Fit( x );
            }

            //
            // Setting the Fpfd
            //
            if ( !Design.Meta.Is_Free_Run_Only( Si538xFreeRunOnlyTest.IfAllAvailablePLLsAreFreeRun ) )
            {
                // The whole Fpfd search runs only when Is_Free_Run_Only is false; otherwise this
                // method returns having set only Pxo and M_Inner.
                Inputs2 = new ClockIndexedConfigList( true, Config.Inputs );

                // With no configs there is no input to take Fin_Min from, so the method stops
                // before computing it.
                if (Inputs2.Count == 0)
                {
                    throw new Exception( "Cannot forumlate the input frequency plan- too many disabled input clock config registers" );
                }

                // Fin_Min, the lowest input frequency, feeds both the upper cutoff used by the two
                // quotient passes and the use_frac_p decision.
                RationalFraction Fin_Min = Inputs2.Min( A => ((IClockFrequency) A).Frequency);

                var Fpfd_Max_Valid_For_A_Valid_Frac_N_Div = RationalFraction.CA(Fpfd_Min_IntP, Fin_Min );

                // use_frac_p matters only in the second pass, where it lets the search continue
                // past the cutoff.
                bool use_frac_p =
                    RationalFraction.WA( Fin_Min, Fin_Min_FracP ) ||
                    ( Use_Fin_Min_FracP_With_HS_Or_Hold && RationalFraction.WA( Fin_Min, Fin_Min_FracP_With_HS_Or_Hold ) );
                
                // First pass: at most 1000 candidates from Fpfd_Quotients in ascending order,
                // taking the first one whose M_Outer value passes YZ.
                foreach (RationalFraction Fpfd in Fpfd_Quotients.Enumerate( QuotientOrder.Ascending ).Take(1000))
                {
                    // At the first candidate for which WA holds against the cutoff the pass ends,
                    // and no later candidate is examined.
                    if ( RationalFraction.WA( Fpfd, Fpfd_Max_Valid_For_A_Valid_Frac_N_Div ) )
                    {
                        break;
                    }

                    LoopMonitor.Check();

                    #region Try assigning all the part's Pxs integer

                    var m_outer = RationalFraction.HZ( Solution.Fvco, new RationalFraction( 5 ) );
                    m_outer = RationalFraction.HZ( m_outer, Fpfd );

                    if ( m_outer.YZ() )
                    {
                        // Every successful stage writes Fpfd[0] and M_Outer[0], then calls
                        // Calc_And_Assign_P with the same Fpfd before returning, so the later
                        // stages never run.
                        Solution.Fpfd[ 0 ] = Fpfd;
                        Solution.M_Outer[ 0 ] = m_outer;
                         
                        Calc_And_Assign_P( Fpfd );

                        return;
                    }

                    #endregion
                }

                // When both integer-only flags are set, none of the later stages is tried and the
                // method throws here.
                if ( Integer_P_Only_Always && Integer_MB_Only_Always )
                {
                    throw new FrequencyPlanUnrealizableException( "No valid assignment of Fpfd found and integer Px only specified" );
                }

                // Second pass over the same at most 1000 ascending candidates: it accepts any
                // M_Outer that M_Outer_Limits can store under ValueMustBeW and that
                // Skip_Px_Mx_Due_To_Bug does not reject.
                foreach (RationalFraction Fpfd in Fpfd_Quotients.Enumerate( QuotientOrder.Ascending ).Take(1000))
                {
                    // Past the cutoff the pass ends unless use_frac_p holds and the architecture
                    // is not Si5348, in which case higher candidates are still tried.
                    if (RationalFraction.WA(Fpfd, Fpfd_Max_Valid_For_A_Valid_Frac_N_Div))
                    {
                        if ( ! use_frac_p )
                        {
                            break;
                        }

                        if (  Design.Master_Or_Actual.Arch_ID == Si538xArchID.Si5348 )
                        {
                            break;
                        }
                    }

                    LoopMonitor.Check();

                    var m_outer = RationalFraction.HZ(Solution.Fvco, new RationalFraction(5));
                    m_outer = RationalFraction.HZ(m_outer, Fpfd);

                    if ( M_Outer_Limits.Can_Store( m_outer, DividerLimitCheckMode.ValueMustBeW ) &&
                         !Skip_Px_Mx_Due_To_Bug( m_outer) )
                    {
                        Solution.Fpfd[0] = Fpfd;
                        Solution.M_Outer[0] = m_outer;

                        Calc_And_Assign_P(Fpfd);

                        return;
                    }
                }

                //
                // It's helpful to try this, since a frequency that's 
                // a multiple of Fpfd_Min may have Px >= Pmin and 
                // that may avoid the RevB frac Px/frac Mx issue on
                // the part. Give it a try.
                //
                if (Avoid_RevB_FracPM_Problem_Dividers)
                {
                    // centerM is the same Fvco-and-5 expression used for M_Outer everywhere else,
                    // passed to Find_FracP_For_Bug_Avoidance as its centre value.
                    var centerM = RationalFraction.HZ(Solution.Fvco, new RationalFraction(5));

                    // Any exception from this attempt is logged and swallowed, so control falls
                    // through to the checks below instead of failing.
                    try
                    {
                        Find_FracP_For_Bug_Avoidance( 0, centerM, Inputs );
                        return;
                    }
                    catch (Exception e)
                    {
                        OnDebugMessage( "Could not avoid RevB FracPM bug: {0}", e.Message );

                    }

                    
                }



                // Integer_P_Only_Always on its own is checked only here, after both passes and the
                // avoidance attempt have been tried.
                if ( Integer_P_Only_Always )
                {
                    throw new FrequencyPlanUnrealizableException( "No valid assignment of Fpfd found and integer Px only specified" );
                }

                #region Revise M_Outer



                // The lower end of the divider range comes from Fvco_Plus_Mo over Fpfd_Max and the
                // upper end from Fvco_Plus_Mo over Fpfd_Min, with the upper end capped at 1000
                // values; for example, a lower end of 40 limits the range to 40 through 1039.
                var Fvco_Plus_Mo = RationalFraction.HZ(Solution.Fvco, new RationalFraction(5));
                var Min_Fpfd_Div = RationalFraction.HZ(Fvco_Plus_Mo, Fpfd_Max).SZ().N;
                var Max_Fpfd_Div = BigInteger.Min( RationalFraction.HZ( Fvco_Plus_Mo, 
                                                                        Fpfd_Min).QZ().N, Min_Fpfd_Div + 1000 - 1 );

                // Each i_div is an integer M_Outer from which a candidate Fpfd is derived; if the
                // upper end falls below the lower end the loop body never runs and Plan C follows.
                for (BigInteger i_div = Min_Fpfd_Div; i_div <= Max_Fpfd_Div; i_div++)
                {
                    LoopMonitor.Check();
                    //
                    // Calc alt Fpfd allowed
                    //
                    var cand_Fpfd = RationalFraction.HZ(Fvco_Plus_Mo, new RationalFraction(i_div));

                    // The first candidate for which Is_All_Px_Valid accepts the Inputs2 list is
                    // used, with i_div itself stored as M_Outer[0].
                    if ( Is_All_Px_Valid( Inputs2, cand_Fpfd ) ) 
                    {
                        Solution.Fpfd[0] = cand_Fpfd;
                        Solution.M_Outer[0] = new RationalFraction(i_div);

                        Calc_And_Assign_P(cand_Fpfd);

                        return;
                    }
                }

                #endregion Revise M_Outer

                #region Plan C: just assign OK Px values


                // Plan C takes whatever Fpfd Fpfd_For_FracP_FracM picks within the Fpfd window,
                // then checks the resulting M_Outer and P values rather than searching further.
                Solution.Fpfd[0] = Fpfd_For_FracP_FracM(Inputs2, Fpfd_Min, Fpfd_Max);
                // One list collects values that the limits cannot store, the other collects values
                // rejected only by Skip_Px_Mx_Due_To_Bug; the else branches put each value in at
                // most one list.
                var px_int_value_issues_list = new Lister();
                var px_frac_value_issues_list = new Lister();
                Solution.M_Outer[0] = RationalFraction.HZ(RationalFraction.HZ(Solution.Fvco, new RationalFraction(5)), Solution.Fpfd[0]);
                if ( ! M_Outer_Limits.Can_Store( Solution.M_Outer[0], DividerLimitCheckMode.ValueMustBeW ) )
                {
                    px_int_value_issues_list.Add( "M1" );
                }
                else if ( Skip_Px_Mx_Due_To_Bug ( Solution.M_Outer[0] ) )
                {
                    px_frac_value_issues_list.Add("M1");
                }

                // P is assigned for every input in Inputs even when it fails a check, so every P
                // is written before any exception is thrown.
                foreach (Si538xClockInputConfig clk in Inputs)
                {
                    Assign_P( RationalFraction.HZ( clk.Frequency, Solution.Fpfd[0] ), clk  );
                    if ( !P_Limits.Can_Store( Solution.P[ clk.Index ], DividerLimitCheckMode.ValueMustBeW))
                    {
                        px_int_value_issues_list.AddFormat( "P{0}", clk.Index);
                    }
                    else if (Skip_Px_Mx_Due_To_Bug(Solution.P[clk.Index]))
                    {
                        px_frac_value_issues_list.AddFormat("P{0}", clk.Index);
                    }
                }
                // Storage failures are reported ahead of rejected-but-storable values; when both
                // lists are empty the Plan C assignment stands.
                if ( px_int_value_issues_list.Count > 0)
                {
                    throw new FrequencyPlanUnrealizableException("Step problem. PLL can't make one or more of these: {0}",
                                                                                      px_int_value_issues_list.Join( ",") );
                }
                if (px_frac_value_issues_list.Count > 0)
                {
                    throw new FrequencyPlanUnrealizableException("Step problem. PLL can't make one or more of these due to bug avoidance: {0}",
                                                                 px_frac_value_issues_list.Join(","));
                }

                #endregion

            
            }

            // Good
            return;
            
        }


        /// <summary>
        /// Stores p as given, with no limit check; Plan C runs its own P_Limits checks after
        /// calling this.
        /// </summary>
        protected void Assign_P(RationalFraction p, IClockIndexedConfig clock)
        {
            Solution.P[clock] = p;
        }

        /// <summary>
        /// Adds to the base errors: each input must have P set and must reproduce its own frequency
        /// from Fvco, the constant 5, M_Outer[0] and P, and M_Outer[0] is checked against its
        /// limits only when Is_Free_Run_Only is false.
        /// </summary>
        protected override void Do_Validate(Lister errors)
        {
            base.Do_Validate(errors);

            foreach (Si538xClockInputConfig clk in Inputs)
            {
                var p = Solution.P[clk];

                // A missing P is reported once and skips the frequency comparison for that input.
                if ( RationalFraction.KA( p, null)) // == null )
                {
                    errors.AddFormat( "P for '{0}' was not set", clk.Name);
                    continue;
                }

                // This reconstruction repeats the Fvco-and-5 expression over M_Outer[0] used in
                // Solve_Fpfd, so changing that expression in only one place makes inputs fail
                // here.
                var reconstituted_freq = RationalFraction.MZ(RationalFraction.HZ(RationalFraction.HZ(Solution.Fvco, new RationalFraction(5)), Solution.M_Outer[0]), p);
                if ( RationalFraction.LA( reconstituted_freq, clk.Frequency ) ) // != clk.Frequency)
                {
                    var fmt_mode = RationalFraction.FormatMode.Number;

                    errors.AddFormat("P for '{0}' is invalid. It's resulting pfd would be {1}, which is different than the frequency it needs to be: {2}", clk.Name, clk.Frequency.ToFreqString(fmt_mode), reconstituted_freq.ToFreqString(fmt_mode) );
                    continue;
                }

            }

            if (!Design.Meta.Is_Free_Run_Only(Si538xFreeRunOnlyTest.IfAllAvailablePLLsAreFreeRun))
            {
                if (Solution.M_Outer != null)
                {
                    // An empty string from Error means M_Outer[0] passed; any other text is quoted
                    // in the reported error.
                    string error_state = M_Outer_Limits.Error(Solution.M_Outer[0], DividerLimitCheckMode.ValueMustBeW);
                    if (error_state != "")
                    {
                        errors.AddFormat("M_Outer is not valid (${0}).  ({1})", Solution.M_Outer, error_state);
                    }
                }
            }


        }





    }



}
