namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    /// <summary>
    /// Values are fixed explicitly, so renumbering any member changes what a stored or serialized
    /// setting maps to.
    /// </summary>
    public enum Si5332ClockInputType
    {
        Unused = 0,
        Enabled_Xtal = 1,
        Enabled_Embedded_Xtal = 2,
        Enabled_Osc = 3,
        Enabled_Differential = 4,
        Enabled_LVCMOS = 5,
        // Older designs' input type, read from their files and migrated to Enabled_Differential.
        Native = 6,
        // The input type editor's invalid input (a value of its own).
        INVALID_INPUT = 7,
        // The input type radio's types (values of their own).
        Crystal = 8,
        JitterAttenuator_Enabled_Default = 9,
        IsolatedDividerMode = 10,
        JitterAttenuator_Disabled = 11,
    }
}
