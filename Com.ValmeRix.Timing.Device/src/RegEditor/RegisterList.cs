using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.RegEditor
{
    /// <summary>The registers a named-register programmer knows, in address order.</summary>
    public class RegisterList : List<IChipRegister>
    {
    }

    /// <summary>The named values of one register: value to its name.</summary>
    public class RegisterValueList : Dictionary<ulong, string>
    {
    }
}
