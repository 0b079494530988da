/*
 * Integer divider limits that also require the value to be a multiple of Modulo. The modulo test
 * runs only after the base integer and range tests pass, so when both would fail, the base message
 * is the one returned.
 */
using A;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
    public class IntegerRDividerLimits : IntegerDividerLimits, IRDividerLimits
    {
        public IntegerRDividerLimits(ulong min, ulong max, ulong modulo)
            : base(min, max)
        {
            this.Modulo = modulo;
        }

        public IntegerRDividerLimits(int num_bits, ulong modulo) : base(num_bits)
        {
            this.Modulo = modulo;
        }

        private ulong _Modulo;

        /// <summary>
        /// Modulo has a public setter, so it can change after construction and affect later Error
        /// calls.
        /// </summary>
        public ulong Modulo { get { return _Modulo; } set { _Modulo = value; } }

        public override string Error(RationalFraction frac, DividerLimitCheckMode mode = DividerLimitCheckMode.RangeAndBitDepth)
        {
            string msg = base.Error(frac, mode);

            if (string.IsNullOrEmpty(msg))
            {
                // For example, with Modulo 4 a value of 8 passes and 10 fails.
                if ((frac % Modulo) != 0)
                {
                    return "Divider" + frac.N + "is not an even multiple of modulus";
                }
            }

            return msg;
        }
    }
}
