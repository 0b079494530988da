namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{
    /// <summary>
    /// The plan solver's hidden string table (its debug report lines). The table isn't shipped: this
    /// is its blank placeholder, every entry empty.
    /// </summary>
    internal static class CoreStrings
    {
        internal static readonly CoreStrings.Table STRTABLE = new CoreStrings.Table();

        internal class Table
        {
            internal string GetFormattedString(int id, params object[] args)
            {
                return string.Empty;
            }
        }
    }
}
