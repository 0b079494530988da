using System;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    // Device grade are following names from:
    // Si5330/31 - Grade and Config
    // Si5332 - not provided in SAS, but found Prod_spec_Si5332_Rev_0_1.docx
    // Si534x - Device grades

    [Serializable]
    public enum Si5332DeviceGrade
    {
        /// <summary>
        /// Grades run in sequence from zero to H; L jumps to 0x0B.
        /// </summary>
        A = 0x00,
        B = 0x01,
        C = 0x02,
        D = 0x03,
        E = 0x04,
        F = 0x05,
        G = 0x06,
        H = 0x07,
        /// <summary>
        /// Values between H and L are unused, so a raw grade of 0x08 through 0x0A has no member.
        /// </summary>
        L = 0x0B            // Hex B allowed for consistency with Si5331A
    }
}
