using System;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Core.Utils
{
    /// <summary>
    /// Conversion of a firmware hex file into the boot file the part's bootloader takes (blocks of
    /// 0x24, a length n and n bytes, as the Si538x firmware downloader reads them). What the
    /// blocks hold for each processor is the bootloader's own format, which the code does not
    /// state: the conversion refuses, and a download from a hex file stops with its message.
    /// </summary>
    public static class HexUtils
    {
        public static void Convert_Hex_To_Boot(ProcessorID processor, string hex_pathname, string boot_pathname)
        {
            throw new NotSupportedException(string.Format("Converting '{0}' to a boot file for the {1} processor is not supported here; use a .boot file.", hex_pathname, processor));
        }
    }
}
