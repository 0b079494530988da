namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>
    /// Enumerates the columns that we can fill in the output clock table.
    /// </summary>
    public enum OutputFillColumn
    {
        /// <summary>
        /// Frequency is 0, so it is the value of an unset OutputFillColumn.
        /// </summary>
        Frequency,

        Format
    }
}
