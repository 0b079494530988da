namespace Com.ValmeRix.Timing.WPF.Windows
{
    public enum CloseRequestResult
    {
        Closed,
        Cancelled
    }
            
    /// <summary>
    /// 
    /// </summary>
    public enum WindowAction
    {
        /// <summary>
        /// These are the actions passed to IActionHandler&lt;WindowAction&gt; implementers such as
        /// wizards.
        /// </summary>
        Close,
        Minimize,
        Maximize,
        Dock,
        // The ClockBuilder app's close of every window once the user has accepted it: a value of its own, which no
        // wizard vetoes (they veto Close alone).
        Close_All_USER_ACCEPTED
    }

    /// <summary>
    /// 
    /// </summary>
    public enum WizardTransitionType
    {
        /// <summary>
        /// Cancel, Close and Finish all end the wizard; Previous and Next move between pages.
        /// </summary>
        Cancel,
        Previous,
        Next,
        Close,
        Finish,
        /// <summary>The OPN wizard's step load (its submit step's start).</summary>
        Load
    }
}
