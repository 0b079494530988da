/*
 * Drives a clock chip on an evaluation board through an F32x MCU link by sending short command
 * frames, each a command byte, a data byte or array, and a third argument to CommunicateWithDUT.
 * Open connects by serial number and then sends the I2C slave address under command 0x80. Register
 * writes pair SetAddress with Write, as ReadRegisterMapFile does for each map entry. Link failures
 * are rethrown as CommunicationException with the command byte and a context message added. The
 * default constructor builds its own link in I2C mode, while the other constructor uses the
 * caller's link without changing its mode.
 */
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;
using System;
namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class FlexClockLowLevel:ILowLevelController
    {
        public FlexClockLowLevel()
        {
            _Communication = new F32xMCUCommunication();
            _Communication.CommunicationWithDUTMode = F32xMCUCommunication.CommunicationModeType.I2C;
        }

        public FlexClockLowLevel(F32xMCUCommunication mcu)
        {
            _Communication = mcu;
        }

        /// <summary>
        /// Command bytes passed as the first argument of CommunicateWithDUT; they are static, so
        /// every instance shares them.
        /// </summary>
        private static byte _I2cSmbusAddress = 0x80;
        private static byte _SetRegCmd = 0x40;
        private static byte _TriggerReadCmd = 0xC0;
        private static byte _SetAddressCmd = 0x00;
        private static byte _WriteArrayCmd = 0x20;

        public void Open(string evbSerialNumber)
        {
            // 0x70 is the default slave address and lies within the 0x7F limit checked by
            // SetI2CSlaveAddress.
            Open(evbSerialNumber, 0x70);
        }

        public void Open(string evbSerialNumber, int i2cAddress)
        {
            // The link must be opened before the slave address can be sent over it.
            this._Communication.Open(evbSerialNumber, F32xMCUCommunication.ConnectedControllerStringOption.SerialNumber);
            // The int is cast to byte without a check, so higher bits are dropped before
            // validation; for example 0x170 arrives as 0x70 and is accepted.
            this.SetI2CSlaveAddress((byte)i2cAddress);
        }

        /// <summary>
        /// close i2c connection,only operate for the current i2c controller
        /// </summary>
        public void Close()
        {
            this._Communication.Close();
        }

        /// <summary>
        /// configure new chip via mapfile
        /// </summary>
        /// <param name="fileName"></param>
        public void ReadRegisterMapFile(string fileName)
        {
            try
            {
                RegisterMap map = DUTBase.GenericReadRegisterMapTextFile(fileName);
                // Each map entry costs two link calls, SetAddress then Write, in that order, so
                // every byte lands at its own address.
                for (int i = 0; i < map.Count; i++)
                {
                    this.SetAddress(map.Address(i));
                    this.Write(map.Register(i));
                }
            }
            catch (CommunicationException e)
            {
                throw new CommunicationException(e.Status, "Failed to read register map file." + e.Message);
            }
            catch (ArgumentOutOfRangeException e)
            {
                // SetAddress raises this for a map address outside 0 to 511; it is rewrapped as a
                // CommunicationException that has no status.
                throw new CommunicationException("Failed to read register map file." + e.Message);
            }
        }

        /// <summary>
        /// Sets the i2caddress associated with the HID master controller on Flex EVB. provide utility method for usb cases such as CP2155
        /// </summary>
        /// <param name="address"></param>
        public void SetI2CSlaveAddress(byte address)
        {
            // Only 7-bit addresses are valid, so 0x80 and above are rejected before any traffic is
            // sent.
            if (address > 0x7F)
            {
                throw new CommunicationException("I2c master address exceeds 7-bit address range.");
            }

            try
            {
                this._Communication.CommunicateWithDUT(_I2cSmbusAddress, address, 0);
            }
            catch (CommunicationException e)
            {
                throw new CommunicationException(e.Status, "Failed to write SMBus address on GPIO extender. " + _I2cSmbusAddress.ToString("X2") + ". " + e.Message);
            }
        }

        public int ReadVoltage()
        {
            try
            {
                byte[] retBytes = _Communication.QueryAnalogVoltage();
                // Bytes 1 and 2 of the reply form a big-endian 16-bit value and byte 0 is ignored;
                // for example 0x0C, 0xE4 gives 3072 + 228 = 3300.
                return (retBytes[1] << 8) + retBytes[2];
            }
            catch (CommunicationException e)
            {
                throw new CommunicationException(e.Status, "Failed to read VDD Voltage." + e.Message);
            }
        }
        public byte Read()
        {
            try
            {
                // The read is triggered with data byte 0xFF, and the register value comes back as
                // the second byte of the reply.
                byte[] retBytes = _Communication.CommunicateWithDUT(_TriggerReadCmd, 0xFF, 0);
                return retBytes[1];
            }
            catch (CommunicationException e)
            {
                throw new CommunicationException(e.Status, "Failed to trigger read. " + _TriggerReadCmd.ToString("X2") + ". " + e.Message);
            }
        }
        public void SetAddress(int address)
        {
            // Only 0 to 511 is accepted. Addresses above 255 have 256 subtracted so they fit one
            // byte, so 300 is sent as 44 and produces the same frame as address 44.
            if(address > 511 || address < 0)
            {
                throw new ArgumentOutOfRangeException("address", "Address to write is out of range.");
            }
            try
            {
                int tempAddress = address;
                if (address > 255)
                {
                    tempAddress = address - 256;

                }
                byte[] data = this._Communication.CommunicateWithDUT(_SetAddressCmd, (byte)tempAddress, 0);                                
                               
            }
            catch (CommunicationException e)
            {
                throw new CommunicationException(e.Status, "Failed to set address to write on FlexClkEVB. " + _SetAddressCmd.ToString("X2") + ". " + e.Message);
            }
        }
        public void Write(byte data)
        {
            try
            {                
                // Sends the byte under command 0x40; ReadRegisterMapFile calls SetAddress before
                // each of these writes.
                byte[] b = this._Communication.CommunicateWithDUT(_SetRegCmd, data, 0);
            }
            catch (CommunicationException e)
            {
                throw new CommunicationException(e.Status, "Failed to write bute to device. " + _SetRegCmd.ToString("X2") + ". " + e.Message);
            }
        }

        public void WriteArray(byte[] data)
        {
            try
            {
                // The whole array goes in one call with 100 as the third argument, whereas the
                // single-byte commands pass 0.
                byte[] b = this._Communication.CommunicateWithDUT(_WriteArrayCmd, data, 100);
            }
            catch (CommunicationException e)
            {
                throw new CommunicationException(e.Status, "Failed to write byte array to device. " + _WriteArrayCmd.ToString("X2") + ". " + e.Message);
            }
        }

        /// <summary>
        /// Every command goes through this link; when it comes from the second constructor, it is
        /// shared with the caller.
        /// </summary>
        private F32xMCUCommunication _Communication;
    }
}
