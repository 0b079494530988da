using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable()]
    public enum Si55xxHostInterfaceModeID
    {
        /// <summary>
        /// Labels are display text; the serialized value is the member name.
        /// </summary>
        [A.DFL("I2C")]  I2C,
        [A.DFL("SPI 3-Wire")] SPI3Wire,
        [A.DFL("SPI 4-Wire")]SPI4Wire,
        // The host-interface view's Use_Registers, the interface taken from the registers (a value of
        // its own).
        Use_Registers
    }
}
