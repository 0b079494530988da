/*
 * Reassigns the intermediate frequency (Fid) of N dividers in a multi-N frequency plan and keeps
 * the dependent divider values consistent. Try_Increase_FID first acts on N dividers whose value
 * tests between 1600M and 1600M when they use more than one distinct Fid: groups sharing outputs
 * get a common multiple from Find_Fid_Multiple_Groups. It then makes the N dividers feeding each
 * DCLK's related clocks share their largest Fid. Set_N_FID does every Fid change, and
 * Create_Solution wraps Do_Create_Plan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using static Com.ValmeRix.Timing.Device.Misc.FreqUtils;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.MultiNPlans.BaseLookup;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{
    // Do_Create_Plan and Solution are built from Si538xMultiNFreqPlanSolver.cs.
    public abstract partial class Si538xMultiNFreqPlanSolver : Si538xFreqPlanSolver
    {

        [Obsolete]
        private void Try_Increase_FID()
        {
            var n1600 = Solution.N.Where(_n => _n.Value.IsBet("1600M", "1600M"));
            if(n1600.Select(_n => _n.Fid).Distinct().Count() > 1)
            {
                foreach (var _1600Same in n1600.Group_When_Same().Where(_g => _g.Count > 1))
                {
                    Log.d("Try Increase FID for {0} with 1600 FIDs and same outputs {1}",
                        _1600Same.Select(_n => _n.ToString()).JoinToString(","),
                        _1600Same.SelectMany(_n => _n.Outputs).Select(_o => _o.ToString()).JoinToString(","));

                    // The first returned group's Multiple becomes the new Fid; an empty result
                    // leaves this group unchanged.
                    var mgs = Find_Fid_Multiple_Groups(FreqUtils.CommonMode.HalfPlusDecimal, _1600Same.SelectMany(_n => _n.Outputs), 100, JESD204MODE.JESD_16800M);
                    if(mgs.Count == 0)
                    {
                        continue;
                    }

                    var fid = mgs.First().Multiple;
                    Set_N_FID(fid, _1600Same);
                    // If no divider's Fid still tests at 1600M the search ends; otherwise the Fid
                    // is halved once and kept only if it does not exceed Fid_Max.
                    if(_1600Same.All(_n => !_n.Fid.IsBet("1600M", "1600M")))
                    {
                        break;
                    }

                    fid = fid.Divide(new RationalFraction(2));
                    if(fid.LE(Fid_Max))
                    {
                        Set_N_FID(fid, _1600Same);
                        break;
                    }
                }
            }

            foreach (var dclk in Design.DCLKs())
            {
                var c = dclk;
                var related = Design.Related_Clocks(c.JESD204, true);
                var r = Solution.N.Where(_n => _n.Outputs.Any(_ => related.Contains(_)));
                // When related clocks span several N dividers, all of them take the largest Fid.
                if(r.Count() != 1)
                {
                    var max = r.Max(_ => _.Fid);
                    Set_N_FID(max, r);
                }
            }
        }

        /// <summary>
        /// N value is Fvco divided by the new Fid and each output's R is Fid divided by its
        /// frequency; for example Fvco 14000M and Fid 1400M give N 10, and a 100M output gets R 14.
        /// </summary>
        private void Set_N_FID(RationalFraction fid, IEnumerable<NDivider> nDividers)
        {
            foreach (var nDivider in nDividers)
            {
                nDivider.Fid = fid;
                nDivider.Value = RationalFraction.Divide(Solution.Fvco, nDivider.Fid);

                foreach (var dclk in nDivider.Outputs)
                {
                    Solution.R[dclk.Index] = RationalFraction.Divide(nDivider.Fid, dclk.Frequency);
                }
            }
        }

        private Si538xMultiNFreqPlan Create_Solution()
        {
            var rt = Do_Create_Plan();
            // The plan carries the solver's tone score version.
            rt.Tone_Score_Version = this.Tone_Score_Version;
            return rt;
        }
    }
}
