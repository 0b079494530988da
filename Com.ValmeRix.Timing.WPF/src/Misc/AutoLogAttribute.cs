namespace Com.ValmeRix.Timing.WPF.Misc
{
    using System;

    /// <summary>
    /// Marks a preferences class whose property changes may be written to the log; nothing in the
    /// framework reads it yet.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class AutoLogAttribute : Attribute
    {
        public AutoLogAttribute(bool enabled, bool detailed)
        {
            Enabled = enabled;
            Detailed = detailed;
        }

        public bool Enabled { get; }
        public bool Detailed { get; }
    }
}
