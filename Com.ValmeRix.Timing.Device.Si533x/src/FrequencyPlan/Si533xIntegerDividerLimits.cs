/*
 * Adds to the base integer R divider check a rule that the value must equal one of 1, 2, 4, 8, 16
 * or 32.
 */
using System;
using System.Linq;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;
using A;
namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan
{
  public class Si533xIntegerDividerLimits : IntegerRDividerLimits
  {
    private readonly RationalFraction[] allowed_values = new RationalFraction[6]{ RationalFraction.OA(1.0), RationalFraction.OA(2.0), RationalFraction.OA(4.0), RationalFraction.OA(8.0), RationalFraction.OA(16.0), RationalFraction.OA(32.0) };

    public Si533xIntegerDividerLimits(ulong min, ulong max, ulong modulo)
      : base(min, max, modulo)
    {
    }

    public Si533xIntegerDividerLimits(int num_bits, ulong modulo)
      : base(num_bits, modulo)
    {
    }

    public override string Error(RationalFraction frac, DividerLimitCheckMode mode = DividerLimitCheckMode.OR)
    {
      string str = base.Error(frac, mode);
      // The set is consulted only when the base returns null or empty, so a base error is reported
      // first, and a value the base accepts outside the six gets this fixed message.
      if (string.IsNullOrEmpty(str) && !this.allowed_values.Contains<RationalFraction>(frac))
        return KSA.ZZ(22502);
      return str;
    }
  }
}
