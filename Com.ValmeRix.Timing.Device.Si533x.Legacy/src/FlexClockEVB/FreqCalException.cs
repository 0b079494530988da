using System;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
    public class FreqCalException : Exception
    {
        public byte sys_cal;
        public byte los_clkin;
        public byte los_fdbk;
        public byte pll_lol;

        public FreqCalException()
        {

        }

        public FreqCalException(string message)
            : base(message)
        {

        }

        /// <summary>
        /// Bit 1 of reg218 is not decoded. The other constructors leave all four fields 0. For
        /// example, 0x15 gives sys_cal 1, los_clkin 1, los_fdbk 0 and pll_lol 1.
        /// </summary>
        public FreqCalException(string message, byte reg218)
            : base(message)
        {
            //System calibration has finieshed if bit is 1
            //use 0xfe if you want to filter out this bit
            sys_cal = (byte)(reg218 & 0x01);
            //loss of clkin if bit is 1
            //use 0xfb if you want to filter out this bit
            los_clkin = (byte)((reg218 >> 2) & 0x01); 
            //loss of fdbk if bit is 1
            //use 0xf7 if you want to filter out this bit
            los_fdbk = (byte)((reg218 >> 3) & 0x01);
            //PLL loss of lock
            //use 0xef if you want to filter out this bit
            pll_lol = (byte)((reg218 >> 4) & 0x01);
        }

        public override string ToString()
        {
            // Each flag is printed as 0 or 1.
            return (Message + " , sys_cal: " + sys_cal.ToString() + " , los_clkin: " + los_clkin.ToString() + " , los_fdbk: " + los_fdbk.ToString() + " , pll_lol: " + pll_lol.ToString());
        }
    }
}
