using System;
using System.Collections;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    /// <summary>
    /// Per-chip register lists for customer register images: the addresses written whole, and the
    /// addresses written through a bit mask (address to byte mask). The chips' mask tables are data
    /// that the code does not state; until they are supplied every chip has empty lists, so an image
    /// holds only the registers a caller writes without a mask. The
    /// NVM lists of an instance are empty for the same reason.
    /// </summary>
    public class RegisterLists
    {
        // The NVM profile registers (written whole or through the mask of NVM_MASKS, address to byte
        // mask) and the general-purpose NVM registers: data not stated, empty like the lists above.
        public int[] NVM_REGS = new int[0];
        public Hashtable NVM_MASKS = new Hashtable();
        public int[] NVM_GP_REGS = new int[0];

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
