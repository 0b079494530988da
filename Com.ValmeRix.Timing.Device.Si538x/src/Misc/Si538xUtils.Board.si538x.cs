using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public static partial class Si538xUtils
    {
        /// <summary>
        /// Reads the part number and grade of the DUT behind a board or register programmer (the
        /// boards call it once their bus is configured, the firmware downloader after booting the
        /// part).
        /// </summary>
        public static PartAndGradeInfo Read_Part_And_Grade(IRegisterProgrammer programmer)
        {
            return new Si538xDUT(programmer).Read_Part_And_Grade();
        }

        // The EEVB's name for it.
        public static PartAndGradeInfo Detect_Board(IRegisterProgrammer board) { return Read_Part_And_Grade(board); }

        /// <summary>Two bytes as a number, the first the high byte.</summary>
        internal static uint BYTES_2BE_TO_UINT(byte hi, byte lo) { return (uint)((hi << 8) | lo); }
    }
}
