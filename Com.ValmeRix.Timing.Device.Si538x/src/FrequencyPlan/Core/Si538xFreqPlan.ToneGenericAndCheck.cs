/*
 * Estimates how strongly a divider setting produces spurious tones by comparing the divider's
 * value against a list of tone fractions, and runs a design check. Estimate_Tone_Nx_Outside_PLL
 * logs the output-clock context, builds an EstimateToneOpts from the clock frequency and DCO peak
 * percentage, and hands it to Estimate_Tone_Generic. Estimate_Tone_Generic either returns zero
 * early or scores every tone whose offset falls inside the integration bandwidth, then combines
 * the scores. Check creates a solver for the current Design and lets Do_Check fill a fresh result.
 */
using A;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using MathNet.Numerics;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core {
  public abstract partial class Si538xFreqPlan : FreqPlan<Si538xDesign, Si538xEstimatedPowerSet, Si538xEasyDUT> {

    public static double Estimate_Tone_Nx_Outside_PLL(
        ToneScoreVersion tone_score_ver,
        RationalFraction fvco, RationalFraction n, RationalFraction fdco, double dco_peak_pct,
        IClockConfig output,
        MGL logger = null) {

      logger?.GZ();
      logger?.GZ(
        "*** {0}   fo: {1}  N: {2}  |  fVCO: {3}  fDCO: {4}  dco_peak_pct: {5} ***"
        , ((IClock)output).Name
        , ((IClockFrequency)output).Frequency.ToFreqString()
        , n.ToDividerString()
        , fvco.ToFreqString()
        , fdco.ToFreqString()
        , Units.FA(dco_peak_pct, -1)
        );

      // A positive dco_peak_pct makes exact fractions count as tones, widens each tone's bandwidth
      // by dco_peak_pct·fVCO per unit of tone.D, and keeps only the biggest tone. Otherwise all
      // in-band tones are combined by root-sum-square.
      return Estimate_Tone_Generic(new EstimateToneOpts() {
        Divider = n,
        Freq_Into_Divider = fdco,
        IBW = (double)TimingUtils.Integration_BW(((IClockFrequency)output).Frequency),
        IBW_Extra_Base = dco_peak_pct * (double)fvco,
        Frac_Exact_Is_Tone = dco_peak_pct > 0,
        Source = ToneSource.Nx,
        Multiple_Tone_Scheme = (dco_peak_pct > 0)
            ? MultipleToneScoringScheme.UseBiggestTone
            : MultipleToneScoringScheme.RSSAllTones,
        Version = tone_score_ver,
        Logger = logger
      });
    }





    #region >>>>> ESTIMATE TONE GENERIC <<<<<

    public static double Estimate_Tone_Generic(EstimateToneOpts opts) {

      var den = opts.Divider.YF();
      var den_dbl = (double)den;
      var dbl_f_into_div = (double)opts.Freq_Into_Divider;

      double result = 0.0;

      double sum_square = 0.0;
      double max_score = 0.0;

      opts.Logger?.GZ(
        "$$$ ESTIMATE_TONE_GENERIC_OPTS   f_into_div: {0}  N: {1}  dbl: {2}  {3} {4} {5}  IBW: {6}  IBW_mult: {7}  IBW_extra_base: {8}"
        , opts.Freq_Into_Divider.ToFreqString()
        , opts.Divider.ToDividerString()
        , den_dbl
        , opts.Source
        , opts.Frac_Exact_Is_Tone
        , opts.Multiple_Tone_Scheme
        , Units.CZ(opts.IBW)
        , opts.IBW_Multiplier
        , Units.CZ(opts.IBW_Extra_Base)
        );

      #region >>>>> SEE IF PERFECT TONE <<<<<

      // When exact fractions are not tones, a match from this list check ends scoring early with
      // 0.0.
      if (!opts.Frac_Exact_Is_Tone) {
        var list = Tone_Fracs(opts.Version, opts.Source);
        if (list.Any(o => o.D.NE(den))) {
          opts.Logger?.GZ("  Found perfect tone for N: {0}", den);
          return 0.0;
        }
      }

      #endregion


      foreach (var tone in Tone_Fracs(opts.Version, opts.Source)) {

        var bw_extra = opts.IBW_Extra_Base * tone.D;

        var ibw = opts.IBW * opts.IBW_Multiplier + bw_extra;

        // |N * p - M|
        var bw = tone.D * dbl_f_into_div * Math.Abs(den_dbl - tone.Frac);

        opts.Logger?.GZ(
          "  {0}/{1}   bw_add_extra: {2}   bw_delta: {3}  IBW: {4}"
          , tone.N
          , tone.D
          , Units.CZ(bw_extra, 0, 5)
          , Units.CZ(bw, 0, 5)
          , Units.CZ(ibw, 0, 5)
          );

        // Only tones whose offset lies inside the widened bandwidth add to the score, so with no
        // such tone the result stays 0.0.
        if (bw <= ibw) {
          double score;
          // Nx tones keep their Score_N unchanged, while other sources start from Score_MXAXB and
          // are attenuated by distance.
          if (opts.Source == ToneSource.Nx) {
            score = tone.Score_N;
            opts.Logger?.GZ("    HAS    Multiple_tone_score: {0}", score);
          }
          else {
            score = tone.Score_MXAXB;

            // The part of the offset covered by the extra bandwidth is not counted, and the value
            // is clamped so it never goes below zero.
            var final_bw = (bw <= bw_extra) ? 0.0 : (bw - bw_extra);
            // Rolls off like a first-order filter. If final_bw equals opts.IBW, the score is
            // multiplied by 1/√2 ≈ 0.707.
            score *= Math.Sqrt(1.0 / (1.0 + Math.Pow(final_bw / opts.IBW, 2)));
            opts.Logger?.GZ("    HAS    final_bw: {0}   new score: {1}", Units.CZ(final_bw, 0, 5), score);
          }

          if (opts.Multiple_Tone_Scheme == MultipleToneScoringScheme.UseBiggestTone) {
            if (score > max_score) {
              max_score = score;
            }
          }
          else {
            sum_square += Math.Pow(score, 2);
          }
        }
      }

      // The two schemes combine scores differently. For in-band scores 3 and 4, UseBiggestTone
      // gives 4 and RSS gives √(9+16) = 5.
      result = (opts.Multiple_Tone_Scheme == MultipleToneScoringScheme.UseBiggestTone)
        ? max_score : Math.Sqrt(sum_square);

      opts.Logger?.GZ("  => Final_Score{0}", result);
      return result;
    }


    #endregion



    #region >>>>> CHECK <<<<<

    /// <summary>
    /// The solver is built from Design before Do_Check runs, and Do_Check records its findings into
    /// the returned result.
    /// </summary>
    public override DesignCheckResult Check(bool ignore_incomplete_data_entry) {
      var result = new DesignCheckResult();
      var solver = Si538xFreqPlanSolver.Create_Solver(Design);

      Do_Check(result, solver, ignore_incomplete_data_entry);

      return result;
    }


    #endregion

  }
}
