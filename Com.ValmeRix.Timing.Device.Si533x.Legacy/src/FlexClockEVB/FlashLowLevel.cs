/*
 * Sends register-configuration commands to a device over a legacy MCU connection. It handles the
 * entry count, single entries by index (address, mask, value and page bit) and a store flag. Each
 * request is a short byte array whose first byte is 0x10 and whose second byte differs per method.
 * The count cached in registerCount bounds every indexed read and write, so WriteRegConfigCount or
 * ReadRegConfigCount must run before SetRegConfig or ReadRegConfig; while the count is still 0,
 * every index is rejected. Replies are read from index 1 onward.
 */
using System;
using System.IO;
using Com.ValmeRix.Timing.Device.Common1.IO;
using MCU = Com.ValmeRix.Timing.Device.IO.MCU;
using CommonLegacyMCU = Com.ValmeRix.Timing.Device.Common1.IO.CommonLegacyMCU1;
using X = Com.ValmeRix.Timing.Device.Si533x.Legacy.MCUInterfaceExpanded;
using Globalization=System.Globalization;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
    /// <summary>
    /// Provides access to flash related functions.  Set MCU into Legacy mode before using this class.
    /// </summary>
    public class FlashLowLevel
    {

        public class RegisterConfiguration
        {
            public byte registerAddress;
            public byte registerMask;
            public byte registerValue;
            public byte pageBit;

            public RegisterConfiguration()
            {
                
            }
            /// <summary>
            /// Expects at least five comma-separated fields and ignores the first. Address and page
            /// bit are parsed as decimal; mask and value lose their first two characters (such as a
            /// 0x prefix) before hex parsing. For example "x,27,0xFF,0x1C,0" gives address 27, mask
            /// 0xFF, value 0x1C and page bit 0. Fewer fields throw IndexOutOfRangeException.
            /// </summary>
            public RegisterConfiguration(string line)
            {
                string[]sa = line.Split(new char[]{','});

                this.registerAddress = byte.Parse(sa[1]);
                this.registerMask = byte.Parse(sa[2].Substring(2),Globalization.NumberStyles.HexNumber);
                this.registerValue = byte.Parse(sa[3].Substring(2),Globalization.NumberStyles.HexNumber);
                this.pageBit = byte.Parse(sa[4]);
            }
            public override string ToString()
            {
                // Writes four fields with mask and value in hex and no prefix, e.g. 27,FF,1C,0;
                // there is no leading field, so this is not the layout the string constructor
                // reads.
                return this.registerAddress.ToString()+","+this.registerMask.ToString("X")+","+this.registerValue.ToString("X")+"," + this.pageBit.ToString();
            }
        }

        private CommonLegacyMCU mcu;
        /// <summary>
        /// Exclusive upper bound for entry indices, set only by WriteRegConfigCount and
        /// ReadRegConfigCount.
        /// </summary>
        int registerCount;

        public FlashLowLevel()
        {
            this.mcu = new CommonLegacyMCU(true);
            registerCount = 0;
        }

        public void Open(string serialNumber)
        {
            // Replaces the connection made in the constructor; the cast throws
            // InvalidCastException if Create returns a different MCU type.
            this.mcu = (CommonLegacyMCU)CommonLegacyMCU.Create(serialNumber);
        }

        public void WriteRegConfigCount(int count)
        {
            // The cached count is set here, before the device is contacted, so it keeps the new
            // value even if the transaction then throws.
            if (count < 0 || count > 512)
                throw new ArgumentOutOfRangeException("count", "0 <= register count <= 512");
            else
                this.registerCount = count;

            byte[] ba = new byte[4];
            ba[0] = (byte)0x10;
            ba[1] = (byte)2;
            // The count is sent big-endian in two bytes: 300 (0x012C) becomes 0x01, 0x2C, and the
            // 512 limit is 0x0200.
            ba[2] = (byte)((count & 0xFF00) >> 8);
            ba[3] = (byte)(count & 0x00FF);

            try
            {
                ((MCU)this.mcu).Do_Transaction(ba, 1, "Write RegConfig Count", 50, true);
            }
            catch (Exception ex) { throw ex; }
        }
        public int ReadRegConfigCount()
        {
            byte[] ba = new byte[2];
            ba[0] = (byte)0x10;
            ba[1] = (byte)3;

            try
            {
                byte[] ba2 = ((MCU)this.mcu).Do_Transaction(ba, 3, "Readbackf RegConfig Count", 50, true);
                // Rebuilds the big-endian count from reply bytes 1 and 2, so 0x01, 0x2C gives 300;
                // the result is cached without the 512 check that the write applies.
                int regCount = (ba2[1] << 8) + ba2[2];
                this.registerCount = regCount;
                return regCount;
            }
            catch (Exception ex) { throw ex; }
        }

        public void SetRegMapStoreFlag(bool setTo1)
        {
            byte[] ba = new byte[3];
            ba[0] = (byte)0x10;
            ba[1] = (byte)6;

            if (setTo1)
                ba[2] = (byte)0x01;
            else
                ba[2] = (byte)0x00;

            try
            {
                ((MCU)this.mcu).Do_Transaction(ba, 1, "Set RegMap Store Flag", 50, true);
            }
            catch (Exception ex) { throw ex; }
        }

        public void SetRegConfig(int index, byte registerAddr, byte registerMask, byte registerVal, byte pageBit)
        {
            // An index equal to registerCount fails this check, so the allowed range is 0 through
            // registerCount - 1.
            if (index >= registerCount || index < 0)
                throw new ArgumentOutOfRangeException("index", "Requested index must fall between 0 and " + registerCount.ToString() + ".  Got: " + index.ToString());

            byte[] ba = new byte[8];
            ba[0] = (byte)0x10;
            ba[1] = (byte)4;
            // The index is encoded big-endian like the count and is followed by the four entry
            // bytes in the order ReadRegConfig unpacks them.
            ba[2] = (byte)((index & 0xFF00) >> 8);
            ba[3] = (byte)(index & 0x00FF);
            ba[4] = registerAddr;
            ba[5] = registerMask;
            ba[6] = registerVal;
            ba[7] = pageBit;

            try
            {
                byte[] bar = ((MCU)this.mcu).Do_Transaction(ba, 1, "Write Reg Config Index", 0, true);
            }
            catch (Exception ex) { throw ex; }
        }
        public RegisterConfiguration ReadRegConfig(int index)
        {
            if (index >= registerCount || index < 0)
                throw new ArgumentOutOfRangeException("index", "Requested index must fall between 0 and " + registerCount.ToString() + ".  Got: " + index.ToString());

            byte[] ba = new byte[4];
            ba[0] = (byte)0x10;
            ba[1] = (byte)5;
            ba[2] = (byte)((index & 0xFF00) >> 8);
            ba[3] = (byte)(index & 0x00FF);

            try
            {
                // Reply bytes 1 to 4 hold address, mask, value and page bit, in the same order
                // SetRegConfig sends them.
                byte[] bar = ((MCU)this.mcu).Do_Transaction(ba, 5, "Read Reg Config Index", 50, true);
                RegisterConfiguration rc = new RegisterConfiguration();
                rc.registerAddress = bar[1];
                rc.registerMask = bar[2];
                rc.registerValue = bar[3];
                rc.pageBit = bar[4];
                return rc;
            }
            catch (Exception ex) { throw ex; }
        }

        public void Close()
        {
        }
    }
}
