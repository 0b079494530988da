using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using NativeInterop;

namespace Com.ValmeRix.Timing.Device.Si535x.FrequencyPlan
{
    public partial class Si535xFreqPlanPLL
    {
        /// <summary>
        /// The most candidates taken from the common multiples.
        /// </summary>
        const int Max_Common_Candidates = 1000;

        /// <summary>
        /// The VCO frequencies worth trying for these outputs, best first, all within the most
        /// restrictive range the outputs allow. For a common solve these are the multiples of the
        /// least common multiple of the outputs' planning frequencies (each output then divides the
        /// VCO by a multiple of its smallest N divider), from the top of the range down; then the
        /// range's ends, which fractional dividers may reach.
        /// </summary>
        IEnumerable<RationalFraction> Solutions(IEnumerable<Si535xFreqPlanOutput> plOutputs, bool plCommonSolve)
        {
            List<Si535xFreqPlanOutput> outputs = plOutputs.ToList();
            RationalFraction low = Most_Restrictive_Minimum_Fvco(outputs);
            RationalFraction high = Most_Restrictive_Maximum_Fvco(outputs);
            if (low > high)
                yield break;

            if (plCommonSolve && outputs.Any())
            {
                RationalFraction lcm = 1;
                foreach (Si535xFreqPlanOutput output in outputs)
                    lcm = FractionHelper.LCM(lcm, output.Planning_Frequency);

                int count = 0;
                for (RationalFraction k = (high / lcm).Floor(); k >= 1 && k * lcm >= low && count < Max_Common_Candidates; k--, count++)
                    yield return k * lcm;
            }

            yield return high;
            yield return low;
        }
    }
}
