namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// 
    /// </summary>
    public enum DialogPictureID
    {
        /// <summary>
        /// None comes first, so a default-initialised value means no picture.
        /// </summary>
        None,
        Alert,
        Blocked,
        Complete,
        Critical,
        Help,
        Info,
        Warning,
        // The Si55xx zero-delay help's picture, the maker's: a value of its own.
        BradeFen,
        // The ClockBuilder app's picture: its "to do" notice, a picture of its own.
        Build_Dev = BradeFen + 1
    }
}
