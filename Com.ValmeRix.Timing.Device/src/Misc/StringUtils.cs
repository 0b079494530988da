namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// The text helpers as the files of Device.Misc name them (TimingUtils calls Misc.StringUtils,
    /// which hides the base library's Com.ValmeRix.Timing.StringUtils there): forwarded to it.
    /// </summary>
    public static class StringUtils
    {
        public static string Word_Wrap(string text, int width)
        {
            return Com.ValmeRix.Timing.StringUtils.Word_Wrap(text, width);
        }

        public static string Format(string format, params object[] args)
        {
            return Com.ValmeRix.Timing.StringUtils.Format(format, args);
        }

        public static string Safe_Format(string format, params object[] args)
        {
            return Com.ValmeRix.Timing.StringUtils.Safe_Format(format, args);
        }
    }
}
