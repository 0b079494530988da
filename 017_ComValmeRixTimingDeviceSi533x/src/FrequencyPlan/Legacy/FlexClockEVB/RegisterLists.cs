using System;
using System.Collections;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    /// <summary>
    /// Per-chip register lists for customer register images: the addresses written whole, and the
    /// addresses written through a bit mask (address to byte mask). The chips' mask tables are data
    /// that the code does not state; until they are supplied every chip has empty lists, so an image
    /// holds only the registers a caller writes without a mask.
    /// </summary>
    public static class RegisterLists
    {
        public static int[] GetWriteAllMasks(ChipTypeOption chipType)
        {
            return new int[0];
        }

        public static Hashtable GetModifyMasks(ChipTypeOption chipType)
        {
            return new Hashtable();
        }
    }
}
