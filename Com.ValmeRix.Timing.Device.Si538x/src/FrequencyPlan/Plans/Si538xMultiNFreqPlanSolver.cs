/*
 * Sets up the shared limits for solvers of frequency plans with several N dividers, and adjusts
 * them for the part. The constructor reads the global N divider limits and lets the part type,
 * generation and die revision set the Fvco and N bounds. It then calls Override_Properties,
 * rebuilds N_Limits from the result and picks Min_R. Adjust_Fvco_Min_By_CQ tests R and N
 * candidates against a given Fpfd and may raise Fvco_Min. Do_Solve_For_Variant runs the
 * per-variant solve and then fills Fdco[0] and M_Inner on the resulting plan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Si538xGen = Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xGenerationID;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{
    [Serializable]
    public abstract partial class Si538xMultiNFreqPlanSolver : Si538xFreqPlanSolver
    {
        /// <summary>
        /// Set_Additional_Limits copies this value into Fpfd_Min_With_ZDB during construction, so
        /// changing it affects only solvers built afterwards.
        /// </summary>
        public static double Default_Fpfd_Min_With_ZDB = 128000.0;
        public static double Fpfd_Min_Warn_With_ZDB = 1000000;

        #region Precalculations
        /// <summary>
        /// Starts with one entry built from 0 and 1. The static constructor appends two entries for
        /// each factor string, so with nine strings the list ends up with 19 entries.
        /// </summary>
        private static List<RationalFraction> Common_Den_Primes = new List<RationalFraction>() { new RationalFraction(0L, 1L) };
        static Si538xMultiNFreqPlanSolver()
        {
            // Each string is passed as written to RationalFraction's string constructor.
            string[] factors = new string[] {
                "2 * 3 * 5 * 7 * 11 * 13 * 19 * 37",
                "11 * 23 * 67299317",
                "19 * 29 * 45992849",
                "2357 * 555573319",
                "3 * 191 * 54359 * 73727",
                "5 * 11993 * 404227 * 317201",
                "2 * 3 * 3181 * 27549311 * 5270743",
                "2 * 3 * 2699 * 33006008681251",
                "3 * 7 * 43 * 331048165810611373",
            };
            foreach (string s in factors)
            {
                // For each string, the parsed value is added first and the XZ result of a second
                // parse follows it, so entries come in pairs.
                Common_Den_Primes.Add(new RationalFraction(s));
                Common_Den_Primes.Add(RationalFraction.XZ(new RationalFraction(s)));
            }
        }
        #endregion

        /// <summary>
        /// Fid_Min and Fid_Max are computed from the global limits, before the constructor replaces
        /// this with limits built from Min_N and Min_Frac_N.
        /// </summary>
        public FractionalDividerLimits N_Limits;
        public RationalFraction Fid_Min { get; protected set; }
        public RationalFraction Fid_Max { get; protected set; }
        public RationalFraction Fpfd_Min_With_ZDB { get; internal set; }
        public double Min_N { get; internal set; }
        public double Min_N_When_R_Equals_1 { get; internal set; }
        public bool Allow_R_Equals_1 { get; internal set; }
        public RationalFraction Fvco_Min_For_N_Equals_5 { get; internal set; }
        public RationalFraction Fvco_Max_For_N_Equals_5 { get; internal set; }
        public int Max_Num_N_Primes_To_Try { get; internal set; }
        public byte Min_R { get; protected set; }

        /// <summary>
        /// Set_Additional_Limits must run before Fid_Min and Fid_Max because they read Fvco_Min and
        /// Fvco_Max. Override_Properties runs after those two are computed, so an override of the
        /// Fvco bounds reaches the rebuilt N_Limits but not Fid_Min or Fid_Max.
        /// </summary>
        public Si538xMultiNFreqPlanSolver(Si538xDesign design) : base(design)
        {
            N_Limits = Si538xGlobals.Divider_Limits[Si538xDividerCategory.N];
            Set_Additional_Limits();
            Fid_Min = RationalFraction.HZ(Fvco_Min, N_Limits.Max);
            Fid_Max = RationalFraction.HZ(Fvco_Max, N_Limits.Min);
            Max_Num_N = design.Meta.Max_Num_N_Dividers;
            // Without a ZDB configuration, ZDB_N_Index keeps its default of 0.
            if (design.Config.ZDB != null)
            {
                ZDB_N_Index = design.Config.ZDB.N_Divider_Index;
            }
            // This default is set before Override_Properties, so an override can replace it.
            Max_Num_N_Primes_To_Try = 10;
            Override_Properties();
            // The byte cast truncates Min_N, so a value such as 7.5 would become 7 in the rebuilt
            // limits.
            N_Limits = new NFractionalDividerLimits(N_Limits.N_Bits, N_Limits.D_Bits, (byte)this.Min_N, Min_Frac_N, RationalFraction.GA(this.N_Limits.Max));
            Min_R = Allow_R_Equals_1 ? (byte)1 : (byte)2;
        }

        public override string Debug_Divider_Limits()
        {
            return base.Debug_Divider_Limits() + "The allowed divider combinations are" + this.N_Limits + Environment.NewLine;
        }

        /// <summary>
        /// Chooses the bounds from one of three branches: extended-frequency part, H part, or any
        /// other part. A W part then overwrites Min_N, Min_Frac_N and all four Fvco bounds on top
        /// of whichever branch ran.
        /// </summary>
        protected virtual void Set_Additional_Limits()
        {
            if (((Si538xDesign)base.Design).Meta.Is_41_45_Extended_Frequency_Part)
            {
                Allow_R_Equals_1 = false;
                Min_N = 7d;
                Fvco_Min = new RationalFraction(13.2e9);
                Fvco_Max = new RationalFraction(14.4e9);
                Fvco_Min_For_N_Equals_5 = Fvco_Min;
                Fvco_Max_For_N_Equals_5 = Fvco_Max;
            }
            else if (((Si538xDesign)base.Design).Meta.Is_H_Part)
            {
                Allow_R_Equals_1 = true;
                // Only this branch sets Max_N_When_R_Equals_1. The others leave its previous
                // value, which is where the N search in Adjust_Fvco_Min_By_CQ starts.
                if (Design.Gen >= Si538xGen.Gen3 || Design.Die_Revision_For_Write >= Si538xDieRevision.C0)
                {
                    Min_N = Min_N_When_R_Equals_1 = 5d;
                    Max_N_When_R_Equals_1 = 10d;
                    Fvco_Min_For_N_Equals_5 = Fvco_Min = new RationalFraction(12.3e9);
                    Fvco_Max_For_N_Equals_5 = new RationalFraction(13.75e9);
                    Fvco_Max = new RationalFraction(14.35e9);
                }
                else if (Design.Die_Revision_For_Write >= Si538xDieRevision.B2)
                {
                    Min_N = Min_N_When_R_Equals_1 = 5d;
                    Fvco_Min_For_N_Equals_5 = Fvco_Min = new RationalFraction(12.3e9);
                    Fvco_Max_For_N_Equals_5 = new RationalFraction(13.75e9);
                    Fvco_Max = new RationalFraction(14.35e9);
                }
                else if (Design.Die_Revision_For_Write == Si538xDieRevision.B0)
                {
                    Min_N = Min_N_When_R_Equals_1 = 6d;
                    Fvco_Min = new RationalFraction(12.41e9);
                    Fvco_Max = new RationalFraction(14.3e9);
                    Fvco_Min_For_N_Equals_5 = new RationalFraction(12.41e9);
                    Fvco_Max_For_N_Equals_5 = new RationalFraction(13.5e9);
                }
                else
                {
                    Min_N = Min_N_When_R_Equals_1 = 5d;
                    Fvco_Min = new RationalFraction(12.9e9);
                    Fvco_Max = new RationalFraction(14.256e9);
                    Fvco_Min_For_N_Equals_5 = Fvco_Min;
                    Fvco_Max_For_N_Equals_5 = Fvco_Max;
                }
            }
            else
            {
                // This branch sets no new Fvco_Max, so both Fvco_Max and Fvco_Max_For_N_Equals_5
                // take the value Fvco_Max already had.
                Min_N = 10d;
                Allow_R_Equals_1 = false;
                Fvco_Min = new RationalFraction(13.5e9);
                Fvco_Min_For_N_Equals_5 = Fvco_Min;
                Fvco_Max_For_N_Equals_5 = Fvco_Max;
            }
            if (((Si538xDesign)base.Design).Meta.Is_W_Part)
            {
                Min_Frac_N = Min_N = 13d;
                Fvco_Max_For_N_Equals_5 = Fvco_Min_For_N_Equals_5 = Fvco_Max = Fvco_Min = new RationalFraction(13.76256e9);
            }
            this.Fpfd_Min_With_ZDB = new RationalFraction(Default_Fpfd_Min_With_ZDB);
        }

        /// <summary>
        /// Runs only if KA is false for both Fpfd and Fvco_Max_For_N_Equals_5. When the Fpfd check
        /// at the next condition passes, R runs from 2 down to 1 and N from Max_N_When_R_Equals_1
        /// down to Min_N. The first candidate that passes every rule becomes Fvco_Min. Otherwise
        /// Fvco_Min is recomputed from Min_Frac_N and r further down.
        /// </summary>
        private void Adjust_Fvco_Min_By_CQ(RationalFraction Fpfd)
        {
            if (RationalFraction.KA(Fpfd, null) || RationalFraction.KA(Fvco_Max_For_N_Equals_5, null))
            {
                return;
            }
            bool throw_error = false;
            // Set on every call that gets past the null checks, before any exception or return,
            // because the choice of r below reads it.
            R_Equals_2_Max_Freq = RationalFraction.HZ(Fvco_Max_For_N_Equals_5, RationalFraction.OA((double)(2 * Min_N)));
            int r;
            RationalFraction new_fvco_min;
            if (RationalFraction.FA(Fpfd, RationalFraction.HZ(Fvco_Max, RationalFraction.OA((double)20))))
            {
                for (int R = 2; R >= 1; R--)
                {
                    // With Max_N_When_R_Equals_1 = 10 and Min_N = 5, R = 2 tries 10, 9, 8, 7.5, 7,
                    // 6 and, only in NEquals5REquals2 mode, 5. R = 1 tries 10 only in
                    // NEquals10REquals1 mode, then 9, 8, 7, 6 and 5. If Max_N_When_R_Equals_1 is
                    // below Min_N, this loop does nothing.
                    for (double N = Max_N_When_R_Equals_1; N >= Min_N; N -= 0.5)
                    {
                        if (R == 1 && N == 10 && Design.Meta.Divide_By_10_Mode != Si538xDivideBy10Mode.NEquals10REquals1)
                        {
                            continue;
                        }
                        if (R == 2 && N == 5 && Design.Meta.Divide_By_10_Mode != Si538xDivideBy10Mode.NEquals5REquals2)
                        {
                            continue;
                        }
                        if (N % 1 == 0.5 && N != 7.5)
                        {
                            continue;
                        }
                        if (N == 7.5 && R == 1)
                        {
                            continue;
                        }
                        RationalFraction new_fvco_max = RationalFraction.MZ(RationalFraction.MZ(Fpfd, RationalFraction.OA((double)R)), RationalFraction.OA(N));
                        if (RationalFraction.AA(new_fvco_max, Fvco_Min) && RationalFraction.ZA(new_fvco_max, Fvco_Max))
                        {
                            // An N = 5 candidate outside the N = 5 window only records the failure
                            // and the search goes on. The exception is raised only if no later
                            // candidate is accepted.
                            if (N == 5 && (RationalFraction.FA(new_fvco_max, Fvco_Max_For_N_Equals_5)
                                || RationalFraction.WA(new_fvco_max, Fvco_Min_For_N_Equals_5)))
                            {
                                throw_error = true;
                                continue;
                            }
                            // R = 1 is accepted only when Allow_R_Equals_1 is set and N is at
                            // least Min_N_When_R_Equals_1.
                            if (R == 1)
                            {
                                if (!Allow_R_Equals_1)
                                {
                                    continue;
                                }
                                if (N < Min_N_When_R_Equals_1)
                                {
                                    continue;
                                }
                            }
                            // Because of the loop order, R = 2 with the highest N is preferred
                            // over every R = 1 candidate.
                            Fvco_Min = new_fvco_max;
                            return;
                        }
                    }
                }
                if (throw_error)
                {
                    throw new FrequencyPlanUnrealizableException("The maximum Fvco {0} is not an integer multiple 2xN of the N=5 or the N=5 divider value limitations are not satisfied. Fvco must be in the {1} to {2}", Fpfd.ToFreqString(RationalFraction.FormatMode.Round, RationalFraction.PhaseFrequencyDetectorMargin, 16), Fvco_Min_For_N_Equals_5.ToFreqString(RationalFraction.FormatMode.Round, RationalFraction.PhaseFrequencyDetectorMargin, 16), Fvco_Max_For_N_Equals_5.ToFreqString(RationalFraction.FormatMode.Round, RationalFraction.PhaseFrequencyDetectorMargin, 16));
                }
                // This is reached only after the search found nothing without setting throw_error.
                if (RationalFraction.FA(Fpfd, RationalFraction.HZ(Fvco_Max, RationalFraction.OA((double)this.Min_Frac_N))))
                {
                    throw new FrequencyPlanUnrealizableException("The lower Fpfd {0} is not greater than or equal to the Fvco_Max_For_N_Equals_5 divided by the N minimum divider value ({1}). The integer divider will not satisfy the minimum value limitation", Fpfd.ToFreqString(RationalFraction.FormatMode.Round, RationalFraction.PhaseFrequencyDetectorMargin, 16), this.Min_Frac_N);
                }
            }
            // The code reaches this point either when the Fpfd check above fails or when the
            // search ends without a result or an exception. r is 1 only when Allow_R_Equals_1 is
            // set and FA holds for Fpfd against R_Equals_2_Max_Freq; otherwise r is 2.
            r = ((!Allow_R_Equals_1 || !RationalFraction.FA(Fpfd, R_Equals_2_Max_Freq)) ? 2 : 1);
            new_fvco_min = RationalFraction.CA(RationalFraction.MZ(RationalFraction.OA(Min_Frac_N * r), Fpfd), Fvco_Max);
            // Fvco_Min is replaced only when FA holds for the new value against the current
            // Fvco_Min.
            if (RationalFraction.FA(new_fvco_min, Fvco_Min))
            {
                Fvco_Min = new_fvco_min;
            }
        }

        /// <summary>
        /// Subclasses supply the Fpfd range that is used with the common quotients.
        /// </summary>
        protected abstract RationalFraction Fpfd_Min_For_CQ { get; }

        protected abstract RationalFraction Fpfd_Max_For_CQ { get; }

        /// <summary>
        /// The getter casts the base plan, so a non-null base.Solution of another plan type throws
        /// InvalidCastException.
        /// </summary>
        protected Si538xMultiNFreqPlan Solution
        {
            get
            {
                return (Si538xMultiNFreqPlan)base.Solution;
            }
            set
            {
                base.Solution = value;
            }
        }

        /// <summary>
        /// The is test also holds for subclasses of Si5380FreqPlanSolver.
        /// </summary>
        protected bool Is_5380
        {
            get
            {
                return this is Si5380FreqPlanSolver;
            }
        }

        protected Com.ValmeRix.Timing.Device.Misc.ClockCommonQuotients Fpfd_Quotients;
        private static int Max_Search_Depth;
        private static int Max_Search_Width;
        private static int Max_Search_Count;
        protected static int MAX_FPFD_COMMON_QUOTIENTS;
        protected static int MAX_INTEGER_M_TO_TRY;
        protected Si538xMultiNFreqPlanSolver.PossibleNDividerCombinationsList N_Divider_Combinations;
        protected List<Si538xMultiNFreqPlanSolver.PossibleSolution> Solutions;
        protected int Num_N_Dividers;
        protected List<NDivider> Manually_Assigned_N_Dividers;
        internal int ZDB_N_Index;
        /// <summary>
        /// Copied from the design metadata in the constructor.
        /// </summary>
        internal int Max_Num_N;
        /// <summary>
        /// Written by Adjust_Fvco_Min_By_CQ from Fvco_Max_For_N_Equals_5 and Min_N.
        /// </summary>
        protected RationalFraction R_Equals_2_Max_Freq;
        protected abstract void Solve_Fpfd();
        protected abstract Si538xMultiNFreqPlan Do_Create_Plan();

        /// <summary>
        /// Choose_Final_Values_For_Fdco_M_2 runs on the fresh Solution before Fdco[0] is set from
        /// Fvco and 5, which happens only when LA holds for Fvco against null.
        /// </summary>
        protected override void Do_Solve_For_Variant(bool is_compostition_solver)
        {
            Solution = Do_Solve_For_This_CQ();
            Choose_Final_Values_For_Fdco_M_2();
            if (RationalFraction.LA(Solution.Fvco, null))
            {
                Solution.Fdco[0] = RationalFraction.HZ(Solution.Fvco, RationalFraction.OA(5));
            }
            // The null-conditional means a missing Part_Grade_Fixed_Info passes null into LA, and
            // M_Inner is left unchanged when LA does not hold.
            if (RationalFraction.LA(this.Design.Part_Grade_Fixed_Info?.M_Inner, null))
            {
                Solution.M_Inner = this.Design.Part_Grade_Fixed_Info.M_Inner;
            }
        }

        internal string Device_Descr1;
        private int Solve_For_Fvco_Range_Run_Number;

        // The ranking's prioritized output (the planner priority's output name, or empty).
        protected string Precedence_Prioritied_Output_Name;

        // The ranking's debug trace: each candidate solution as its text.
        protected void Debug_Solutions(IEnumerable<PossibleSolution> solutions, string title)
        {
            // The title goes out first with the same MessagePrefix as each entry, and the
            // solutions follow in enumeration order.
            OnDebugMessage(MessagePrefix + title);
            foreach (var solution in solutions)
                Debug_Solution(solution);
        }

        protected void Debug_Solution(PossibleSolution solution)
        {
            // The solution is passed as the argument for the {0} placeholder.
            OnDebugMessage(MessagePrefix + "{0}", solution);
        }
    }
}
