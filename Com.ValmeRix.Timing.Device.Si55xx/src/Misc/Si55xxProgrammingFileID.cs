/*
 * Combinable flags for programming files; All is 0x2F because no member uses bit 0x10, and None
 * (0) marks no file.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    [Flags]
    public enum Si55xxProgrammingFileID
    {
        None = 0,
        Application = 0x01,
        ZalvolixPlan = 0x02,
        UserPlan = 0x04,
        Bootloader001Patch = 0x08,
        Bootloader1588Patch = 0x20,

        All = Application | ZalvolixPlan | UserPlan | Bootloader001Patch | Bootloader1588Patch,
    }
}
