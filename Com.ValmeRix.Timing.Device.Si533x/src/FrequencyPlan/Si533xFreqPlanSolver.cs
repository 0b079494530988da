/*
 * Works out the PLL divider plan for a Si533x clock part from the design's input and output
 * settings, then checks the result. Create_Solver picks the solver class by part. The base
 * solver's solve flow calls Do_Solve, which builds an empty Si533xFreqPlan in the shared Solution
 * and hands the work to Do_Solve2. Do_Solve2 rejects designs that are not ready or that ask for
 * conflicting frequencies above 350 MHz. Solve_Input_Only_Output then runs the legacy PLL search,
 * maps its packed output channels onto driver indexes, and writes N, R, P, M, Fpfd and Fvco into
 * Solution. Do_Validate later checks those values against the divider limits and the VCO range,
 * and records the frequency each output will actually produce.
 */
using FrequencyRangeList = A.FrequencyRangeList;
using Error_List = A.MultiLineText;
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Core.Logging;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan
   {
#pragma warning disable 1591
   /// <summary>
   /// Solver for Si533x parts, and the base class for the one Create_Solver returns for Si5335 and
   /// Si5337. The divider limits and the Fvco and Fpfd bounds are instance members, so a subclass
   /// can change them through Override_Properties.
   /// </summary>
   [Serializable]
   public class Si533xFreqPlanSolver : Device.FrequencyPlan.FreqPlanSolver<Si533xDesign, EstimatedPowerSet, Si533xFreqPlan, Si533xEasyDUT>

   {
   /// <summary>
   /// Returned by Get_Version as this solver's version number.
   /// </summary>
   public static int Version = 2;

   /// <summary>
   /// The first 1000 candidates from position 0 of this set are the Fpfd values that
   /// Solve_Fpfd_Px_M tries, in the order it yields them.
   /// </summary>
   private ClockCommonQuotients Fpfd_Quotients;

   /// <summary>
   /// P and R are integer dividers and share the same three limit arguments, with 1 and 32 as the
   /// bounds.
   /// </summary>
   public IntegerDividerLimits P_Limits = new Si533xIntegerDividerLimits(1ul, 32ul, 1ul);
   /// <summary>
   /// N and M are fractional dividers. Both are bounded by the values built from 4 and 567.
   /// </summary>
   public Si533xFractionalDividerLimits N_Limits = new Si533xFractionalDividerLimits(RationalFraction.OA(4), RationalFraction.OA(567));
   public Si533xIntegerDividerLimits R_Limits = new Si533xIntegerDividerLimits(1ul, 32ul, 1ul);
   public Si533xFractionalDividerLimits M_Limits = new Si533xFractionalDividerLimits(RationalFraction.OA(4), RationalFraction.OA(567));

   /// <summary>
   /// Set once in the constructor to the inputs that take part in the plan. Per-input P values are
   /// keyed by these entries.
   /// </summary>
   public List<Si533xClockInputConfig> Inputs { get; protected set; }
   /// <summary>
   /// Set once in the constructor to every configured output, enabled or not. Code below finds
   /// entries by Driver_Index rather than by list position.
   /// </summary>
   public List<Si533xClockOutputConfig> Outputs { get; protected set; }

   public RationalFraction Fvco_Min { get; internal set; }
   public RationalFraction Fvco_Max { get; internal set; }
   public RationalFraction Fpfd_Min { get; internal set; }
   public RationalFraction Fpfd_Max { get; internal set; }

   public Si533xFreqPlannerConfig Planner_Config { get { return Design.Planner_Config; } }
	public Si533xConfig Config { get { return Design.Config; } }

   /// <summary>
   /// Chooses the solver subclass from the design's part ID. Only Si5335 and Si5337 get
   /// Si5335FreqPlanSolver; every other part, Si5338 included, uses this class.
   /// </summary>
   public static Si533xFreqPlanSolver Create_Solver(Si533xDesign design)
      {
      PartID part = design.Part_ID;

      switch (part)
         {
         case PartID.Si5335:
         case PartID.Si5337:
            {
            return new Si5335FreqPlanSolver(design);
            }

         default:
            {
            return new Si533xFreqPlanSolver(design);
            }
         }
      }


   /// <summary>
   /// Snapshots the inputs and outputs, then sets the default bounds: Fpfd from 5 MHz to 40 MHz and
   /// Fvco from 2.2 GHz to 2.84 GHz. Override_Properties is called last, so anything it assigns
   /// replaces these defaults.
   /// </summary>
   public Si533xFreqPlanSolver(Si533xDesign design) : base(design)
      {
      Inputs = this.Config.Inputs.Find_Included_In_Freq_Plan().ToList();
      Outputs = this.Config.Outputs.Items.ToList();

      Fpfd_Min = new RationalFraction(5e6);
      Fpfd_Max = new RationalFraction(40e6);
      Fvco_Min = new RationalFraction(2.2e9);
      Fvco_Max = new RationalFraction(2.84e9);

      Override_Properties();
      }

   /// <summary>
   /// Builds one reachable output range. Its low end pairs the lowest VCO frequency with the
   /// largest N and R limits, and its high end pairs the highest VCO frequency with the smallest
   /// ones. With the defaults, the low end comes from 2.2e9, 567 and 32, and the high end from
   /// 2.84e9, 4 and 1. The single range is then passed through TimingUtils for rounding and
   /// merging.
   /// </summary>
   public FrequencyRangeList Calc_Output_Freq_Ranges(Si533xDesign design)
      {
      var ranges = new FrequencyRangeList();

      var fout_min = RationalFraction.HZ(RationalFraction.HZ(Fvco_Min, N_Limits.Max), RationalFraction.OA(R_Limits.Max));
      var fout_max = RationalFraction.HZ(RationalFraction.HZ(Fvco_Max, N_Limits.Min), RationalFraction.OA(R_Limits.Min));

      ranges.Add(new HertzRangeDouble((double)RationalFraction.GA(fout_min), (double)RationalFraction.GA(fout_max)));

      return TimingUtils.Round_And_Merge_Frequency_Ranges(ranges);
      }

   protected override int Get_Version()
      {
      return Version;
      }

   /// <summary>
   /// Solution is replaced on every solve. The finally block runs N.Finish even when Do_Solve2
   /// throws, so any N dividers set before the failure are still completed.
   /// </summary>
   protected override void Do_Solve()
      {
      Solution = new Si533xFreqPlan(Design);

         
      try
         {
            Do_Solve2();
         }

      finally
         {
         if (Solution != null)
            {
            if (Solution.N != null)
               {
               Solution.N.Finish();
               }
            }
         }

      }

   /// <summary>
   /// The checks run in a fixed order before any solving. First comes the design's own readiness
   /// check. Next, any profile that enables lowest jitter without naming a clock also counts as not
   /// ready. Last comes the high-frequency conflict test.
   /// </summary>
   protected virtual void Do_Solve2()
      {
      if (!Design.Is_Ready_To_Calculate_Plan())
         throw new DesignNotReadyToCalculateFrequencyPlanException();

      if (Design.Config.Misc.Profiles.Any(profile => profile.Enable_Lowest_Jitter && string.IsNullOrEmpty(profile.Lowest_Jitter_Clock)))
         throw new DesignNotReadyToCalculateFrequencyPlanException();

      // When more than one output passes this filter, the code finds the output with the highest
      // frequency. It then reports the first output whose Frequency_Double exceeds 350 MHz and
      // which passes the LA test against that highest frequency, together with the highest
      // frequency itself.
      if (Outputs.Where(output => RationalFraction.LA(output.Frequency, null) && RationalFraction.FA(output.Frequency, 350000000)).Distinct().Count() > 1)
         {
         var highest = Outputs
            .Where(output => RationalFraction.LA(output.Frequency, null))
            .MaxBy(output => output.Frequency);

         var oc = Outputs.FirstOrDefault(output => output.Frequency_Double > 350000000 && RationalFraction.LA(output.Frequency, highest.Frequency));

         if (oc != null)
            throw new FrequencyPlanUnrealizableException(Strings.FreqPlanSi533xConfigOutputRequiresMultipleFrequencies,
                                                         oc.User_Name, highest.Frequency.ToFreqString(RationalFraction.FormatMode.NORMAL));
         }

      // Only exceptions thrown while solving are caught here. Each one, including the
      // lowest-jitter lookup failure, is rethrown as a FrequencyPlanUnrealizableException with an
      // empty message, so its original message is lost. The readiness exceptions above are outside
      // the try.
      try
         {

         // If no output is included in the plan or sourced from the input, solving is skipped and
         // Solution stays as Do_Solve created it.
         if (Outputs.Any(output => output.Include_In_Freq_Plan || output.Source == Si533xClockOutputSource.Input))
            {
            Solve_Input_Only_Output();
            }
         }

      catch (Exception)
         {
         throw new FrequencyPlanUnrealizableException(string.Empty);
         }
      }

   /// <summary>
   /// Reads only the first profile and the input named INPUT0. The PLL search returns output
   /// channels packed in order, so the code first collects frequencies by driver index and later
   /// spreads the channels back out to those indexes.
   /// </summary>
   private void Solve_Input_Only_Output()
      {
      var fpll = new FrequencyPlanPLLScanAdvanced();

      fpll.ResetFvcoRange();

      var profile = Design.Config.Misc.Profiles[0];
      var config_i0 = Design.Config.Inputs["INPUT0"];
      var outfreqs = new List<LegacyRationalFraction>();

      // Walks driver indexes 0 to 3 in order and skips missing outputs. The two clauses together
      // accept any enabled output, whatever its source. For example, if drivers 0 and 2 are
      // enabled and driver 1 is disabled, the result is [f0, f2].
      for (int i = 0; i < 4; i++)
         {
         var config = Outputs.FirstOrDefault(output => output.Driver_Index == i);

         if (config != null)
            {
            if ((config.Mode != ClockConfigMode.Disabled && config.Source != Si533xClockOutputSource.Input)
                || (config.Mode != ClockConfigMode.Disabled && config.Source == Si533xClockOutputSource.Input))
               {
               outfreqs.Add((LegacyRationalFraction)config.Frequency);
               }
            }
         }

      var fin = (LegacyRationalFraction)Inputs[0].Frequency;

      FreqPlanComponents components;

      // Si5338 uses the plain PLL divider search, told whether INPUT0 is a crystal. Every other
      // part scans all solutions inside the Fvco bounds and ranks them with FindBestSolution2.
      if (Design.Part_ID == PartID.Si5338)
         {
         var fpll3 = new FrequencyPlanPLL();

         components = fpll3.FindDividers(fin, 
                                         outfreqs.ToArray(), 
                                         config_i0.Input_Type == Si533xClockInputModeID.Xtal, 
                                         false);
         }
      else
         {
         fpll.SetFvcoRange(Fvco_Min, Fvco_Max);
         var all_sols = fpll.FindAllSolutions(fin, outfreqs.ToArray());

         // The channel to favour for lowest jitter. It defaults to 0 and becomes the named clock's
         // driver index when lowest jitter is enabled. An unknown clock name throws, and Do_Solve2
         // turns that into a message-less exception.
         int num = 0;

         if (profile.Enable_Lowest_Jitter)
            {
            if (!string.IsNullOrEmpty(profile.Lowest_Jitter_Clock))
               {
               var config_lowest = Design.Config.Outputs.Find_By_User_Name(profile.Lowest_Jitter_Clock);
               if (config_lowest == null)
                  throw new FrequencyPlanUnrealizableException(Device.Misc.Strings.FreqPlanNoLowestJitterFrequency);
               else
                  num = config_lowest.Driver_Index;
               }
            }

         components = fpll.FindBestSolution2(all_sols, (byte)num);
         }

      // Copies the search result into a new component set that the steps below adjust. The input
      // and feedback frequencies are set just after, depending on the part.
      var components2 = new FreqPlanComponents()
                           {
                           dividerFBID = components.dividerFBID,
                           dividerP0 = components.dividerP0,
                           dividerP1 = components.dividerP1,
                           fvcoFrac = components.fvcoFrac,
                           inputModeClkin = components.inputModeClkin,
                           inputModeFdbk = components.inputModeFdbk,
                           isPLLPoweredOn = components.isPLLPoweredOn,
                           muxOutFb = components.muxOutFb,
                           muxOutRef = components.muxOutRef,
                           pfdInFrac = components.pfdInFrac,
                           useInternalFB = components.useInternalFB,
                           usePLL = components.usePLL,
                           channelsUsedCount = components.channelsUsedCount
                           };

      // On Si5338 both the input and the feedback frequency become INPUT0's frequency. Other parts
      // keep the values the scan chose.
      if (Design.Part_ID == PartID.Si5338)
         {
         components2.finFrac = fin;
         components2.fdbkFrac = fin;
         }
      else
         {
         components2.fdbkFrac = components.fdbkFrac;
         components2.finFrac = components.finFrac;
         }

      // j counts the packed channels consumed. In the example above, channel 0 goes to slot 0 and
      // channel 1 goes to slot 2, because driver 1 is skipped without advancing j.
      byte j = 0;

      for (byte i = 0; i < 4; i++)
         {
         var config = Outputs.FirstOrDefault(output => ((Si533xClockOutputConfig)output).Driver_Index == i );

         if (config != null)
            {
            if (config.Mode != ClockConfigMode.Disabled && config.Source != Si533xClockOutputSource.Input
                || config.Mode != ClockConfigMode.Disabled && config.Source == Si533xClockOutputSource.Input)
               {
               components2.SetOutputChannel(i, components.GetOutputChannel(j));
               j++;
               }
            }
         }

      // The output is looked up by Driver_Index; a missing output is treated as disabled.
      for (int i = 0; i < components2.outClks.Length; i++)
         {
         var config = Outputs.FirstOrDefault(output => output.Driver_Index == i);

         // Only enabled PLL-sourced outputs keep their divider powered. All others are powered
         // down with no clock selected, and input-sourced outputs get their clock selection again
         // further down.
         if (config != null && config.Mode != ClockConfigMode.Disabled && config.Source == Si533xClockOutputSource.PLL)
            {
            components2.outClks[i].isIDPoweredOn = true;
            }
         else
            {
            components2.outClks[i].isIDPoweredOn = false;
            components2.outClks[i].odInputMode = OutputClockComponents.ODInputModeType.NoClk;
            }

         // Each included PLL output is registered with the N divider at its driver index, and that
         // divider's N and R values are taken from the same output slot.
         if (config != null && config.Include_In_Freq_Plan && config.Source == Si533xClockOutputSource.PLL)
            {
            Solution.N[i].Outputs.Add(config);

            // N is indexed by i, which is the output's driver index, as R is.
            Solution.N[i].Value = (RationalFraction)components2.outClks[i].dividerID;
            Solution.R[config.Driver_Index] = RationalFraction.OA(components2.outClks[i].dividerOD);
            }
         }

      // The remaining routing applies only to parts other than Si5338, whose components come from
      // the plain search unchanged. Feedback starts as OFF and NoClk, and the reference mux is
      // chosen from the input mode and P0. An XO input gives XoClk, P0 of 1 gives RefClk, and a
      // larger P0 gives DivRefClk.
      if (Design.Part_ID != PartID.Si5338)
         {
         components2.inputModeClkin = Si533xLegacyUtils.Get_Input_Mode_Type(config_i0);
         components2.inputModeFdbk = InputModeType.OFF;

         if (components2.inputModeClkin == InputModeType.XO)
            components2.muxOutRef = MuxOutType.XoClk;
         else if (components2.dividerP0 == 1)
            components2.muxOutRef = MuxOutType.RefClk;
         else if (components2.dividerP0 > 1)
            components2.muxOutRef = MuxOutType.DivRefClk;

         components2.muxOutFb = MuxOutType.NoClk;

         // In zero-delay mode, feedback comes in through INPUT1 with internal feedback turned off.
         // P1 is copied from P0, and the feedback frequency is set to INPUT0's frequency.
         if (profile.Enable_ZDM)
            {
            var config_i1 = Design.Config.Inputs["INPUT1"];
            components2.inputModeFdbk = Si533xLegacyUtils.Get_Input_Mode_Type_Feedback_Mux(config_i1);
            components2.useInternalFB = false;
            components2.muxOutFb = MuxOutType.DivFbClk;
            components2.fdbkFrac = (LegacyRationalFraction)config_i0.Frequency;
            components2.dividerP1 = components2.dividerP0;
            }
         else
            {
            // When INPUT0 uses IN4 or IN5_6, it doubles as the feedback path, and P1 is copied
            // from P0 before the reference mux is chosen from it.
            if (config_i0.Input_Pin == Si533xClockInputPin.IN4 || config_i0.Input_Pin == Si533xClockInputPin.IN5_6)
               {
               components2.inputModeFdbk = Si533xLegacyUtils.Get_Input_Mode_Type_Feedback_Mux(config_i0);
               components2.fdbkFrac = (LegacyRationalFraction)config_i0.Frequency;
               components2.dividerP1 = components2.dividerP0;

               // muxOutRef - control OD driver as well if input is set to use IN4, IN5, IN6 as the feedback reference
               if (components2.dividerP1 == 1)
                  components2.muxOutRef = MuxOutType.FbClk;
               else if (components2.dividerP1 > 1)
                  components2.muxOutRef = MuxOutType.DivFbClk;
               }
            else
               {
               components2.fdbkFrac = (LegacyRationalFraction)config_i0.Frequency;
               }
            }

         // Enabled input-sourced outputs skip the PLL. Each takes its clock from whatever the
         // reference mux carries: the reference clock for NoClk, RefClk and DivRefClk, the XO for
         // XoClk, and the feedback input for FbClk and DivFbClk. Its frequency is the configured
         // frequency, taken as is.
         for (int i = 0; i < components2.outClks.Length; i++)
            {
            var config = Outputs.FirstOrDefault(output => output.Driver_Index == i);

            if (config != null && config.Mode != ClockConfigMode.Disabled && config.Source == Si533xClockOutputSource.Input)
               {
               if (components2.muxOutRef == MuxOutType.NoClk || components2.muxOutRef == MuxOutType.DivRefClk || components2.muxOutRef == MuxOutType.RefClk)
                  {
                  components2.outClks[i].odInputMode = OutputClockComponents.ODInputModeType.CLKIN;
                  }
               else if (components2.muxOutRef == MuxOutType.XoClk)
                  {
                  components2.outClks[i].odInputMode = OutputClockComponents.ODInputModeType.XO;
                  }
               else if (components2.muxOutRef == MuxOutType.FbClk || components2.muxOutRef == MuxOutType.DivFbClk)
                  {
                  components2.outClks[i].odInputMode = OutputClockComponents.ODInputModeType.FDBK;
                  }

               components2.outClks[i].freqFrac = (LegacyRationalFraction)config.Frequency;
               }
            }
         }

      // Inputs on Unknown or IN3 get P0, and inputs on IN4 or IN5_6 get P1. Inputs on any other
      // pin get no P value here, which Do_Validate reports as a missing P.
      foreach (var config in Inputs)
         {
         if (config.Input_Pin == Si533xClockInputPin.Unknown || config.Input_Pin == Si533xClockInputPin.IN3)
            Solution.P[config] = RationalFraction.OA(components2.dividerP0);
         else if (config.Input_Pin == Si533xClockInputPin.IN4 || config.Input_Pin == Si533xClockInputPin.IN5_6)
            Solution.P[config] = RationalFraction.OA(components2.dividerP1);
         }

      // M and M_Desired both come from the feedback divider, so the M-versus-M_Desired check in
      // Do_Validate compares against the same value.
      Solution.M = (RationalFraction)components2.dividerFBID;
      Solution.M_Desired = (RationalFraction)components2.dividerFBID;
      Solution.Fpfd = (RationalFraction)components2.pfdInFrac;
      Solution.Fvco = (RationalFraction)components2.fvcoFrac;

      Solution.Legacy_Plan.Components = components2;
      }

   /// <summary>
   /// Tries up to 1000 Fpfd candidates in three passes, from strictest to loosest, and stops at the
   /// first candidate that fits. The first pass also requires the YZ test on the value derived from
   /// Fvco and Fpfd. The second pass drops that test. The third pass accepts values that fit by
   /// continuing division, storing the fitted value as M and the unfitted one as M_Desired. Each
   /// later pass, and the final throw, runs only while the same check on M against null still
   /// holds.
   /// </summary>
   protected void Solve_Fpfd_Px_M()
      {
      foreach (var fpfd in Fpfd_Quotients.At(0).Take(1000))
         {
         var fpfd_possible = RationalFraction.HZ(Solution.Fvco, fpfd);
         if (fpfd_possible.YZ())
            {
            if (M_Limits.Can_Store(fpfd_possible))
               {
               Store_Fpfd_And_M(fpfd, fpfd_possible, fpfd_possible);
               break;
               }
            }
         }

      if (RationalFraction.KA(Solution.M, (RationalFraction)null))
         {
         foreach (var fpfd in Fpfd_Quotients.At(0).Take(1000))
            {
            var m = RationalFraction.HZ(Solution.Fvco, fpfd);
            if (M_Limits.Can_Store(m))
               {
               Store_Fpfd_And_M(fpfd, m, m);
               break;
               }
            }
         }

      if (RationalFraction.KA(Solution.M, (RationalFraction)null))
         {
         foreach (var fpfd in Fpfd_Quotients.At(0).Take(1000))
            {
            var m = RationalFraction.HZ(Solution.Fvco, fpfd);
            if (M_Limits.Can_Store(m, DividerLimitCheckMode.Check_For_Next_Larger_By_Continuing_Division))
               {
               Store_Fpfd_And_M(fpfd, M_Limits.Fit_Bits(m), m);
               break;
               }
            }
         }

      if (RationalFraction.KA(Solution.M, (RationalFraction)null))
         {
         throw new FrequencyPlanUnrealizableException(Strings.FreqPlanSi533xInputs);
         }
      }

   /// <summary>
   /// Records the chosen Fpfd and the two M values, logs them, and then derives every input's P
   /// from the same Fpfd. M and P therefore always come from one candidate.
   /// </summary>
   private void Store_Fpfd_And_M(RationalFraction fpfd, RationalFraction m_stored, RationalFraction m_desired)
      {
      Solution.Fpfd = fpfd;
      Solution.M = m_stored;
      Solution.M_Desired = m_desired;

      this.OnDebugMessage(Strings.FreqPlanSi533xFpfdMSelected, fpfd.ToFreqString(RationalFraction.FormatMode.ENGINEERING), m_stored.ToDividerString());
      Calc_And_Assign_P(fpfd);
      }

   /// <summary>
   /// Each input's P comes from that input's frequency and the given Fpfd. Every input gets a
   /// value, even one that may fall outside P_Limits.
   /// </summary>
   protected void Calc_And_Assign_P(RationalFraction fpfd)
      {
      foreach (var input in Inputs)
         {
         var p = RationalFraction.HZ(input.Frequency, fpfd);
         Solution.P[input] = p;
         this.OnDebugMessage(Strings.FreqPlanSi533xPFreqArg, input.Suffix, p);
         }
      }

   /// <summary>
   /// Adds a message to errors for each problem found, rather than throwing. If every output is
   /// disabled or input-sourced, nothing is checked, and an empty output list is also skipped.
   /// </summary>
   protected override void Do_Validate(Error_List errors)
      {
      if (Outputs.All(output => output.Mode == ClockConfigMode.Disabled || output.Source == Si533xClockOutputSource.Input))
         return;

      var fvco_as_fvcod = RationalFraction.HZ(Solution.Fvco, Solution.Fpfd);
      if (RationalFraction.LA(fvco_as_fvcod, Solution.M_Desired))
         {
         errors.Add(Device.Misc.Strings.FreqPlanMDesiredLessThanM,
                     fvco_as_fvcod.ToDividerString(), Solution.M.ToDividerString());
         }


      // For each input, a missing P is reported. Otherwise a frequency is estimated from Fvco,
      // M_Desired and P and compared to the input's configured frequency by the LA test.
      foreach (var config in Inputs)
         {
         RationalFraction p = Solution.P[config];
         if (p == null)
            {
            errors.Add(Device.Misc.Strings.FreqPlanPNull, config.Name);
            }
         else
            {
            var fout_est =  RationalFraction.MZ(RationalFraction.HZ(Solution.Fvco, Solution.M_Desired), p);
            if (RationalFraction.LA(fout_est, config.Frequency))
               {
               errors.Add(Device.Misc.Strings.FreqPlanPIsIncorrect,config.Name, 
                          config.Frequency.ToFreqString(RationalFraction.FormatMode.ENGINEERING),
                          fout_est.ToFreqString(RationalFraction.FormatMode.ENGINEERING));
               }

            }

         }

      // Both ends of the range are allowed, so only an Fvco strictly outside Fvco_Min to Fvco_Max
      // is reported.
      if (Solution.Fvco < Fvco_Min || Solution.Fvco > Fvco_Max)
         {
         errors.Add(Device.Misc.Strings.FreqPlanFvcoOutOfRange, Solution.Fvco.ToFreqString());
         }

      // An empty string from a limits Error call means the value is within limits. Unused N
      // dividers, and inputs or outputs that are disabled or have no value, are not limit-checked.
      foreach (var n in Solution.N)
         {
         if (n.Is_Used)
            {
            var error = N_Limits.Error(n.Value);
            if (error != "")
               {
               errors.Add(Device.Misc.Strings.FreqPlanNOutOfRange, n.Index, n.Value, error);
               }
            }
         }

      foreach (var input in Inputs)
         {
         RationalFraction p = Solution.P[input];
         if (p != null)
            {
            if (input.Is_Enabled)
               {
               var error = P_Limits.Error(p);
               if (error != "")
                  {
                  errors.Add(Device.Misc.Strings.FreqPlanPOutOfRange, input.Suffix, p, error);
                  }
               }
            }

         }

      foreach (var output in Outputs)
         {
         RationalFraction r = Solution.R[output];
         if (r != null)
            {
            if (output.Is_Enabled)
               {
               var error = R_Limits.Error(r);
               if (error != "")
                  {
                  errors.Add(Device.Misc.Strings.FreqPlanROutOfRange, output.Suffix, r, error);
                  }
               }

            }
         }

      if (Solution.M != null)
         {
         var error = M_Limits.Error(Solution.M);
         if (error != "")
            {
            errors.Add(Device.Misc.Strings.FreqPlanM0OutOfRange, Solution.M, error);
            }
         }


      // For each included output that does not come straight from the input, the code needs an
      // output divider registered for it and an R value. From those and Fvco it estimates the real
      // output frequency and appends it to Solution.Output_Frequencies on every validation run.
      foreach (var config in Outputs)
         {
         if (config.Include_In_Freq_Plan)
            {
            if (config.Source != Si533xClockOutputSource.Input)
               {
               IOutputDivider odiv = Solution.N_O.FirstOrDefault(divider => divider.Outputs.Contains(config));

               if (odiv == null)
                  {
                  errors.Add(Device.Misc.Strings.FreqPlanNODividersError, config.User_Name);
                  }
               else
                  {

                  var r = Solution.R[config];
                  if (r == null)
                     {
                     errors.Add(Device.Misc.Strings.FreqPlanRNull, config.User_Name);
                     }
                  else
                     {
                     var fout_est = RationalFraction.HZ(RationalFraction.HZ(Solution.Fvco, odiv.Value), r);
                     var input_freq = new FreqPlanOutputFrequency(config, fout_est);
                     Solution.Output_Frequencies.Add(input_freq);

                     // The threshold is given in percent. The comparison uses 2 / 100 = 0.02
                     // against input_freq.Error, while the message receives 2.
                     const double make_sure_we_are_close_enough = 2;

                     if (input_freq.Error > make_sure_we_are_close_enough / 100)
                        {
                        errors.Add(Device.Misc.Strings.FreqPlanErrorSettingOutput,
                                    config.User_Name,
                                    config.Frequency.ToFreqString(),
                                    fout_est.ToFreqString(),
                                    make_sure_we_are_close_enough);
                        }

                     }
                  }

               }
            }
         }
      }

   /// <summary>
   /// Returns whether the P needed to bring this input down to the given Fpfd fits within P_Limits.
   /// </summary>
   protected bool Is_Px_Valid(IClockConfig input, RationalFraction fpfd)
      {
      var px_required = RationalFraction.HZ(input.Frequency, fpfd);

      if (!P_Limits.Can_Store(px_required))
         return false;

      return true;
      }

   /// <summary>
   /// Gives code in the same assembly access to the protected Do_Validate.
   /// </summary>
   internal void Run_Validate(Error_List errors)
      {
      Do_Validate(errors);
      }

   /// <summary>
   /// Holds one output's divider pair: the value in NO and the R that follows it.
   /// </summary>
   protected class OutputDividers
      {
      public RationalFraction NO;
      public RationalFraction R;
      }

   /// <summary>
   /// Tracks a candidate plan and how many of its dividers pass the integer tests, using counters
   /// that Finish fills in.
   /// </summary>
   protected class PossibleSolution
      {
      public int Number { get; set; }

      public Si533xFreqPlan Plan { get; set; }
      public int Num_Integer_P
         {
         get;
         private set;
         }
      public int Num_Integer_Dividers
         {
         get;
         private set;
         }

      public int Num_Integer_Outputs
         {
         get;
         private set;
         }
      /// <summary>
      /// Counts the output dividers that pass both the LA-null test and the YZ test, adds up the
      /// outputs they feed, and counts the P values that pass the same two tests. The counters are
      /// never reset, so each call adds to the totals from earlier calls.
      /// </summary>
      public void Finish()
         {
         foreach (IOutputDivider divider in Plan.N_O)
            {
            if (RationalFraction.LA(divider.Value, null) && divider.Value.YZ())

               {
               Num_Integer_Dividers++;
               Num_Integer_Outputs += divider.Outputs.Count();
               }
            }

         Num_Integer_P = Plan.P.Count(p => RationalFraction.LA(p,null) && p.YZ());
         }
      }
   }
#pragma warning restore 1591
   }
