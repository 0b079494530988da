/*
 * Carries four status flags decoded from the byte passed as reg218, each stored as 0 or 1, and
 * ToString appends them after the message; the other constructors leave all four at 0.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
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

        public FreqCalException(string message) : base(message)
        {
        }

        public FreqCalException(string message, byte reg218)
            : base(message)
        {
            // Bits 0, 2, 3 and 4 are used and bit 1 is ignored; for example 0x19 (binary 11001)
            // gives sys_cal 1, los_clkin 0, los_fdbk 1, pll_lol 1.
            sys_cal = (byte)(reg218 & 0x01);
            los_clkin = (byte)((reg218 >> 2)&0x01);
            los_fdbk = (byte)((reg218 >> 3)&0x01);
            pll_lol = (byte)((reg218 >> 4)&0x01);
        }

        public override string ToString()
        {
            return this.Message + ". SYS_CAL " + sys_cal.ToString() + " LOS_CLKIN " + los_clkin.ToString() + " LOS_FDBK " + los_fdbk.ToString() + " PLL_LOL " + pll_lol.ToString();
        }
    }
}
