using System;
using Com.ValmeRix.Timing.Device.Si538x.PTP;

namespace A
{
    internal class ClockTypeLabels
    {
        /// <summary>
        /// Maps a clock type to a short label; for example, Grandmaster gives "GM", or "TGM" with
        /// the prefix. Any other value throws ArgumentOutOfRangeException.
        /// </summary>
        public static string Format(PTPClockType clockType, bool includeTPrefix = true)
        {
            string label;
            switch (clockType)
            {
                case PTPClockType.Grandmaster:
                    label = "GM";
                    break;
                case PTPClockType.Boundary:
                    label = "BC";
                    break;
                case PTPClockType.Slave:
                    label = "SC";
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(clockType));
            }
            if (includeTPrefix)
            {
                label = "T" + label;
            }
            return label;
        }
    }
}
