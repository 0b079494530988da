using System;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface
{
    /// <summary>
    /// Register-level access to a device behind an evaluation board: open at an I2C address, set
    /// the register address, then read or write one byte.
    /// </summary>
    public interface ILowLevelController
    {
        void Open(string evbSerialNumber, int i2cAddress);
        void Close();
        void SetAddress(int address);
        byte Read();
        void Write(byte data);
    }
}
