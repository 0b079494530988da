namespace Com.ValmeRix.Timing.WPF.Wizard
{
    // MODEL ================================================================

    public enum WizardExitHint
    {
        /// <summary>
        /// Cancel stops the wizard at the current step; what happens to changes already applied is
        /// what Abandon describes.
        /// </summary>
        Cancel,     //the user rejected a step, let's stop
        Abandon,    //says what happens to ALL applied changes in the process when hitting cancel
        Finish,     //== apply the whole wizard's changes / close the dialog / do the real thing
        ForwardOn,  //the wizard is done and the host moves on to the next step
    }

    public enum WizardDirection
    {
        /// <summary>
        /// Moving forward applies the current page before the next page is shown; moving back does
        /// not apply it.
        /// </summary>
        Forward,    //==> Apply() & Next()
        Back,       //==> Prev()
    };

    public enum WizardPageSizeMode
    {
        SizeToContents,     //keep the page's own render size
        SizeToParent,       //containing window sets the page's size
    }

    /// <summary>
    /// Tells a page whether it is shown for the first time or revisited, and from which side it was
    /// reached.
    /// </summary>
    public enum WizardShowPageMode
    {
        FirstTime,
        SecondTimeViaNext,
        SecondTimeViaPrev,
    }

    // CONTROLLER ================================================================

    public delegate void WizardCompletedEvent(IWizard sender, WizardExitHint hint);
}
