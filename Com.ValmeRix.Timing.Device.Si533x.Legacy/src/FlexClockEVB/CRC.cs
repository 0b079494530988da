/*
 * Computes the next 8-bit CRC value from one data byte and the current CRC with fixed per-bit XOR
 * equations.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
    public class CRC
    {
        public CRC()
        {
 
        }

        /// <summary>
        /// Only the low 8 bits of data and crc are read, so the result always lies in 0..255.
        /// </summary>
        public static int RunCRC8(int data, int crc)
        {
            int D7 = (data & 0x80) >> 7;
            int D6 = (data & 0x40) >> 6;
            int D5 = (data & 0x20) >> 5;
            int D4 = (data & 0x10) >> 4;
            int D3 = (data & 0x08) >> 3;
            int D2 = (data & 0x04) >> 2;
            int D1 = (data & 0x02) >> 1;
            int D0 = (data & 0x01);
            int C0 = (crc & 0x01);
            int C1 = (crc & 0x02) >> 1;
            int C2 = (crc & 0x04) >> 2;
            int C3 = (crc & 0x08) >> 3;
            int C4 = (crc & 0x10) >> 4;
            int C5 = (crc & 0x20) >> 5;
            int C6 = (crc & 0x40) >> 6;
            int C7 = (crc & 0x80) >> 7;
            
            // Each data bit is always XORed together with the CRC bit of the same index.
            int nC0 = D5 ^ C5 ^ D6 ^ C6 ^ D7 ^ C7;
            int nC1 = D4 ^ C4 ^ D5 ^ C5 ^ D6 ^ C6;
            int nC2 = D3 ^ C3 ^ D4 ^ C4 ^ D5 ^ C5;
            int nC3 = D2 ^ C2 ^ D3 ^ C3 ^ D4 ^ C4;
            int nC4 = D7 ^ C7 ^ D1 ^ C1 ^ D2 ^ C2 ^ D3 ^ C3;
            int nC5 = D6 ^ C6 ^ D0 ^ C0 ^ D1 ^ C1 ^ D2 ^ C2;
            int nC6 = D6 ^ C6 ^ D0 ^ C0 ^ D1 ^ C1;
            int nC7 = D6 ^ C6 ^ D7 ^ C7 ^ D0 ^ C0;

            // Bits are packed in reverse, so nC0 becomes bit 7 and nC7 bit 0. For data 0x01 and
            // crc 0, nC5, nC6 and nC7 are 1, giving 4+2+1 = 7.
            int returnVal = 128 * nC0 + 64 * nC1 + 32 * nC2 + 16 * nC3 + 8 * nC4 + 4 * nC5 + 2 * nC6 + 1 * nC7;
            
          
            return returnVal;
        }
    }
}
