namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>The program's user-agent text (its title and version), the one its web client sends (A.NetworkHelper.H).</summary>
    public class CCommonUserAgentString
    {
        public string Value { get { return A.NetworkHelper.H(); } }
    }
}
