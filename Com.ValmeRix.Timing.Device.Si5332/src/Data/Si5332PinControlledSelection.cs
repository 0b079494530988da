using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    /// <summary>
    /// Int-based flags, so each member must stay a distinct single bit to combine cleanly.
    /// </summary>
    [Serializable]
    [Flags]
    public enum Si5332PinControlledSelection
    {
        None = 0x0000,
        OEB = 0x0001,           // OEB
        FS = 0x0002,            // Frequency Select
        SS = 0x0004,            // SS_N
        I2C_Address = 0x0008,   // I2C Address is pin controlled
        In_Sel_0 = 0x0010,
        In_Sel_1 = 0x0020,
        /// <summary>
        /// Reset and LOS sit above the multiprofile bits, leaving 0x0040 through 0x0800 for six
        /// selects.
        /// </summary>
        Reset = 0x1000,

        LOS = 0x2000,           // Loss of Signal (5339C only)

        // Multiprofile shift register loaded by 6 pins for 5357
        Multiprofile_Sel_0 = 0x0040,
        Multiprofile_Sel_1 = 0x0080,
        Multiprofile_Sel_2 = 0x0100,
        Multiprofile_Sel_3 = 0x0200,
        Multiprofile_Sel_4 = 0x0400,
        Multiprofile_Sel_5 = 0x0800,
        // Members that the views name: the DOA pin function, a value of its own.
        DOA = 0x4000,
        // The pin modes the pin pickers name (values of their own): a pin free for a controlled
        // function (GPIOpin), one that carries the spread spectrum function (Alias), one selectable
        // for an output's input (Enabled).
        GPIOpin = 0x8000,
        Alias = 0x10000,
        Enabled = 0x20000,
        // The pin I/O mode selector's modes (values of their own).
        SelectConditionally = 0x40000,
        AlwaysDevice0 = 0x80000,
        AlwaysDevice1 = 0x100000,
        Configurable = 0x200000,
        AlwaysTristated = 0x400000,
        Clock_Buffer = 0x800000,
        Input_as_Output = 0x1000000,
        // The pin the output selection control's IDIV entry names (a value of its own).
        P0 = 0x2000000,
        // The pin the output input selection names (a value of its own).
        BAW = 0x4000000,
        // The pin the settings overview names (a value of its own).
        GPIO0 = 0x8000000,
    }
}
