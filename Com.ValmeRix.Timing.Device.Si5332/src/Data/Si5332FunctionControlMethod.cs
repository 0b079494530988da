using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    /// <summary>
    /// Zero is Disabled, so an uninitialized field reads as the function being off.
    /// </summary>
    [Serializable]
    public enum Si5332FunctionControlMethod
    {
        Disabled = 0,
        Register_Controlled = 1,
        Input_Pin_Controlled = 2,
        // The output selection control's Controlled_By_IDIV (a value of its own).
        Controlled_By_IDIV = 3,
    }
}
