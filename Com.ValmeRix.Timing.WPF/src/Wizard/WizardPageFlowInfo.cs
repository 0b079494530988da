namespace Com.ValmeRix.Timing.WPF.Wizard
{
    /// <summary>
    /// One page's place in the wizard's flow: whether it applies to the design and whether the user may go to it.
    /// </summary>
    public class WizardPageFlowInfo<TPageID>
    {
        public WizardPageFlowInfo(TPageID page_id, bool applicable, bool navigable)
        {
            PageID = page_id;
            PageApplicable = applicable;
            PageNavigable = navigable;
        }

        public TPageID PageID { get; }
        public TPageID Page_ID { get { return PageID; } }
        public bool PageApplicable { get; }
        public bool PageNavigable { get; }
        /// <summary>The page-list engine's name: a page that applies is in the flow.</summary>
        public bool Visible { get { return PageApplicable; } }
    }
}
