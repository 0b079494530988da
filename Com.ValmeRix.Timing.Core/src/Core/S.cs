namespace Com.ValmeRix.Timing.Core
{
    /// <summary>Short string helpers.</summary>
    public static class S
    {
        public static string Fmt(string format, params object[] args)
        {
            return format.Displayf(args);
        }
    }
}
