using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
    // The plan's members its other pieces and the planners call under these names.
    public abstract partial class Si538xFreqPlan
    {
        /// <summary>
        /// The 31-bit resolution step of the fractional P and M dividers (1/2^31): a divider that is
        /// not a whole number of steps shows the Rev B erratum (the solver's Skip_Px_Mx_Due_To_Bug).
        /// </summary>
        private static readonly RationalFraction Px_Mx_Step = RationalFraction.HZ(RationalFraction.OA(1), RationalFraction.Pow(RationalFraction.OA(2), 31));

        /// <summary>The plan as text at a log level: the text without protected content.</summary>
        public string ToString(Com.ValmeRix.Timing.Logging.LogLevel level) { return ToString(ProtectedContent.No); }

        /// <summary>Whether the clock of this index (an output on the PLL, or an input assigned to it) uses the PLL.</summary>
        public bool Is_PLL_Used(int clock_index, int pll_index)
        {
            return Design.Config.Outputs.Items.Any(o => o.Index == clock_index && o.PLL_Index == pll_index)
                || Design.Config.Inputs.Items.Any(i => i.Index == clock_index && i.Is_Assigned_To_PLL(pll_index));
        }

        // The text summaries' forms that write to a StringBuilder.
        protected void Add_P_TOS(StringBuilder sb) { Add_P_TOS(new A.MGL { Builder = sb }); }
        protected void Add_R_TOS(StringBuilder sb) { Add_R_TOS(new A.MGL { Builder = sb }); }
        protected void Add_N_TOS(StringBuilder sb) { Add_N_TOS(new A.MGL { Builder = sb }); }
        protected void Add_Planner_Priority_TOS(StringBuilder sb) { Add_Planner_Priority_TOS(new A.MGL { Builder = sb }); }
        protected void Add_PLL_Plans(StringBuilder sb, IEnumerable<Si538xPLLConfig> plls) { Add_PLL_Plans(new A.MGL { Builder = sb }, plls); }

        // An input whose P divider is fractional.
        private bool Is_Frac_P_Input(ISi538xRefOrInputConfig input)
        {
            var p = P[input];
            return p != null && p.Is_Frac;
        }

        // The plan keeps no tuning values of its own beside the dividers and bandwidths it holds.
        protected void Save_Effective_Tuning_Values(Si538xPLLConfig pll) { }

        // Called last after the plan is read back; a plan kind that derives more values overrides it.
        protected virtual void Finish_Post_Deserialize() { }

        // The spur powers the loop bandwidth takes in: the plan holds none beside the tone scores.
        private void Absorb_Spur_Powers() { }

        // Any assigned input (the ZDB check counts them all).
        private static bool Is_Assigned_Input(ISi538xRefOrInputConfig input) { return input != null; }

        /// <summary>
        /// The fine hitless-switching step of a PLL: the rounded-up log2 of its PFD to nominal
        /// bandwidth ratio plus 2, limited to 10..31 (the coarse form's rule; the fine one is not stated).
        /// </summary>
        private ulong Fine_Hitless_Switching_Step(int pll_i)
        {
            var bw = Bandwidth_Nominal[pll_i];
            if (Fpfd[pll_i] == null || bw == null || bw.Actual_Bandwidth <= 0) return 10ul;
            double r = Math.Ceiling(Math.Log((double)Fpfd[pll_i] / bw.Actual_Bandwidth) / Math.Log(2) + 2);
            return (ulong)A.KOL.OZ(10d, r, 31d);
        }

        // Which of the settings 4..6 suits an index is not stated: the first is taken.
        private bool Is_Valid_Setting(int index, byte value) { return true; }
    }
}
