using System;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>The MCU settings' rounding (Si5388MCUConfig): halves round up.</summary>
    internal static class Calc
    {
        public static double Round_Half_Up(double value)
        {
            return Math.Floor(value + 0.5);
        }
    }

    /// <summary>Frequencies in the plan checks' messages (Si538xFreqPlan.DRC), with a metric prefix.</summary>
    internal static class UIIMisc
    {
        public static string Hz(double value)
        {
            return HKL.GetUnitValue(value, HKL.UnitID.Hertz);
        }

        public static string Hz(double value, int precision)
        {
            return HKL.GetUnitValue(value, precision, HKL.UnitID.Hertz);
        }
    }
}
