namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
	using System;
    using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;

    /// <summary>
    /// This class is the high level interface to the MCU code that
    /// updates non-volatile memory.
    /// </summary>
    public class FlashLowLevel
    {
        /// <summary>
        /// All of these commands share code 0x10 and differ only in the length byte, which is how
        /// the MCU tells the requests apart.
        /// </summary>
        private const byte SET_COUNT = 0x10;
        private const byte SET_COUNTLEN = 0x02;
        private const byte GET_COUNT = 0x10;
        private const byte GET_COUNTLEN = 0x03;
        private const byte GET_REGCONFIG = 0x10;
        private const byte GET_REGCONFIGLEN = 0x05;
        private const byte SET_REGCONFIG = 0x10;
        private const byte SET_REGCONFIGLEN = 0x04;
        private const byte SET_REGSTORE = 0x10;
        private const byte SET_REGSTORELEN = 0x06;

        // This structure is used to keep on the register, mask, or and pagebit that will get burned into the part when we burn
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
            /// Expects at least five comma-separated fields, with field 0 ignored. Mask and value
            /// must have a two-character prefix, e.g. "0x", which is stripped; address and page bit
            /// are decimal.
            /// </summary>
            public RegisterConfiguration(string line)
            {
                string[] splitLine = line.Split(new char[] { ',' });
                this.registerAddress = byte.Parse(splitLine[1]);
                this.registerMask = byte.Parse(splitLine[2].Substring(2), System.Globalization.NumberStyles.HexNumber);
                this.registerValue = byte.Parse(splitLine[3].Substring(2), System.Globalization.NumberStyles.HexNumber);
                this.pageBit = byte.Parse(splitLine[4]);
            }

            /// <summary>
            /// This function is used in making the *.fcf file
            /// it crams all these bytes into a string
            /// </summary>
            /// <returns>A string with all the data token delimited by "," in this order:
            /// 
            /// register address, register mask, register value, page bit
            /// </returns>
            public override string ToString()
            {
                // Mask and value are written as plain hex with no "0x" and without the leading
                // field the string constructor expects, so this output cannot be parsed back by
                // that constructor.
                return this.registerAddress.ToString() + "," + this.registerMask.ToString("X2") + "," + this.registerValue.ToString("X2") + ", " + this.pageBit.ToString();
            }
        }

        private F32xMCUCommunication mcu;          // MCU object used for communication
        private int regConfigCount;                // Count of register setting.

        /// <summary>
        /// Constructor
        /// </summary>
        public FlashLowLevel()
        {
            this.mcu = new F32xMCUCommunication();
            this.regConfigCount = 0;
        }

        #region High Level Interface to MCU

        /// <summary>
        /// Opens the USB connection to the hardware.
        /// </summary>
        public void Open(string serialNumber)
        {
            this.mcu.Open(serialNumber);
        }

        /// <summary>
        /// Set the count of register configurations.
        /// </summary>
        /// <param name="count">Number of register configurations.</param>
        public void WriteRegConfigCount(int count)
        {
            // 512 is the highest count accepted; the count goes on the wire as a big-endian 16-bit
            // value.
            if (count < 0 || count > 512)
            {
                throw new ArgumentOutOfRangeException("count", "Error: WriteRegConfigCount function parameter is out of range");
            }

            // The local count is updated before the USB send, so it stays changed even if the
            // transaction fails.
            this.regConfigCount = count;

            byte[] request = new byte[4];
            request[0] = SET_COUNT;
            request[1] = SET_COUNTLEN;
            // Big-endian split, e.g. 300 gives bytes 0x01 and 0x2C.
            request[2] = (byte)((count & 0xff00) >> 8);
            request[3] = (byte)(count & 0xff);

            try
            {
                this.mcu.DoUSBTransaction(request, 1, 50);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Check the count of the register configurations.
        /// </summary>
        /// <returns>The count of register configurations</returns>
        public int ReadRegConfigCount()
        {
            byte[] request = new byte[2];
            request[0] = GET_COUNT;
            request[1] = GET_COUNTLEN;

            try
            {
                byte[] response = mcu.DoUSBTransaction(request, GET_COUNTLEN, 50);

                // The count is read big-endian from response bytes 1 and 2; byte 0 is not part of
                // the count.
                int regCount = (response[1] << 8) + response[2];
                this.regConfigCount = regCount;

                return regCount;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Set whether the current register map setting is to be saved in the MCU.
        /// </summary>
        /// <param name="setTo1">False is not to burn into NVM</param>
        public void SetRegMapStoreFlag(bool setTo1)
        {
            byte[] request = new byte[3];

            request[0] = SET_REGSTORE;
            request[1] = SET_REGSTORELEN; // length of bytes, including command byte, data byte included

            if (setTo1)
            {
                request[2] = 0x01;
            }
            else
            {
                request[2] = 0x00;
            }
            try
            {
                byte[] response = mcu.DoUSBTransaction(request, 1, 50);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Set a given register configuration.
        /// </summary>
        /// <param name="index">The index of the register setting.</param>
        /// <param name="registerAddr">The register address</param>
        /// <param name="registerMask">The register mask</param>
        /// <param name="registerVal">The register value</param>
        public void SetRegConfig(int index, byte registerAddr, byte registerMask, byte registerVal, byte pageBit)
        {
            // index equal to regConfigCount is refused, so the valid range is 0 through
            // regConfigCount - 1. The check uses the last count set or read, which is 0 before
            // either.
            if (index >= this.regConfigCount || index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "Requested index is larger than the register configuration count (" + this.regConfigCount.ToString() + ") " + " or is negative.\r\n" + "Max Index accepted " + index.ToString());
            }

            byte[] request = new byte[8];
            request[0] = SET_REGCONFIG;
            request[1] = SET_REGCONFIGLEN; // length of bytes, including command byte, data byte included
            request[2] = (byte)((index & 0xff00) >> 8);
            request[3] = (byte)(index & 0xff);
            request[4] = registerAddr;
            request[5] = registerMask;
            request[6] = registerVal;
            request[7] = pageBit;

            try
            {
                // A timeout argument of 0 is passed here, while the other requests pass 50.
                byte[] response = mcu.DoUSBTransaction(request, 1, 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Read in a given register configuration.
        /// </summary>
        /// <param name="index">The index of the register setting.</param>
        /// <returns>The register configuration at the given index.
        /// </returns>
        public RegisterConfiguration ReadRegConfig(int index)
        {
            if (index >= this.regConfigCount || index < 0)
            {
                throw new ArgumentOutOfRangeException("index","Requested index is larger than the register configuration count (" + this.regConfigCount.ToString() + ") " + " or is negative.\r\n" + "Max Index accepted " + index.ToString());
            }

            byte[] request = new byte[4];
            request[0] = GET_REGCONFIG;
            request[1] = GET_REGCONFIGLEN; // length of bytes, including command byte, data byte included
            request[2] = (byte)((index & 0xff00) >> 8);
            request[3] = (byte)(index & 0xff);

            try
            {
                byte[] response = mcu.DoUSBTransaction(request, GET_REGCONFIGLEN, 50);

                RegisterConfiguration reg = new RegisterConfiguration();
                // The fields come from response bytes 1 to 4; byte 0 is not part of the record.
                reg.registerAddress = response[1];
                reg.registerMask = response[2];
                reg.registerValue = response[3];
                reg.pageBit = response[4];

                return reg;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Close the MCU interface.
        /// </summary>
        public void Close()
        {
            this.mcu.Close();
        }
        #endregion
    }
}
