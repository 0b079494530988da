namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>
    /// The design importer's hidden constants (the names and patterns it imports clocks by).
    /// They aren't shipped: blank placeholders, every entry empty.
    /// </summary>
    internal static class K
    {
        internal static readonly string b82ccb1f865b41658c80b1f6704e9a0a = "";
        internal static readonly string b8433b832ed941f88c2ac760fec7288c = "";
        internal static readonly string be0b2995f74c4bad9dd42b650366b05d = "";
        internal static readonly string c0b54efa278749d594fbac70d9e1a86a = "";
        internal static readonly string f66057cdd2b94ece9188358fcb02e784 = "";
    }
}
