using System;

namespace Com.ValmeRix.Timing.Device.Si535x
{
    /// <summary>
    /// Marks the classes and enums that make up a saved Si535x design (its config, clocks and plan).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Struct, Inherited = false)]
    public sealed class DesignMarkerAttribute : Attribute
    {
    }
}
