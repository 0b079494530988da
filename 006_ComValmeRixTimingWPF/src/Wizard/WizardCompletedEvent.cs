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
        // 022's name: the wizard is stopped
        Abort = Cancel,
        // The part wizard's return to the intro (005); the app (030) asks for it and tests it as value 1
        None = Abandon,
    }

    public enum WizardDirection
    {
        /// <summary>
        /// Moving forward applies the current page before the next page is shown; moving back does
        /// not apply it.
        /// </summary>
        Forward,    //==> Apply() & Next()
        Back,       //==> Prev()
        Next = Forward,
        Backward = Back,
    };

    public enum WizardPageSizeMode
    {
        SizeToContents,     //keep the page's own render size
        SizeToParent,       //containing window sets the page's size
        Content = SizeToContents,
        Auto_Grow_To_Fill_Host = SizeToParent,
        Auto = SizeToContents,
        // 022's name: the page keeps its own size
        FIXED = SizeToContents,
        Fill_Parent = SizeToParent,
        Use_Design_Target_Size = SizeToContents,
        Free_Same = SizeToContents,
        // The Si55xx pages' names: the page keeps its own (suggested) size
        Autosize = SizeToContents,
        Use_Suggested_Size = SizeToContents,
        // The app's pages' names (030): the page keeps its own size
        Natural = SizeToContents,
        FitContent = SizeToContents,
        // The Si538x pages' names (028): the page keeps its own size, or fills its host
        Fixed = SizeToContents,
        Size_To_Content = SizeToContents,
        Expand = SizeToParent,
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
        First = FirstTime,
        Append = FirstTime,
        // The request pages' names for the first arrival (via Next).
        Next = FirstTime,
        Show = FirstTime,
        // The OPN wizard's name for the first arrival (via Next).
        EnterByNext = FirstTime,
        // The Si55xx pages' name for the first arrival, when they attach their handlers.
        Jump = FirstTime,
        // The Si5332 timing tool wizard's name for the first arrival (via Next), when it attaches its handlers.
        Forward = FirstTime,
        // The app's device page's name for the return via Previous (030).
        Back_To = SecondTimeViaPrev,
    }

    // CONTROLLER ================================================================

    public delegate void WizardCompletedEvent(IWizard sender, WizardExitHint hint);
}
