using System;

namespace Com.ValmeRix.Timing.Device.Si533x.Data
{
    /// <summary>
    /// Where a configuration is written: volatile registers or NVM.
    /// </summary>
    [Serializable]
    public enum Si533xUserDeviceTarget
    {
        /// <summary>
        /// Volatile is the default for a new profile, as Init_List sets no target.
        /// </summary>
        Volatile,
        NVM,
    }

    [Serializable]
    public enum Si533xInputUseType
    {
        PLL,
        Buffer,
        None,
        // Members that callers name: the input used free-running, a value of its own.
        V7_1_80_0_Freerun,
    }

    [Serializable]
    public enum Si533xI2CBusVoltage
    {
        Voltage_2p5,
        Voltage_1p8,
        // The supply page's I2C bus choice of 1.0 V (UII2CBusVoltage), a value of its own.
        OneZeroEightV,
    }

    [Serializable]
    public enum Si533xLoopBandwidth
    {
        /// <summary>
        /// MHz_1_6 is both the enum default and the value new profiles get.
        /// </summary>
        MHz_1_6,
        kHz_475,
        // Members that callers name, with values of their own.
        Hz_18_5,
        // The loop-bandwidth combo's 0.2x choice, a value of its own.
        x0p2,
    }
}
