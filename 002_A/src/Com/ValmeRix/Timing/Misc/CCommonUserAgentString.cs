namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>The program's user-agent text (its title and version), the one its web client sends (A.UB.H).</summary>
    public class CCommonUserAgentString
    {
        public string Value { get { return A.UB.H(); } }
    }
}
