using System;
using System.Collections.Generic;
using System.Linq;

using Com.ValmeRix.Timing.Misc;
using NativeInterop;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
    /// <summary>
    /// Extension methods for converting a Scale value to its numeric multiplier.
    /// </summary>
    [Serializable]
    public static class ExtensionMethods
    {
        private static readonly Dictionary<Scale, double> scale_factors;

        static ExtensionMethods()
        {
            scale_factors = new Dictionary<Scale, double>();
            HashSet<Scale> remaining = new HashSet<Scale>(AppHelpers.GetEnumValues<Scale>());
            double factor = 1d;
            int exponent = 0;
            while (remaining.Any())
            {
                Scale positive = (Scale)exponent;
                // At exponent 0 the positive and negative casts are the same value, so only this
                // branch stores it, with factor 1.
                if (remaining.Remove(positive))
                {
                    scale_factors[positive] = factor;
                }
                Scale negative = (Scale)(-exponent);
                if (remaining.Remove(negative))
                {
                    scale_factors[negative] = 1d / factor;
                }
                // For example, on pass 3 factor is 1000, so (Scale)3 maps to 1000 and (Scale)-3
                // maps to 0.001.
                factor *= 10d;
                exponent++;
            }
        }

        public static double ToDouble(this Scale scale)
        {
            // An undefined cast Scale value has no entry, so the dictionary indexer throws
            // KeyNotFoundException.
            return scale_factors[scale];
        }
    }
}
