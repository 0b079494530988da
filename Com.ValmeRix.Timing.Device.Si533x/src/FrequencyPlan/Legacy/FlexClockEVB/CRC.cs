/*
 * Computes one step of an 8-bit CRC. It combines an 8-bit data byte with the running CRC byte
 * through a fixed XOR network for all eight bits at once, instead of a bit-by-bit shift loop. Only
 * the low 8 bits of each argument are read. To run a CRC over several bytes, feed each result back
 * in as crc for the next byte.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class CRC
    {
        public CRC()
        {
        }

        /// <summary>
        /// This method calculates the CRC 8 bit
        /// Data is 8 bit command
        /// crc is 8 bit calculated from DATA
        /// </summary>
        /// <param name="data"></param>
        /// <param name="crc"></param>
        /// <returns>Integer  
        ///       crc8nb = D5^C5^D6^C6^D7^C7,
        ///                 D4^C4^D5^C5^D6^C6,
        ///                 D3^C3^D4^C4^D5^C5,    
        ///                 D2^C2^D3^C3^D4^C4,     
        ///                 D7^C7^D1^C1^D2^C2^D3^C3,     
        ///                 D6^C6^D0^C0^D1^C1^D2^C2,     
        ///                 D6^C6^D0^C0^D1^C1,    
        ///                 D6^C6^D7^C7^D0^C0 
        /// </returns>
        public static int RunCRC8(int data, int crc)
        {
            // Splits data into single bits, d7 the most significant down to d0; any bits above bit
            // 7 are masked away.
            int d7 = (data & 0x80) >> 7;
            int d6 = (data & 0x40) >> 6;
            int d5 = (data & 0x20) >> 5;
            int d4 = (data & 0x10) >> 4;
            int d3 = (data & 0x8) >> 3;
            int d2 = (data & 0x4) >> 2;
            int d1 = (data & 0x2) >> 1;
            int d0 = (data & 0x1);

            // Splits the running CRC into bits the same way, c7 down to c0.
            int c7 = (crc & 0x80) >> 7;
            int c6 = (crc & 0x40) >> 6;
            int c5 = (crc & 0x20) >> 5;
            int c4 = (crc & 0x10) >> 4;
            int c3 = (crc & 0x8) >> 3;
            int c2 = (crc & 0x4) >> 2;
            int c1 = (crc & 0x2) >> 1;
            int c0 = (crc & 0x1);

            // Every term pairs a data bit with the CRC bit of the same position, so the result
            // depends only on data XOR crc. For example, data 0x01 and crc 0x00 set only d0, which
            // feeds bits 2, 1 and 0, giving 0x07.
            int crc8nb7 = d5 ^ c5 ^ d6 ^ c6 ^ d7 ^ c7;
            int crc8nb6 = d4 ^ c4 ^ d5 ^ c5 ^ d6 ^ c6;
            int crc8nb5 = d3 ^ c3 ^ d4 ^ c4 ^ d5 ^ c5;
            int crc8nb4 = d2 ^ c2 ^ d3 ^ c3 ^ d4 ^ c4;
            int crc8nb3 = d7 ^ c7 ^ d1 ^ c1 ^ d2 ^ c2 ^ d3 ^ c3;
            int crc8nb2 = d6 ^ c6 ^ d0 ^ c0 ^ d1 ^ c1 ^ d2 ^ c2;
            int crc8nb1 = d6 ^ c6 ^ d0 ^ c0 ^ d1 ^ c1;
            int crc8nb0 = d6 ^ c6 ^ d7 ^ c7 ^ d0 ^ c0;

            // Reassembles the bits into a value from 0 to 255. When data equals crc, every pair
            // cancels and the result is 0.
            return crc8nb7 * 128 + crc8nb6 * 64 + crc8nb5 * 32 + crc8nb4 * 16 + crc8nb3 * 8 + crc8nb2 * 4 + crc8nb1 * 2 + crc8nb0;
        }

    }
}
