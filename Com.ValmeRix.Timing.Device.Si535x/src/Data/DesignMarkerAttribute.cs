using System;

namespace Com.ValmeRix.Timing.Device.Si535x
{
    /// <summary>
    /// Marks the classes and enums that make up a saved Si535x design (its config, clocks and plan):
    /// the family's name of the exported-type mark (A.VM) that takes them into the project file's
    /// serializer.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Struct, Inherited = false)]
    public sealed class DesignMarkerAttribute : A.VM
    {
    }
}
