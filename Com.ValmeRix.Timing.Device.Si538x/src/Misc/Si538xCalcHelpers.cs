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
            return Units.GetUnitValue(value, Units.UnitID.Hertz);
        }

        public static string Hz(double value, int precision)
        {
            return Units.GetUnitValue(value, precision, Units.UnitID.Hertz);
        }
    }

    /// <summary>Numbers in the loop-bandwidth table exports, culture-independent.</summary>
    internal static class Number_Format
    {
        public static string To_String(double value)
        {
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The PTE NVM file header's timestamp.</summary>
    internal static class DateUtils
    {
        public static DateTime Parse_Timestamp(string text)
        {
            return DateTime.Parse(text.Trim(), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
