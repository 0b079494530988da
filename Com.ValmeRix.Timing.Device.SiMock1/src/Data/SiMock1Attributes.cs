using System;

namespace Com.ValmeRix.Timing.Device.SiMock1
{
    /// <summary>
    /// Marks the classes that a SiMock1 frequency plan is saved as.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class FrequencyPlanTypeAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks the SiMock1 design classes whose saved form carries its own size.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class SizeAwareClassAttribute : Attribute
    {
    }
}
