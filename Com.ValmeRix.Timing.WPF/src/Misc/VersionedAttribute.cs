namespace Com.ValmeRix.Timing.WPF.Misc
{
    using System;

    /// <summary>
    /// Marks a preferences class whose stored form carries a version.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class VersionedAttribute : Attribute
    {
    }
}
