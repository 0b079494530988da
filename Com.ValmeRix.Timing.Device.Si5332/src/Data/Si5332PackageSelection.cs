using System;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    /// <summary>
    /// Zero means no package choice, which is also the default of an unset field.
    /// </summary>
    [Serializable]
    public enum Si5332PackageSelection
    {
        None = 0,
        External_Crystal = 1,
        External_Crystal_Automotive = 2,
        Internal_50M_Crystal = 3,
        // The package options the package view names (values of their own).
        Pkg7x5 = 4,
        Pkg5x3_2 = 5,
        Pkg5x3_2UFlip = 6,
        // The board package the EVB power panel compares with (a value of its own).
        Package_Pins_48 = 7,
    }
}
