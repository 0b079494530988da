using Com.ValmeRix.Timing.Device.Si55xx.IO;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    /// <summary>
    /// A range of register addresses, both ends included, with its lock level and whether its
    /// registers are virtual (computed from the physical ones, not persisted).
    /// </summary>
    public class Si55xxAddressRange
    {
        public readonly uint First;
        public readonly uint Last;
        public readonly Si55xxRegisterLockLevel Lock_Level;
        public readonly bool Is_Virtual;

        public Si55xxAddressRange(uint first, uint last, Si55xxRegisterLockLevel lock_level, bool is_virtual)
        {
            First = first;
            Last = last;
            Lock_Level = lock_level;
            Is_Virtual = is_virtual;
        }

        public bool Contains(uint addr)
        {
            return addr >= First && addr <= Last;
        }
    }
}
