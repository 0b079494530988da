/*
 * Finishes a computed frequency plan and scores its spurious tones. Plan_Calc_Successful runs the
 * post-calculation steps in a fixed order: the 1 Hz fanout frequency, per-PLL tuning, the DCO,
 * loss-of-lock auto values, enhanced static delay and the HSW helper. Estimate_Output_Tones scores
 * the Mi divider with Estimate_Tone_MXAXB and the Nx dividers with Estimate_Tone_Nx, then merges
 * the two into one score per output. Both static estimators choose constants per variant and pass
 * them to Estimate_Tone_Generic. The instance field Detailed_Tone_Log carries the optional
 * calculation log through a single estimate call.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xdf = A.XDF;
using TextLog = global::A.MGL;
using Si538xPLLBase = Com.ValmeRix.Timing.Device.Si538x.Data.Si538xPLLConfig;
using Si538xHardwareSoftwareConfigHelper = Com.ValmeRix.Timing.Device.Si538x.Data.Si538xHitlessSwitchingHelper;
using TextHelper = Com.ValmeRix.Timing.StringUtils;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
  public abstract partial class Si538xFreqPlan : FreqPlan<Si538xDesign, Si538xEstimatedPowerSet, Si538xEasyDUT>
  {
    public override void Plan_Calc_Successful()
    {
      // Temporary composition plans and FOTF designs skip every step below.
      if (this.Is_Composition_Temp_Plan || this.Design.Is_FOTF_Franken_Design)
        return;
      Si538xConfig config = this.Design.Config;
      Si5388MCUConfig si5388 = config.Si5388;
      if (si5388 != null && si5388.Mode == Si5388ModeID.BC && this.Design.Meta.Has_1Hz_Output)
      {
        // Fdco is indexed by the PLL of the first 1 Hz-enabled output, so that PLL sets the fanout
        // output's frequency together with the fanout's own R divider.
        RationalFraction fdcoI = this.Fdco[this.Design.Meta.One_Hertz_Enabled_Outputs.First<Si538xClockOutputConfig>().PLL_Index.Value];
        Si538xClockOutputConfig hertzFanoutOutput = this.Design.Meta.One_Hertz_Fanout_Output;
        try
        {
          // The counter goes up before the assignment and comes down in the finally block, so it
          // returns to its earlier value even if the assignment throws.
          this.Design.Ignore_OnFreqPlanNeedsCalc++;
          ((ClockFrequency) hertzFanoutOutput).Frequency = RationalFraction.HZ(fdcoI, this.R[hertzFanoutOutput.Index]);
        }
        finally
        {
          this.Design.Ignore_OnFreqPlanNeedsCalc--;
        }
      }
      if (this.Design.Meta.Supports_PLL)
      {
        foreach (Si538xPLLConfig pll in (Collection<Si538xPLLConfig>) config.PLLs)
        {
          // Tuning is applied only to available, used PLLs that have neither a 1 Hz input nor
          // free-run enabled, and never on the Si5341 architecture.
          if (pll.Is_Available && pll.Is_Used && this.Design.Arch_ID != Si538xArchID.Si5341 && (!((Si538xPLLBase) pll).Has_1Hz_Input && !((Si538xPLLBase) pll).Free_Run_Enable))
          {
            // Effective tuning values are saved before the LUTs and private registers are copied
            // into the PLL.
            this.Save_Effective_Tuning_Values(pll);
            pll.Luts_To_Pll();
            pll.Private_Registers_To_Pll();
          }
          // Unlike the tuning block above, loop-bandwidth scaling runs for every PLL in the
          // collection.
          pll.Scale_Loop_BW_For_OSR();
        }
      }
      if (this.Design.Meta.Supports_DCO && ((Si538xDesign) this.Design).Config.DCO != null)
        ((Si538xDesign) this.Design).Config.DCO.Calculate();
      // Each configured loss-of-lock monitor recomputes its automatic values; this is skipped when
      // the LOL collection is null.
      if (config.Monitor.LOL != null)
      {
        foreach (Si538xLOLConfig si538xLoLConfig in config.Monitor.LOL)
          si538xLoLConfig.Set_Auto_Set_Values();
      }
      if (this.Design.Meta.Supports_Enhanced_Phase_Delay)
        this.Compute_Enhanced_Static_Delay();
      // When no HSW helper is configured the method ends here, so Apply is the last step when it
      // runs.
      Si538xHardwareSoftwareConfigHelper swHelper = ((Si538xDesign) this.Design).Config.HSW_Helper;
      if (swHelper == null)
        return;
      swHelper.Apply();
    }

    public NDivider Find(Si538xClockOutputConfig output)
    {
      // Looks up the N divider that serves this output.
      return this.N.Find((ClockConfig) output);
    }

    public Si538xFreqPlan.OutputToneResults Estimate_Output_Tones(
      bool log_calculations = false)
    {
      try
      {
        Si538xFreqPlan.OutputToneResults outputToneResults = new Si538xFreqPlan.OutputToneResults(this);
        if (log_calculations)
        {
          // The log exists only during this call; the finally block clears it even on an
          // exception.
          this.Detailed_Tone_Log = new TextLog();
          TextTable table = new TextTable();
          table.Set_Headers(Xdf.ZZ(229304), Xdf.ZZ(229331), Xdf.ZZ(229354));
          // Mi tone fractions are grouped by their text form, so outputs sharing one fraction
          // become a single row, and that row takes its scores from the group's first entry.
          foreach (IGrouping<string, Si538xFreqPlan.OIDToneFrac> group in Tone_Fracs(this.Tone_Score_Version, Si538xFreqPlan.ToneSource.Mi).GroupBy<Si538xFreqPlan.OIDToneFrac, string>(t => t.Frac.ToString()))
          {
            string oids = TextHelper.Join(group.Select<Si538xFreqPlan.OIDToneFrac, string>(t => t.OID.ToString()), Xdf.ZZ(121655));
            Si538xFreqPlan.OIDToneFrac first = group.First<Si538xFreqPlan.OIDToneFrac>();
            table.Add_Row(oids, first.Score_MXAXB, first.Score_N);
          }
          this.Detailed_Tone_Log.WriteLine(Xdf.ZZ(229371));
          this.Detailed_Tone_Log.WriteLine(table.Format(TextTable.OutputFormat.Text));
        }
        // A DCO peak percentage counts only under the MInner DCO scheme; otherwise 0 is used.
        double dco_peak_pct = this.Design.Meta.DCO_Scheme == Si538xDCOScheme.MInner ? (double) RationalFraction.ToDecimal(this.Design.Meta.DCO_Range_Pct(0)) : 0.0;
        bool is_dspllb_free_run = this.Design.Meta.Has_Free_Run_Only_PLLB();
        // The Mi score is computed once and shared by every output.
        outputToneResults.M_Inner_Score = Si538xFreqPlan.Estimate_Tone_MXAXB(this.Tone_Score_Version, (Si538xDesign) this.Design, this.Fvco, this.M_Inner, this.Fpfdi, dco_peak_pct, is_dspllb_free_run, this.Detailed_Tone_Log);
        this.Estimate_Tone_Nx(outputToneResults);
        foreach (Si538xFreqPlan.ToneResultForOutput output in outputToneResults.Outputs)
        {
          // The Mi and N scores combine as a root sum of squares; for example Mi 3 and N 4 give
          // sqrt(9 + 16) = 5.
          if (this.Mi_Tone_Affects_Output_Tone_Score)
            output.Tone_Score = Math.Sqrt(Math.Pow(outputToneResults.M_Inner_Score, 2.0) + Math.Pow(output.Tone_Score_N_Only, 2.0));
          else
            output.Tone_Score = output.Tone_Score_N_Only;
        }
        // This is non-null only when log_calculations was true; the log is trimmed and closed with
        // one newline.
        if (this.Detailed_Tone_Log != null)
          outputToneResults.Calc_Log = string.Concat(this.Detailed_Tone_Log.ToString().Trim(), Environment.NewLine);
        return outputToneResults;
      }
      finally
      {
        this.Detailed_Tone_Log = (TextLog) null;
      }
    }

    public static double Estimate_Tone_MXAXB(
      Si538xFreqPlan.ToneScoreVersion tone_score_ver,
      Si538xDesign design,
      RationalFraction fvco,
      RationalFraction mxaxb,
      RationalFraction fpfdi,
      double dco_peak_pct,
      bool is_dspllb_free_run,
      TextLog logger = null)
    {
      logger?.WriteLine();
      // With PiCal inner-loop calibration the Mi divider scores 0 and no variant constants are
      // chosen.
      if (design.Meta.Inner_Loop_Cal == InnerLoopCalibration.PiCal)
      {
        logger?.WriteLine(Xdf.ZZ(229404));
        return 0.0;
      }
      double num1;
      // For Si5345, Si5349 and Si5381 the added offset and exact-fraction tone flag depend on
      // whether DSPLL B is free-run only; any variant not listed throws NotSupportedException.
      bool frac_exact_is_tone;
      switch (design.Variant_ID)
      {
        case Si538xVariantID.Si5341:
          num1 = 0.0;
          frac_exact_is_tone = false;
          break;
        case Si538xVariantID.Si5345:
        case Si538xVariantID.Si5349:
        case Si538xVariantID.Si5381:
          if (is_dspllb_free_run)
          {
            num1 = 0.0;
            frac_exact_is_tone = false;
          }
          else
          {
            num1 = 0.00017;
            frac_exact_is_tone = true;
          }
          break;
        case Si538xVariantID.Si5347:
          num1 = 0.0;
          frac_exact_is_tone = false;
          break;
        case Si538xVariantID.Si5348:
        case Si538xVariantID.Si5383:
        case Si538xVariantID.Si5388:
          num1 = 8.0E-05;
          frac_exact_is_tone = true;
          break;
        default:
          throw new NotSupportedException();
      }
      // The Mi path uses a fixed integration bandwidth with a multiplier of 20, while the Nx path
      // below derives its bandwidth from the output frequency.
      double ibw1 = 1500000.0;
      logger?.WriteLine(Xdf.ZZ(229467), mxaxb.ToDividerString(), fpfdi.ToFreqString(), A.Utilities.FormatDecimal(ibw1), A.Utilities.FormatDecimal(dco_peak_pct, -1), is_dspllb_free_run, A.Utilities.FormatDecimal(num1, -1), frac_exact_is_tone);
      // The extra-bandwidth base is the sum of the DCO percentage and the variant offset, scaled
      // by fvco; for example 0 + 8.0E-05 at an fvco of 10,000,000,000 gives 800,000.
      return Si538xFreqPlan.Estimate_Tone_Generic(new Si538xFreqPlan.EstimateToneOpts()
      {
        Divider = mxaxb,
        Freq_Into_Divider = fpfdi,
        IBW = ibw1,
        IBW_Multiplier = 20.0,
        IBW_Extra_Base = (dco_peak_pct + num1) * (double) RationalFraction.ToDecimal(fvco),
        Frac_Exact_Is_Tone = frac_exact_is_tone,
        Source = Si538xFreqPlan.ToneSource.Mi,
        Multiple_Tone_Scheme = Si538xFreqPlan.MultipleToneScoringScheme.UseBiggestTone,
        Version = tone_score_ver,
        Logger = logger
      });
    }

    public static double Estimate_Tone_Nx_Inside_PLL(
      Si538xFreqPlan.ToneScoreVersion tone_score_ver,
      Si538xArchID variant_id,
      RationalFraction fvco,
      RationalFraction n,
      RationalFraction fdco,
      double dco_peak_pct,
      IClockConfig output,
      TextLog logger = null)
    {
      double num;
      // Only the Si5347, Si5348 and Si5381 architectures have an Nx offset here; any other
      // architecture throws NotSupportedException.
      switch (variant_id)
      {
        case Si538xArchID.Si5347:
          num = 0.00017;
          break;
        case Si538xArchID.Si5348:
          num = 0.000115;
          break;
        case Si538xArchID.Si5381:
          num = 0.00012;
          break;
        default:
          throw new NotSupportedException();
      }
      logger?.WriteLine();
      logger?.WriteLine(Xdf.ZZ(229779), output.Name, output.Frequency.ToFreqString(), n.ToDividerString(), fvco.ToFreqString(), fdco.ToFreqString(), Utilities.FormatDecimal(dco_peak_pct, -1), Utilities.FormatDecimal(num, -1));
      // The integration bandwidth comes from the output's own frequency through TimingUtils.
      double ibw = (double) RationalFraction.ToDecimal(TimingUtils.Integration_BW(output.Frequency));
      double ibwExtraBase = (dco_peak_pct + num) * (double) RationalFraction.ToDecimal(fvco);
      // Exact fractions always count as tones on this path, and no IBW_Multiplier is set.
      return Si538xFreqPlan.Estimate_Tone_Generic(new Si538xFreqPlan.EstimateToneOpts()
      {
        Divider = n,
        Freq_Into_Divider = fdco,
        IBW = ibw,
        IBW_Extra_Base = ibwExtraBase,
        Frac_Exact_Is_Tone = true,
        Source = Si538xFreqPlan.ToneSource.Nx,
        Multiple_Tone_Scheme = Si538xFreqPlan.MultipleToneScoringScheme.UseBiggestTone,
        Version = tone_score_ver,
        Logger = logger
      });
    }
  }
}
