/*
 * Declares a register described independently of device type, by its start address, bit width,
 * name, description, access mode, self-clearing flag and named values.
 */
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.RegEditor
{
    public enum AccessMode
    {
        ReadWrite,
        ReadOnly,
        WriteOnly
    }

    /// <summary>Identifies a device type independent register.</summary>
    public interface IChipRegister
    {
        uint Start_Address { get; }
        int Num_Bits { get; }
        string Name { get; }
        string Description { get; }
        AccessMode Access { get; }
        bool Is_Self_Clearing { get; }
        RegisterValueList Values { get; }
    }
}
