namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    public partial class CommonLegacyMCU1
    {
        /// <summary>
        /// The legacy (F32x) firmware's command bytes, byte 0 of every frame. The values are the ones
        /// the legacy F32x link of the Si533x part sends for the same frames
        /// (F32xMCUCommunication's KB_ constants: the DUT relay frame is 0x20, the slave transfer
        /// 0x21, i.e. "33" decimal).
        /// </summary>
        protected enum Commands : byte
        {
            Communicate = 0x20,
            Transfer = 0x21,
            SET_DIGITAL_BITS = 0x40,
            CLEAR_DIGITAL_BITS = 0x41,
            TOGGLE_DIGITAL_BITS = 0x42,
            SET_PORT = 0x43,
            GET_PORT = 0x44,
            GET_ANALOG_VOLTAGE = 0x60,
            SET_ANALOG_MUX = 0x61,
            Version = 0x80
        }

        /// <summary>
        /// Byte 1 of a DUT relay frame: the bus the firmware relays the DUT command on (the legacy
        /// F32x link's CommunicationModeType: SingleWire 0, SPI 1, I2C 2). The legacy EVB's DUT
        /// commands (slave address 0x80, write 0x40, read 0xC0, set address 0x00) are the ones the
        /// legacy FlexClock board sends with the I2C mode, so the DUT mode is that value.
        /// </summary>
        protected enum Communication_Modes : byte
        {
            DUT = 2
        }
    }
}
