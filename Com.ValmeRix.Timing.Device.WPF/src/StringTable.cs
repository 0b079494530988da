namespace Com.ValmeRix.Timing.Device.WPF
{
    /// <summary>The device UI's hidden string table (A.JEK) under the name the phase-noise window reads it by.</summary>
    internal static class StringTable
    {
        internal static string Get(int id) { return A.JEK.ZZ(id); }
    }
}
