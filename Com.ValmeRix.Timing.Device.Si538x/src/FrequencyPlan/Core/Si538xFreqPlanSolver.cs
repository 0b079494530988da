using SortOrder = A.FidSolveOrder;
using DeviceRevision = Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xDieRevision;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
    /// <summary>
    /// Abstract base class for all Si538x Frequency Plan Solvers
    /// </summary>
    [Serializable]
    public abstract class Si538xFreqPlanSolver
        : FreqPlanSolver<Si538xDesign, Si538xEstimatedPowerSet, Si538xFreqPlan, Si538xEasyDUT>
    {
        //-------------------------------------------------------------------------------------------------------------------
        protected abstract void Do_Solve_For_Variant(bool is_compostition_solver);

        //-------------------------------------------------------------------------------------------------------------------
        public static int Version = 145;

        /// <summary>
        /// These field initializers run before the constructor body, so the limits come from
        /// Si538xGlobals, not from the design.
        /// </summary>
        public FractionalDividerLimits M_Inner_Limits = Si538xGlobals.Divider_Limits[Si538xDividerCategory.MInner];
        /// <summary>
        /// The cast requires the R entry in Divider_Limits to be an RDividerLimits, or construction
        /// throws.
        /// </summary>
        public RDividerLimits R_Limits = (RDividerLimits)Si538xGlobals.Divider_Limits[Si538xDividerCategory.R];
        public FractionalDividerLimits P_Limits = Si538xGlobals.Divider_Limits[Si538xDividerCategory.P];
        public FractionalDividerLimits M_Outer_Limits = Si538xGlobals.Divider_Limits[Si538xDividerCategory.MOuter];
        /// <summary>
        /// Assign_Pxo tries these in order and stops at the first that fits, so the smallest
        /// fitting PXO is chosen. With 1, 2, 4 and 8, FIN/PXO can be brought down by at most a
        /// factor of 8.
        /// </summary>
        public int[] Pxo_Values = new int[] { 1, 2, 4, 8 };
        protected FractionalDividerLimits GCD_Psuedo_Divider_Limits = new FractionalDividerLimits(56, 48);

        /// <summary>
        /// 2^31 = 2147483648. It is shared by the bug check and the fractional P and M
        /// calculations.
        /// </summary>
        private static RationalFraction Two_Pow_31 = RationalFraction.Pow(RationalFraction.OA(2), 31);

        //-------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Constructor for Si538xFreqPlanSolver
        /// </summary>
        /// <param name="design"> A Si538xDesign object representing the frequency plan setup.</param>
        protected Si538xFreqPlanSolver(Si538xDesign design)
            : base(design)
        {
            // Only inputs and outputs marked as included in the frequency plan are kept.
            Inputs = Config.Inputs.Find_Included_In_Freq_Plan().ToList();
            Outputs = Config.Outputs.Find_Included_In_Freq_Plan().ToList();

            Fin_Min_FracP_With_HS_Or_Hold = new RationalFraction(300e6);
            Fin_Min_FracP = new RationalFraction(10e6);
            Fvco_Min = new RationalFraction(13.5e9);
            // The VCO ceiling depends on die revision: 14.4 GHz from Rev15 on, 14.256 GHz before
            // that. Fvco_Min is 13.5 GHz for both.
            Fvco_Max = (Design.Die_Revision_For_Write >= DeviceRevision.Rev15) ? new RationalFraction(14.4e9) : new RationalFraction(14.256e9);
            Fpfdi_Min = new RationalFraction(10e6);
            Fpfdi_Max = new RationalFraction(125e6);
            Fpfd_Min_IntP = new RationalFraction(100e3);
            Min_Frac_N = 10.0;
            // Both minimum-N limits are 10 here.
            Max_N_When_R_Equals_1 = 10.0;
            Tone_Score_Version = Si538xFreqPlan.ToneScoreVersion.Ver1;
        }

        //-------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Configuration for this Design (Si538xConfig).
        /// </summary>
        public Si538xConfig Config { get { return Design.Config; } }

        /// <summary>
        /// Read-only list of clock input configurations. 
        /// </summary>
        public List<Si538xClockInputConfig> Inputs { get; protected set; }
        /// <summary>
        /// Read-only list of clock output configurations. 
        /// </summary>
        public List<Si538xClockOutputConfig> Outputs { get; protected set; }



        //-------------------------------------------------------------------------------------------------------------------
        public bool Use_Fin_Min_FracP_With_HS_Or_Hold { get { return Design.Die_Revision_For_Write < DeviceRevision.Rev15; } }

        /// <summary>
        /// Minimum Fin to use with fractional P Dividers for a Frac - Hold or HS Clock Output - Rev A Device
        /// </summary>
        public RationalFraction Fin_Min_FracP_With_HS_Or_Hold { get; internal set; }
        /// <summary>
        /// Minimum Fin to use with fractional P Dividers for a Frac output - Rev B or later Device
        /// </summary>
        public RationalFraction Fin_Min_FracP { get; internal set; }

        /// <summary>
        /// Minimum VCO Frequency
        /// </summary>
        public RationalFraction Fvco_Min { get; internal set; }
        /// <summary>
        /// Maximum VCO Frequency
        /// </summary>
        public RationalFraction Fvco_Max { get; internal set; }

        /// <summary>
        /// Minimum Fpfdi - Frequency into Fpfd Divider
        /// </summary>
        public RationalFraction Fpfdi_Min { get; internal set; }
        /// <summary>
        /// Maximum Fpfdi - Frequency into Fpfd Divider
        /// </summary>
        public RationalFraction Fpfdi_Max { get; internal set; }

        /// <summary>
        /// Minimum Fpfd
        /// </summary>
        public RationalFraction Fpfd_Min { get; internal set; }
        /// <summary>
        /// Maximum Fpfd
        /// </summary>
        public RationalFraction Fpfd_Max { get; internal set; }

        /// <summary>
        /// Minimum Fpfd when when using integer P dividers
        /// This lower limit represents the low end of the relevant range of Fpfd
        /// when the base reference is not a TCXO and the inputs used with integer P dividers 
        /// use phase control (TCXO or Free-Run) to closed-loop phase lock to their inputs. 
        /// </summary>
        public RationalFraction Fpfd_Min_IntP { get; internal set; }

        /// <summary>
        /// Minimum 'N' value (N=Fvco/Fpfd) for use with fractional M (M-Inner) values.
        /// Considered to be a frequency plan tone constraint.  Applies to MAXAB (M-Inner) value.
        /// </summary>
        public double Min_Frac_N { get; protected set; }

        /// <summary>
        /// Minimum 'N' value (N=Fvco/Fpfd) when using integer or fractional M (M-Inner) values
        /// when R=1.  The intention is to provide a mimum N limit for when R=1 due to potential
        /// revsion-specific bug restrictions in the lower part of the N range.  For parts which
        /// do not have this bug this value should be set to the same as the Min_Frac_N minimum.
        /// Considered to be a frequency plan tone constraint.  Applies to MAXAB (M-Inner) value.
        /// </summary>
        public double Max_N_When_R_Equals_1 { get; internal set; }

        /// <summary>
        /// Config object to allow Frequency Planning heuristics to be modified
        /// </summary>
        public Si538xPlannerConfig Planner_Config { get { return Design.Planner_Config; } }
        public Si538xFreqPlan.ToneScoreVersion Tone_Score_Version { get; internal set; }

        //-------------------------------------------------------------------------------------------------------------------        
        protected int R_Min
        {
            get
            {
                // R may be 1 only when the part's metadata supports it. Otherwise the smallest R
                // is 2.
                if (!Design.Meta.Supports_R_Equals_1)
                {
                    return 2;
                }
                else
                {
                    return 1;
                }
            }
        }

        //-------------------------------------------------------------------------------------------------------------------        
        protected bool Avoid_RevB_FracPM_Problem_Dividers
        {
            get
            {
                if (Design.Device_Has_RevB_Px_Mx_Bug)
                {
                    if (Design.Config.Misc.Avoid_RevB_Px_Mx_Bug)
                    {
                        // All three must hold: the device has the bug, the config asks to avoid
                        // it, and the architecture is one of these five. Si5341 is never included.
                        if (Design.Arch_ID == Si538xArchID.Si5345 ||
                            Design.Arch_ID == Si538xArchID.Si5347 ||
                            Design.Arch_ID == Si538xArchID.Si5348 ||
                            Design.Arch_ID == Si538xArchID.Si5380 ||
                            Design.Arch_ID == Si538xArchID.Si5381)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        public static bool Is_Device_Supported(PartID part_id)
        {
            Si538xArchID arch_id = Si538xUtils.Architecture(part_id);

            switch (arch_id)
            {
                case Si538xArchID.Si5341:
                case Si538xArchID.Si5345:
                case Si538xArchID.Si5347:
                case Si538xArchID.Si5380:
                case Si538xArchID.Si5348:
                case Si538xArchID.Si5381:
                    return true;
            }

            return false;
        }

        //-------------------------------------------------------------------------------------------------------------------
        public static Si538xFreqPlanSolver Create_Solver(Si538xDesign design)
        {
            if (design.Gen >= Si538xGenerationID.Second)
            {
                switch (design.Arch_ID)
                {
                    case Si538xArchID.Si5341:
                        return new Si5341FreqPlanSolver(design);
                    case Si538xArchID.Si5345:
                        // An Si5345 whose inner loop uses PiCal is planned by the Si5380 solver,
                        // not the Si5345 solver.
                        if (design.Meta.Inner_Loop_Cal == InnerLoopCalibration.PiCal)
                            return new Si5380FreqPlanSolver(design);
                        else
                            return new Si5345FreqPlanSolver(design);
                    case Si538xArchID.Si5347:
                        return Create_47_Solver(design);
                    case Si538xArchID.Si5381:
                        return new Si5381FreqPlanSolver(design);
                    case Si538xArchID.Si5348:
                        return new Si5348FreqPlanSolver(design);
                }
            }
            else
            {
                switch (design.Arch_ID)
                {
                    case Si538xArchID.Si5341:
                        return new Si5341FreqPlanSolver(design);
                    case Si538xArchID.Si5345:
                        return new Si5345FreqPlanSolver(design);
                    case Si538xArchID.Si5347:
                        return Create_47_Solver(design);
                    case Si538xArchID.Si5380:
                        return new Si5380FreqPlanSolver(design);
                    case Si538xArchID.Si5348:
                        return new Si5348FreqPlanSolver(design);
                    case Si538xArchID.Si5381:
                        return new Si5381FreqPlanSolver(design);
                }
            }
            // Only the architectures listed in the switch for the design's generation get a
            // solver. The Generation2 switch has no Si5380 case, so a Generation2 design with that
            // architecture arrives here and throws.
            throw new FormattedException("Requested solver does not exist for part {0}", design.Part_ID);
        }

        public static Si5347FreqPlanSolverBase Create_47_Solver(Si538xDesign design)
        {
            // Die revision Rev13 and later use Si5347FreqPlanSolver2. Earlier revisions use
            // Si5347FreqPlanSolver.
            if (design.Die_Revision_For_Write >= DeviceRevision.Rev13) return new Si5347FreqPlanSolver2(design);
            else return new Si5347FreqPlanSolver(design);
        }

        //-------------------------------------------------------------------------------------------------------------------
        public virtual string Debug_Divider_Limits()
        {
            var sb = new StringBuilder();
            sb.AppendFormat("P_Limits:{0}{1}", Environment.NewLine, P_Limits);
            sb.AppendFormat("M_Inner_Limits:{0}{1}", Environment.NewLine, M_Inner_Limits);
            sb.AppendFormat("M_Outer_Limits:{0}{1}", Environment.NewLine, M_Outer_Limits);
            sb.AppendFormat("R_Limits:{0}{1}", Environment.NewLine, R_Limits);
            return sb.ToString();
        }

        /// <summary>
        /// Writes a table of the planner property values for a set of parts and device revisions.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="outfile"></param>
        public static void Create_Planner_Summary_Table(LineOutputFormat format, string outfile)
        {
            // Header should contain part, and properties (attributes) of Planner
            // One line for each supported part
            // subsequent lines should contain those properties

            var lof = new XLSFormat(outfile, format);

            // Header columns follow the enum value order. The data loop below walks the same
            // sequence, so columns stay aligned.
            var values = EnumUtils.Values<Si538xFreqPlannerPropertyID>();

            var header_fields = new PelsaRel<string>
            {
                "Part_ID"
            };

            foreach (var v in values)
            {
                header_fields.Add(v.ToString());
            }

            lof.Write_Header(header_fields);

            var part_ids = new PartID[]
            {
                 PartID.PART_Si5341_A
                ,PartID.PART_Si5341_B
                ,PartID.PART_Si5341_C
                ,PartID.PART_Si5341_D
                ,PartID.PART_Si5342_A
                ,PartID.PART_Si5342_B
                ,PartID.PART_Si5342_C
                ,PartID.PART_Si5348_A
                ,PartID.PART_Si5348_B
                ,PartID.PART_Si5380_B
                ,PartID.PART_Si5345_A
                ,PartID.PART_Si5345_B
            };

            foreach (var part_id in part_ids)
            {
                // Each part is tried at revisions B, D and E.
                var design_revisions = new Si538xDeviceRevision[]
                {
                     Si538xDeviceRevision.B
                    ,Si538xDeviceRevision.D
                    ,Si538xDeviceRevision.E
                };

                foreach (var device_revision in design_revisions)
                {
                    var design = new Si538xDesign(part_id)
                    {
                        Device_Revision = device_revision
                    };

                    // Part and revision pairs the design does not support produce no row at all.
                    if (design.Supported_Device_Revisions.Contains(device_revision))
                    {
                        var planner = Create_Solver(design);

                        var data_list = new PelsaRel<string>();

                        data_list.Add(part_id.ToString() + "  REV=" + device_revision.ToString());

                        foreach (var v in values)
                        {
                            // "---" marks a property the planner config does not support, or one
                            // with no matching property on the solver type.
                            var output = "---";
                            if (design.Planner_Config.Supports(v))
                            {
                                // Properties are found by the enum value's name, so renaming
                                // either side quietly turns the column into "---".
                                var prop = planner.GetType().GetProperty(v.ToString());

                                if (prop != null)
                                {
                                    var obj = (object)planner.GetType().InvokeMember(v.ToString(), System.Reflection.BindingFlags.GetProperty, null, planner, null);

                                    if (obj is RationalFraction)
                                    {
                                        // RationalFraction values are written as fixed-point kHz
                                        // strings. Other values use ToString, and a null value
                                        // becomes "-null-".
                                        output = (obj as RationalFraction).ToFreqString(RationalFraction.FormatMode.FORCE_FIXED_POINT,
                                                                                        RationalFraction.HOL.kHz, 16);
                                    }
                                    else
                                    {
                                        output = obj == null ? "-null-" : obj.ToString();
                                    }
                                }
                            }

                            data_list.Add(output);

                        }

                        lof.Write(data_list);
                    }
                }
            }
            // Finish is called once, after every row has been written.
            lof.Finish();
        }

        //------------------------------------------------------------------------------------------
        protected override void Do_Solve()
        {
            Do_Solve(false);
        }

        internal void Do_Solve(bool is_compostition_solver)
        {
            // Composition solvers skip the readiness check, so a design that is not ready can
            // still be solved as part of a composition.
            if (!is_compostition_solver)
            {
                //
                // Assert that the Design is setup properly
                //
                if (!Design.Is_Ready_To_Calculate_Plan())
                {
                    throw new DesignNotReadyToCalculateFrequencyPlanException();
                }
            }

            //
            // Solve
            //
            try
            {
                // Variant-specific solving is done by the subclass. It is passed the composition
                // flag so it can behave differently when used inside a composition.
                Do_Solve_For_Variant(is_compostition_solver); // variant-specific work goes in this method
            }
            finally
            {
                // This runs in a finally block, so outputs are sorted even when the variant solve
                // throws. N and each of its entries may be null, and those are skipped.
                Solution.N?.ForEach(n =>
                {
                    // This needs to be called whether composition solver or not
                    n?.Sort_Outputs();
                });
            }

            //
            // Temporarily cache the results of the frequency plan (for use in frequency-plan tone-checking methods,
            // for example).
            //
            Solution.Is_Composition_Temp_Plan = is_compostition_solver;

            // Only a non-composition solve publishes its Solution to Design.Plan and logs tones. A
            // composition result stays marked as a temporary plan.
            if (!is_compostition_solver)
            {
                Design.Plan = Solution;

                //
                // Log projected tones
                //
                if (!Design.Is_FOTF_Franken_Design)
                {
                    // Tones are not logged for FOTF Franken designs.
                    Log_Tones();
                }
            }
        }

        protected void Log_Tones()
        {
            // Split the result of Estimate_Output_Tones(false).ToString()
            // over each Environment.NewLine and call OnDebugMessage for each of the lines

            var lines = Regex.Split(Solution.Estimate_Output_Tones(false).ToString(), Environment.NewLine);

            foreach (string line in lines)
            {
                if (!String.IsNullOrWhiteSpace(line))
                {
                    OnDebugMessage(line);
                }
            }
        }

        //------------------------------------------------------------------------------------------
        protected override int Get_Version()
        {
            return Version;
        }

        /// <summary>
        /// This method assigns an integer PXO value to be used along with FIN when generating the Fpfd input frequency.
        /// PXO is chosen as a function of the frequency at pin XA/XB (FXOXB) where
        /// FXOXB = FIN/PXO
        /// FXOXB must meet the following conditions:
        /// 10MHz <= FXOXB <= 125MHz
        /// </summary>
        protected void Assign_Pxo()
        {
            Assign_Pxo(Solution);
        }

        //------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------
        /// <summary>
        /// Assigns integer PXO value to a freq plan based on the fin value in the design
        /// PXO is chosen as a function of the frequency at pin XA/XB (FXOXB) where
        /// FXOXB = FIN/PXO
        /// FXOXB must meet the following conditions:
        /// 10MHz <= FXOXB <= 125MHz
        /// </summary>
        protected void Assign_Pxo(Si538xFreqPlan plan)
        {
            // Zero means no PXO has been found yet. The check after the loop relies on this to
            // throw.
            plan.Pxo = 0;
            var fin = Design.Config.XA_XB.Frequency;

            foreach (int pxo in Pxo_Values)
            {
                var pfdfin = RationalFraction.HZ(fin, RationalFraction.OA(pxo));
                if (RationalFraction.AA(pfdfin, Fpfdi_Min))
                { // and it's in range
                    if (RationalFraction.ZA(pfdfin, Fpfdi_Max))
                    {
                        //We have our answer!
                        plan.Pxo = pxo;
                        break;
                    }
                }
            }
            if (plan.Pxo == 0)
            {
                throw new FormattedException("PXO failed to solve: FIN/PXO for all PXO values does not fit in acceptable FIN/PXO range:\nFIN={0}", fin.ToFreqString(RationalFraction.FormatMode.FREQUENCY, RationalFraction.HOL.kHz, 16));
            }
            // Fpfdi is derived from the chosen PXO only after the search succeeds, so a failed
            // search leaves it unchanged.
            plan.Fpfdi = RationalFraction.HZ(fin, RationalFraction.OA(plan.Pxo));
        }

        //------------------------------------------------------------------------------------------
        /// <summary>
        /// Checks to see if this divider should be skipped due to a hardware bug affecting FrackM
        /// and FracPM, in which a fractional M value that is a multiple of 2^31 would cause a RuntimeException
        /// </summary>
        /// <param name="divider">factional divider value to be checked</param>
        /// <returns>True if this fractional value should be skipped, false otherwise</returns>
        public bool Skip_Px_Mx_Due_To_Bug(RationalFraction divider)
        {
            if (Avoid_RevB_FracPM_Problem_Dividers)
            {
                // Only parts where Avoid_RevB_FracPM_Problem_Dividers is true get this test. Every
                // other part accepts the divider here.
                return RationalFraction.MZ(divider, Two_Pow_31).IZ();
            }
            return false;
        }

        //------------------------------------------------------------------------------------------
        /// <summary>
        /// Finds an appropriate fracP for this PLL and assigns it based on Schematic 3.3.5
        /// Schematic 3.3.5 - Fastest common denominator method
        /// </summary>
        protected void Find_FracP_For_Bug_Avoidance(int pll_i, RationalFraction fm, IEnumerable<Si538xClockInputConfig> inputs)
        {
            // Determine GCD of the other inputs
            ClockCommonQuotients quotients = FreqUtils.Common_Quotients(inputs, RationalFraction.OA(1), Fpfd_Max);
            // Check for whole divider only
            if (quotients.Count == 0)
            {
                // Nothing below can work without at least one common quotient, so an empty set
                // ends the plan here.
                throw new FrequencyPlanUnrealizableException("Could not find any whole numbers which are harmonics of the input frequencies");
            }
            // Takes the first quotient in descending order, which is the largest.
            var bigger_divider_gcd_quotient = quotients.Get(SortOrder.Descending, 0);
            var fm_over_divider_gcd_quotient = RationalFraction.HZ(fm, bigger_divider_gcd_quotient);

            // The quotient ratio must fit the pseudo-divider limits built from 56 and 48. If it
            // does not, N and D cannot be taken from it.
            if (!GCD_Psuedo_Divider_Limits.Can_Store(fm_over_divider_gcd_quotient, DividerLimitCheckMode.RangeOnly))
            {
                throw new FrequencyPlanUnrealizableException("Could not find 2 small enough integers for M and Fpfd that are harmonics of the input frequencies, but within the limits of the device");
            }
            var N = fm_over_divider_gcd_quotient.N;
            var D = fm_over_divider_gcd_quotient.D;
            var fastest_common_denominator = Fpfd_Max;
            foreach (var input in inputs)
            {
                if (RationalFraction.WA(input.Frequency, fastest_common_denominator))
                {
                    fastest_common_denominator = input.Frequency;
                }
            }
            // if fm_over_divider_gcd_quotient*fastest_common_denominator is less than 2^31 then x = 1
            // else x = (fm_over_divider_gcd_quotient/D)*2^31/fastest_common_denominator)).GetRoundedLower
            RationalFraction x;
            if (RationalFraction.FA(RationalFraction.HZ(bigger_divider_gcd_quotient, RationalFraction.HZ(RationalFraction.OA(D), Two_Pow_31)), fastest_common_denominator))
            { //if the M/D/2^31 is smaller than 1/fastest_common_denominator,
                x = RationalFraction.HZ(RationalFraction.MZ(bigger_divider_gcd_quotient, Two_Pow_31), RationalFraction.MZ(fastest_common_denominator, RationalFraction.OA(D))).SZ();
                // x = 1/ ( (M/D/2^31) / 1/fastest_common_denominator )
            }
            else
            {
                x = RationalFraction.OA(1);
            }

            // Assign to Fm1_Fmx
            var fmx = RationalFraction.HZ(RationalFraction.MZ(x, RationalFraction.OA(N)), Two_Pow_31);
            // Math.Pow(2, 31) and Two_Pow_31 both stand for 2147483648. The fmx check uses the
            // double form and the prefd check uses the cached one.
            if (RationalFraction.MZ(fmx, RationalFraction.OA(Math.Pow(2, 31))).IZ())
            {
                throw new Exception("Auto calculation of Fractional proportion of M Feedback Divider overflowed");
            }
            // Solution is written before the Fpfd, P and Fpfd_Min checks further down, so a later
            // throw leaves M_Outer, Fpfd and some P entries already set.
            Solution.M_Outer[pll_i] = fmx;

            // Assign to Fpfd
            var prefd = RationalFraction.HZ(RationalFraction.MZ(x, RationalFraction.OA(D)), Two_Pow_31);
            if (RationalFraction.MZ(prefd, Two_Pow_31).IZ())
            {
                throw new Exception("Auto calculation of the Fractional proportion to make the Fpfd as high as possible overflowed");
            }
            var pfd = RationalFraction.HZ(bigger_divider_gcd_quotient, prefd);
            Solution.Fpfd[pll_i] = pfd;

            // Assign to P divider for each input
            foreach (var input in inputs)
            {
                var pre_P = RationalFraction.HZ(
                               RationalFraction.MZ(Two_Pow_31, input.Frequency),
                   pfd);
                if (pre_P.IZ())
                {
                    throw new FormattedException("P divider for input clock {0} is below minimum when auto-calculated", input.Index);
                }
                var P = RationalFraction.HZ(pre_P, Two_Pow_31);
                // P is stored by the input's Index, so inputs must have distinct indexes or later
                // ones overwrite earlier ones.
                Solution.P[input.Index] = P;
                if (P.IZ())
                {
                    if (RationalFraction.WA(input.Frequency, Fin_Min_FracP))
                    {
                        throw new FormattedException(
                                       "Clock Input {0} is out of range for fractional P divider (must be ≥ {2})",
                                       input.User_Name,
                                       input.Frequency.ToFreqString(RationalFraction.FormatMode.FREQUENCY, RationalFraction.HOL.kHz, 16),
                                       Fin_Min_FracP.ToFreqString(RationalFraction.FormatMode.FREQUENCY, RationalFraction.HOL.kHz, 16)
                                       );
                    }
                }
            }
            // Check the fpfds are within range before
            if (RationalFraction.WA(pfd, Fpfd_Min))
            {
                // This check runs only after Fpfd and every P value are stored. A failing Fpfd
                // therefore throws with the Solution already partly filled.
                throw new FormattedException(
                    "For this design, the Fpfd freq is {0} but with requirment of Fpfd ≥ {1}",
                    pfd.ToFreqString(RationalFraction.FormatMode.FREQUENCY, RationalFraction.HOL.kHz, 16),
                    Fpfd_Min.ToFreqString(RationalFraction.FormatMode.FREQUENCY, RationalFraction.HOL.kHz, 16)
                    );
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        protected bool Is_All_Px_Valid(IEnumerable<IClockConfig> inputs, RationalFraction fpfd)
        {
            foreach (var input in inputs)
            {
                // Every input must implement ISi538xRefOrInputConfig. Any other IClockConfig makes
                // this cast throw InvalidCastException.
                if (!Is_Px_Valid((ISi538xRefOrInputConfig)input, fpfd))
                {
                    // Stops at the first invalid input. An empty input list counts as all valid.
                    return false;
                }
            }
            return true;
        }

        //-------------------------------------------------------------------------------------------------------------------
        public bool Integer_P_Only_Always
        {
            get 
            {
                // P-like grades that do not enforce the P-like input restrictions are never forced
                // to this rule, whatever the device.
                if(Design.Meta.Is_P_Like_Grade)
                {
                    // P like grades force P values
                    if(!Design.Meta.Enforce_P_Like_Input_P_Divider_Restrictions)
                    {
                        return false;
                    }
                }
                // Usually single PLLs dont have a SW row of this bug
                // but the exception is when the single pll has a calibrated inner loop
                // which affects the top SW row
                return Design.Meta.Num_PLLs_Avail == 1 && // Single PLL Device AND
                       this is Si5380FreqPlanSolver && // is Si5380 solver AND
                       Design.Part_ID != PartID.PART_Si5380_B && // Not 5380 B anomaly AND
                       !(Design.Master_Or_Actual.Variant_ID == Si538xVariantID.Si5381); // Not 5381
            }
        }

        //-------------------------------------------------------------------
        public bool Integer_MB_Only_Always
        {
            get
            {
                // Always false for every part here.
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        protected bool Is_Px_Valid(ISi538xRefOrInputConfig input, RationalFraction fpfd)
        {
            var px = RationalFraction.HZ(input.Frequency, fpfd);
            if (!P_Limits.Can_Store(px, DividerLimitCheckMode.RangeOnly)
                || Skip_Px_Mx_Due_To_Bug(px)) return false;

            // On Si5380 solvers other than the Si5380_B part, inputs assigned to PLL 1 are subject
            // to this extra test.
            if (Design.Part_ID != PartID.PART_Si5380_B &&
                this is Si5380FreqPlanSolver)
            {
                if (input.Is_Assigned_To_PLL(1))
                {
                    // check if integer P
                    if (px.IZ()) return false;
                }
            }

            if (Integer_P_Only_Always)
            {
                if(px.IZ()) return false;
            }

            if (!input.Has_Hardware_P_Divider)
            {
                // Inputs without a hardware P divider get this extra limit on px.
                if (RationalFraction.LA(px, RationalFraction.OA(1))) return false;
            }

            return true;
        }

        //-------------------------------------------------------------------------------------------------------------------
        protected bool Is_Mx_Valid(RationalFraction mx)
        {
            if (!M_Outer_Limits.Can_Store(mx, DividerLimitCheckMode.RangeOnly)
                || Skip_Px_Mx_Due_To_Bug(mx)) return false;
            return true;
        }

        //-------------------------------------------------------------------------------------------------------------------
        protected SortOrder Fdco_Solve_Order(int pll_i)
        {
            // If any input assigned to the PLL is exactly 1.0 Hz, Fdco candidates are tried in
            // descending order. Otherwise they are tried in ascending order.
            return Design.Meta.Assigned_Inputs(pll_i, false).Any(input => input.Frequency_Double == 1.0) ? SortOrder.Descending : SortOrder.Ascending;
        }

        //-------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------
        protected void Validate_Exact_MAXAB(A.MultiLineText errors)
        {
            RationalFraction fm = RationalFraction.HZ(Solution.Fvco, Solution.Fpfdi);
            // An error is only added when a fixed grade M_Inner is present. Without fixed grade
            // info nothing is reported.
            if (RationalFraction.LA(fm, Solution.M_Inner))
            {
                if (RationalFraction.LA(Design.Part_Grade_Fixed_Info?.M_Inner, null))
                {
                    errors.Add(String.Format("M_INNER value [{0}] required by tone exceeds the HEX value [{1}] in the register map.",
                                                  fm.ToDividerString(RationalFraction.HOL.kHz, 16),
                                                  Solution.M_Inner.ToDividerString(RationalFraction.HOL.kHz, 16)));
                }
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        protected RationalFraction Fpfd_For_FracP_FracM(IEnumerable<IClockConfig> inputs, RationalFraction fpfd_min, RationalFraction fpfd_max)
        {
            // Takes the minimum frequency across the inputs.
            var fastest_input_freq = inputs.Min(input => input.Frequency);
            // 1 MHz is preferred when the three conditions against 1e6 hold. Otherwise the input
            // frequency or fpfd_min is used.
            return ((RationalFraction.AA(fastest_input_freq, 1e6)
                && RationalFraction.ZA(fpfd_min, 1e6)
                && RationalFraction.AA(fpfd_max, 1e6))
                ? new RationalFraction(1e6)
                : (RationalFraction.ZA(fpfd_min, fastest_input_freq) && RationalFraction.AA(fpfd_max, fastest_input_freq) ? fastest_input_freq : fpfd_min));
        }

        //-------------------------------------------------------------------------------------------------------------------
        public IEnumerable<RationalFraction> Gen_Mi_Fracs(bool frac_exact_is_tone)
        {
            string[] strings;
            if (frac_exact_is_tone)
            {
                // The order matters. Get_Mi_Trials tries these fractions in this sequence within
                // each integer step, starting with 1.0.
                strings = new string[]
                {
                   "1.0",
                   "1.2500000000000",
                   "1.3333333333333",
                   "1.5000000000000",
                   "1.6000000000000",
                   "1.6666666666667",
                   "1.7500000000000",
                   "1.7777777777778",
                   "1.8333333333333",
                   "1.8750000000000",
                   "1.8888888888889",
                   "1.9090909090909",
                   "1.9166666666667",
                   "1.9375000000000",
                   "1.9444444444444",
                   "1.9482758620690",
                   "1.9500000000000",
                   "1.9565217391304"
                };
            }
            else
            {
                strings = new string[]
                {
                    "1.1700000000000",
                    "1.1792452830189",
                    "1.1760563380282",
                    "1.1823529411765",
                    "1.1800000000000",
                    "1.1829268292683"
                };
            }
            foreach (var s in strings)
            {
                // Values are parsed lazily, so each enumeration parses the strings again.
                yield return new RationalFraction(s);
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        protected IEnumerable<RationalFraction> Get_Mi_Trials(RationalFraction fpfdi, RationalFraction fvco_set, RationalFraction fvco_min, RationalFraction fvco_max, IEnumerable<RationalFraction> mi_fracs)
        {
            //  Returns the candidate values for M_INNER, starting below Fvco_max/Fpfdi and stepping down,
            //  whose Fvco lies in the interval [fvco_min, fvco_max]. A set Fvco yields only its exact value.
            if (RationalFraction.LA(fvco_set, null))
            {
                // A set Fvco gives exactly one candidate, and the min and max bounds are not
                // applied to it.
                yield return RationalFraction.HZ(fvco_set, fpfdi);
                yield break;
            }

            // The start point comes from fvco_max over fpfdi. Each pass of the outer loop moves n
            // by one.
            var n = RationalFraction.HZ(fvco_max, fpfdi).SZ();
            while (true)
            {
                foreach (var fraction in mi_fracs)
                {
                    var mi = RationalFraction.PZ(n, fraction);
                    var fvco = RationalFraction.MZ(mi, fpfdi);
                    // Iteration ends only once a candidate's Fvco falls below fvco_min. Candidates
                    // above fvco_max are skipped but do not stop the loop.
                    if (RationalFraction.WA(fvco, fvco_min))
                        yield break;
                    if (RationalFraction.ZA(fvco, fvco_max))
                        yield return mi;
                }
                n = RationalFraction.PZ(n, RationalFraction.OA(1));
            }
        } // end Get_Mi_Trials

        internal void Do_Validate_Internal(StringList errors) { Do_Validate(errors); }

        //-------------------------------------------------------------------------------------------------------------------
        protected void Import_Overrides(Si538xDesign from_design, Si538xDesign to_design)
        {
            to_design.Planner_Config.Import(from_design.Planner_Config);
        }

        //-------------------------------------------------------------------------------------------------------------------
        protected void Copy_Solution_PLLs(Si538xFreqPlanSolver planner, params int[] pll_indexes)
        {
            foreach (int i in pll_indexes)
            {
                Copy_Solution_PLL(planner, i, i);
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        protected void Copy_Solution_PLL(Si538xFreqPlanSolver planner, int from_pll_i, int to_pll_i)
        {
            // Copy_Solution_PLLs passes the same index as source and target, so PLL i maps to PLL
            // i.
            Solution.M_Outer[to_pll_i] = planner.Solution.M_Outer[from_pll_i];
            Solution.Fdco[to_pll_i] = planner.Solution.Fdco[from_pll_i];
            Solution.Fpfd[to_pll_i] = planner.Solution.Fpfd[from_pll_i];

            Solution.Bandwidth_Nominal[to_pll_i] = planner.Solution.Bandwidth_Nominal[from_pll_i];
            Solution.Bandwidth_Fastlock[to_pll_i] = planner.Solution.Bandwidth_Fastlock[from_pll_i];

            // N is copied through Copy with this Design rather than assigned, so this solution
            // does not share the other planner's N object.
            Solution.N[to_pll_i].Copy(Design, planner.Solution.N[from_pll_i]);
        }

        // PLL 0's Fdco order (the single-PLL solvers').
        protected SortOrder Fdco_Solve_Order() { return Fdco_Solve_Order(0); }

        /// <summary>Solves as part of another solver's plan (a composition) or on its own.</summary>
        internal void Solve(bool is_compostition_solver) { Do_Solve(is_compostition_solver); }

        /// <summary>Solves, then throws with the list of problems when the plan breaks a rule (Do_Validate).</summary>
        internal void Solve_Or_Throw(bool is_compostition_solver)
        {
            Do_Solve(is_compostition_solver);
            var errors = new A.MultiLineText();
            Do_Validate(errors);
            if (errors.Count > 0)
                throw new FrequencyPlanUnrealizableException("Invalid clock combination", errors);
        }

        // The checks of a composed solver's plan, added to the composing solver's list.
        internal void Validate(A.MultiLineText errors) { Do_Validate(errors); }
        internal void Validate_Solution_FpfdPLLGroups(A.MultiLineText errors) { Do_Validate(errors); }

        // Names the solvers use: one megahertz, and the debug messages' prefix (the solver's name).
        protected const double MHz = 1e6;
        protected string MessagePrefix => GetType().Name + ": ";
        protected PartID Part_ID => Design.Part_ID;
        protected const double kHz = 1e3;
        protected string Class_Name => GetType().Name;

        //-------------------------------------------------------------------------------------------------------------------
    } // end Class Si538xFreqPlanSolver
} // end Namespace
