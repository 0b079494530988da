using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core {
    // Inside the namespace, so that this alias doesn't clash with the global namespace A.
    using A = Com.ValmeRix.Timing.Core;

  public abstract partial class Si538xFreqPlan :
    FreqPlan<Si538xDesign, Si538xEstimatedPowerSet, Si538xEasyDUT> {
    #region Tweaks & Fixes to get Bandwidth Computed -----------

    /// <summary>
    /// Quick feasibility test for a bandwidth step of 2^step_pow on one PLL; true means the step is
    /// allowed. It is an estimate, not the full bandwidth calculation.
    /// </summary>
    private bool Bandwidth_QuickOK (int pll_index, byte step_pow) {
      var assigned_inputs = Design.Meta.Assigned_Inputs(pll_index);
      // A PLL with a single assigned input is always reported feasible.
      if (assigned_inputs.Count() == 1) return true;

      // If none of the non-hardware-P assigned inputs are using hardware P dividers, we have an IBW calculation error, so tell the
      // caller we're fine anyway. The error is that forcing P=1 for hardware-setting non-hardware P dividers makes
      // IBW way too high at high step pows & makes OK configurations be not OK, so we can to avoid returning bad Max
      // Step_Pow available values for particular PLLs
      var no_pdivs_assigned_inputs = Design.Meta.Gapped_Or_Frac_P_Clocks(pll_index);
      // With no gapped or fractional-P inputs on this PLL there is nothing to check, so the step
      // is accepted.
      if (!no_pdivs_assigned_inputs.Any())
        return true;
      var coeff = Bandwidth_Nominal [pll_index].Coeff;
      double NICP0 = coeff.NICP;
      double NIFB0 = coeff.NIFB;
      var f_pfd = (double)Fpfd [pll_index].Freq ();
      // The lowest input frequency among those inputs is used, so the check is made against the
      // worst case.
      var f_in = (double)no_pdivs_assigned_inputs.Min(Core.PLLEngine.PLLWFreqListFn).Freq ();
      // Coefficients are mapped as (x + 1) / 2 before use, e.g. NICP 3 becomes 2.
      NICP0 = 0.5 * (NICP0 + 1d);
      NIFB0 = 0.5 * (NIFB0 + 1d);

      var CP3 = 16.670d;
      var Icp = 0.54d;
      // The result falls as f_pfd rises; a zero f_pfd gives infinity here rather than an
      // exception.
      var bw = 1e9 * (NIFB0 / NICP0) * (Icp / CP3) / f_pfd;
      // Feasible when 10 * (1000 / f_in in MHz) / (2^step_pow * bw) <= 1. For example, f_in = 10
      // MHz gives 1000, so 2^step_pow * bw must be at least 1000.
      return 10d * (1000d / (f_in / 1e6d)) / ((Math.Pow(2,step_pow) * bw)) <= 1;
    }  // Bandwidth_QuickOK

    /// <summary>
    /// Output-to-divider assignments are written first, then the N divider settings in index order.
    /// </summary>
    protected void Write_N_Dividers_When_Outside_PLL (Si538xEasyDUT edut) {
      edut.Debug("Write N Dividers When Outside PLL");
      foreach (var some_clock in Design.Config.Outputs) {
        // Outputs left out of the frequency plan, or with no N divider, get no assignment written.
        if (!some_clock.Include_In_Freq_Plan) continue;
        var some_n_div = N.Find(some_clock);
        if (some_n_div == null) continue;
        // The PLL argument is 1 for every variant except Si5341, which gets null.
        edut.Set_Output_PLL_And_N_Divider_Assignment(some_clock.Index,
          Design.Variant_ID != Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xVariantID.Si5341 ? new int? (1) : null, some_n_div.Index);
      }
      edut.Debug("Write N Dividers -> Hardware");
      for (var n_index = 0; n_index < N.Count; n_index++) {
        var nd = N [n_index];
        // Null entries in N are unused dividers and are marked as not used instead of being
        // written.
        if (nd == null) {  // For the Si535x, we must halt unused N dividers
          edut.Set_N_Divider_Is_Used(n_index, false);
          continue;
        }
        Write_N_Divider (edut, nd);
      }     
    }  // Write_N_Dividers_When_Outside_PLL

    private bool Uses_Hardware_P_Divider (ISi538xRefOrInputConfig clock) {
      // A clock with no P divider counts as not using hardware P.
      if (P [clock] != null) return P [clock].Uses_Hardware ();
      return false;
    }

    private bool Can_Set_P_Divider_In_Hardware (ISi538xRefOrInputConfig clock) {
      // Both conditions are needed: the clock must have the hardware and its P divider must select
      // it. A null P entry gives false.
      return clock.Has_Hardware_P_Divider && P [clock.Index]?.Uses_Hardware () == true;
    }

    public class EstimateToneOpts {
      public RationalFraction Divider, Freq_Into_Divider;
      /// <summary>
      /// IBW starts as NaN, which means not set. The multiplier starts at 1 so it has no effect
      /// until changed.
      /// </summary>
      public double IBW_Extra_Base, IBW = double.NaN, IBW_Multiplier = 1;
      public bool Frac_Exact_Is_Tone;
      public MultipleToneScoringScheme Multiple_Tone_Scheme;
      public ToneSource Source;
      public ToneScoreVersion Version;
      public global::A.MGL Logger;
    }  // EstimateToneOpts

    public class ToneResultForOutput {
      public Si538xClockOutputConfig Clock {
        get;
        internal set;
      }
      public double Tone_Score {
        get;
        internal set;
      }
      public double Tone_Score_N_Only {
        get;
        internal set;
      }
      /// <summary>
      /// The threshold is strict, so a score of exactly 1.5 is not reportable.
      /// </summary>
      public bool Has_Reportable_Tone { get {return Tone_Score > 1.5;}}
      // The plan check's name (Si538xFreqPlan.DRC).
      public bool Has_Tones { get {return Has_Reportable_Tone;}}
      // The output's score as the solver's trace reads it (OS: the output's own tone score).
      public ToneResultForOutput Output_Tone_Score => this;
      public double OS_Tone_Score => Tone_Score;
      // The reportable tones: the output's whole score and its N divider's own one, each when above 1.5.
      public List<string> TONES {
        get {
          var tones = new List<string> ();
          if (Tone_Score > 1.5) tones.Add ("MXAXB+N");
          if (Tone_Score_N_Only > 1.5) tones.Add ("N");
          return tones;
        }
      }
      public string ToneString () { return string.Join ("/", TONES); }
    }  // ToneResultForOutput

    public class ToneResultForNDivider  {
      public readonly int N_Index;
      public readonly List<ToneResultForOutput> Outputs;
      public ToneResultForNDivider (int n_index) {
        N_Index = n_index;
        Outputs = new List<ToneResultForOutput> ();
      }      
      public int Num_Outputs_With_Reportable_Tone {get {return Outputs.Count (pc => pc.Has_Reportable_Tone);}}
      internal void Add_Result (Si538xClockOutputConfig clock, double tone_score_n_only) {
        Outputs.Add (new ToneResultForOutput () {Clock = clock, Tone_Score_N_Only = tone_score_n_only});
      }
      // An output's tone score inside its PLL (Si538xFreqPlan's Nx estimate).
      internal void Set (Si538xClockOutputConfig clock, double tone_score) {
        Outputs.Add (new ToneResultForOutput () {Clock = clock, Tone_Score = tone_score});
      }
    }  // ToneResultForNDivider

    public partial class OutputToneResults {
      public readonly Si538xFreqPlan Plan;
      /// <summary>Score measuring proximity to a Fpfd-step boundary from the HQM constraint</summary>
      public double M_Inner_Score;
      public readonly List<ToneResultForNDivider> N_Dividers = new List<ToneResultForNDivider> ();
      public string Calc_Log;
      public OutputToneResults (Si538xFreqPlan plan) {
        Plan = plan;
      }
      /// <summary>
      /// Counts N dividers that have at least one reportable output, not the outputs themselves.
      /// </summary>
      public int Num_OIDs_With_Reportable_Tone { get {return N_Dividers.Count (dt => dt.Num_Outputs_With_Reportable_Tone > 0);}}
      public int Num_Outputs_With_Reportable_Tone { get {return N_Dividers.Sum (n => n.Num_Outputs_With_Reportable_Tone);}}
      public ToneResultForNDivider N_Divider (int n_index) { return N_Dividers.FirstOrDefault (nod => nod.N_Index == n_index);}
      /// <summary>Yields (OID N ordered) all clocks with reportable tone scores</summary>
      public IEnumerable<ToneResultForOutput> Outputs => N_Dividers.SelectMany (n => n.Outputs).OrderBy (pc => pc.Clock.Index);
      /// <summary>
      /// An empty set of outputs gives 0 for the max, min and average, not an exception.
      /// </summary>
      public double Max_Output_Tone_Score {get {return Outputs.Any () ? Outputs.Max (pc => pc.Tone_Score) : 0d;}}
      public double Avg_Output_Tone_Score { get {return Outputs.Any () ? Outputs.Average (pc => pc.Tone_Score) : 0d;}}
      /// <summary>For two PLLs: outputs directly being supplied by PLLB (not AC+D)</summary>
      public double Max_Output_Tone_Score_PLLB {
        get {
          // These PLL splits only mean something with two PLLs; a single-PLL design throws.
          if (Plan.Design.Meta.Num_PLLs_Avail == 1) throw new NotSupportedException ();
          var n0_outs = Outputs.Where (pc => pc.Clock.PLL_Index == 1);
          return n0_outs.Any () ? n0_outs.Max (pc => pc.Tone_Score) : 0d;
        }
      }
      public double Max_Output_Tone_Score_PLLACD {
        get {
          if (Plan.Design.Meta.Num_PLLs_Avail == 1) throw new NotSupportedException ();
          // Every output not on PLL index 1 is counted here.
          var n0_outs = Outputs.Where (pc => pc.Clock.PLL_Index != 1);
          return n0_outs.Any () ? n0_outs.Max (pc => pc.Tone_Score) : 0d;
        }
      }
      public double Min_Output_Tone_Score {get {return Outputs.Any () ? Outputs.Min (pc => pc.Tone_Score) : 0d;}}
      public override string ToString () {
        // Failures while formatting are shown and replaced by a fixed string, so ToString never
        // throws.
        try {
          var ret = new global::A.MGL ();
          ret.Log ("Max. Output Score = {0}", Max_Output_Tone_Score);
          ret.Log ("Min. Output Score = {0}", Min_Output_Tone_Score);
          ret.Log ("M Overall = {0}", Plan.M_Inner.ToDividerString ());
          ret.Log ("M Score = {0}", M_Inner_Score);            
          foreach (var tr in N_Dividers) {
            if (tr.Outputs.Count <= 0) continue;
            // Assumes the N divider with this index is present in Plan.N.
            ret.Log ("N[{0}] = {1} supplies:", tr.N_Index, Plan.N.Find (n => n.Index == tr.N_Index).Value.ToDividerString ());
            foreach (var po in tr.Outputs) {
              ret.Log ("\t{0}\tN-Score: {1}|{2}\t{3}", po.Clock.Name, po.Tone_Score_N_Only, po.Tone_Score, po.Clock.Frequency.ToFreqString ());
            }
          }
          return ret.ToString ();
        } catch (Exception xc) {
          A.ExceptionHelper.Show (xc, "Failed while trying to print output tone results");
          return "Couldn't Print OTR";
        }
      }
      /// <returns>Yields the tone score for a given output</returns>
      public double Tone_Score (string output_name) {
        foreach (var nd in N_Dividers) {
          var oid = nd.Outputs.FirstOrDefault (pc => pc.Clock.Name == output_name);
          if (oid != null) return oid.Tone_Score;
        }
        // Output names are compared exactly; if a name appears twice, the first N divider in list
        // order wins.
        throw new A.AnomalousMishap ("Could not locate Tone Score for Output Named '{0}'", output_name);
      }  // Tone_Score

      /// <summary>Yields 0 if the N divider supplying the output is a whole number, 1 otherwise</summary>
      public double Prefer_Integer_N (string output_name) {
        foreach (var nd in this.N_Dividers) {
          if (nd.Outputs.FirstOrDefault (pc => pc.Clock.Name == output_name) != null)
            return Plan.N [nd.N_Index].Value.Is_Whole_Number () ? 0.0 : 1.0;
        }
        throw new A.AnomalousMishap ("Could not locate Tone Score for Output Named '{0}'", output_name);
      }  // Prefer_Integer_N
    }  // OutputToneResults
    #endregion
  }  // Si538xFreqPlan
}
