/*
 * Drives a multi-page WPF wizard whose pages are the values of the struct type TPageID. The
 * constructor makes one PageInfo per value and binds the engine to a host control, which returns
 * the button bar whose clicks reach the handlers below. Those handlers offer each transition to
 * the current page and then to the engine, and fall back to a default (back link, error dialog or
 * Signal_Complete) when neither takes it. Goto swaps in a page's lazily built control and sets
 * mIn_Goto, so button-state writes are queued until the page's Loaded event runs
 * Page_Control_Loaded, which applies them and clears the flag. Subclasses shape the flow by
 * overriding Peek_Page_Order, whose results Update_Page_Order_Now caches in each PageInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Core.Class_Extensions;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.WPF.Wizard
{
    public abstract class WizardEngine<TPageID> : IWizard, IWindowEx<WindowAction>, IEnumerable<TPageID> where TPageID : struct
    {
        #region PageInfo
        /// <summary>
        /// Per-page state kept for the engine's lifetime: the lazily built page control, visit
        /// flags, the cached flow position and flags, the button states saved when the page was
        /// left, and the back link used by the Previous button.
        /// </summary>
        public class PageInfo
        {
            #region Constructor
            /// <summary>
            /// Page_Order starts as the value's index in EnumHelper.Values order and is replaced
            /// once Update_Page_Order_Now runs; Reset builds the first lazy control.
            /// </summary>
            internal PageInfo(WizardEngine<TPageID> wizard, TPageID page_id, uint page_order)
            {
                Wizard = wizard;
                ID = page_id;
                Page_Order = page_order;

                Reset();
            }
            #endregion

            #region Intelligent Members
            public Lazy<WizardPageControl> Page_Control
            {
                get { return mPage_Control; }
                internal set { mPage_Control = value; }
            }
            public bool Visited_Presently
            {
                get { return mVisited_Presently; }
                private set { mVisited_Presently = value; }
            }
            public bool Visited_Historically
            {
                get { return mVisited_Historically; }
                private set { mVisited_Historically = value; }
            }
            /// <summary>
            /// True when the page is shown in the current control cache or was marked as visited
            /// historically; Reset clears only the present flag, so a historical visit survives a
            /// cache clear.
            /// </summary>
            public bool Visited_Ever
            {
                get { return Visited_Presently || Visited_Historically; }
            }
            internal uint Page_Order
            {
                get { return mPage_Order; }
                private set { mPage_Order = value; }
            }
            internal bool Applicable
            {
                get { return mApplicable; }
                private set { mApplicable = value; }
            }
            internal bool Navigable
            {
                get { return mNavigable; }
                private set { mNavigable = value; }
            }
            #endregion

            #region Auxiliary Routines
            /// <summary>
            /// Discards the page's control by swapping in a new Lazy and clears the present visit
            /// flag, so the next Goto to this page builds a fresh control and treats it as a first
            /// visit; Visited_Historically is left as it was.
            /// </summary>
            internal void Reset()
            {
                Page_Control = new Lazy<WizardPageControl>(Create_Page_Control);
                Visited_Presently = false;
            }
            /// <summary>
            /// Saves the button bar's state of every button ID so a later revisit can restore it
            /// through Reapply_Buttons.
            /// </summary>
            internal void Capture_Buttons()
            {
                foreach (WizardButtonID id in EnumHelper.Values<WizardButtonID>())
                {
                    mButtons[id] = Wizard.mButtonControl.State_Of(id);
                }
            }
            /// <summary>
            /// Writes back through the engine's indexer, so during a Goto the states are queued and
            /// applied only once the page has loaded; it reads each ID from mButtons and so relies
            /// on Capture_Buttons having run when the page was last left.
            /// </summary>
            internal void Reapply_Buttons()
            {
                foreach (WizardButtonID id in EnumHelper.Values<WizardButtonID>())
                {
                    Wizard[id] = mButtons[id];
                }
            }
            /// <summary>
            /// Stores the position the page took in the latest Peek_Page_Order result together with
            /// its applicable and navigable flags, which the cached paths of Get_Page_Flow and
            /// Is_Page_Navigable read.
            /// </summary>
            internal void Update_Flow_Info(uint page_order, WizardPageFlowInfo<TPageID> info)
            {
                Page_Order = page_order;
                Applicable = info.PageApplicable;
                Navigable = info.PageNavigable;
            }
            /// <summary>
            /// Only sets flags and never clears them; passing false leaves a flag unchanged.
            /// </summary>
            internal void Mark_Visit(bool historically, bool presently)
            {
                if (historically)
                {
                    Visited_Historically = true;
                }
                if (presently)
                {
                    Visited_Presently = true;
                }
            }
            #endregion

            #region Auxiliary Data Members
            private readonly WizardEngine<TPageID> Wizard;
            private readonly Dictionary<WizardButtonID, WizardButtonState> mButtons = new Dictionary<WizardButtonID, WizardButtonState>();
            #endregion

            #region Auxiliary Routines
            /// <summary>
            /// Factory behind the Lazy: asks the engine for the page's control and binds it to the
            /// engine before first use.
            /// </summary>
            WizardPageControl Create_Page_Control()
            {
                WizardPageControl control = Wizard.Create_Page_Control(ID);
                control.Bind(Wizard);
                return control;
            }
            #endregion

            #region Data Members
            public readonly TPageID ID;
            Lazy<WizardPageControl> mPage_Control;
            bool mVisited_Presently, mVisited_Historically;
            uint mPage_Order;
            /// <summary>
            /// Back link used by the Previous button: Next_Button_Clicked stores here the page that
            /// was current before a handled Next, so Previous returns along the path actually
            /// taken.
            /// </summary>
            internal WizardEngine<TPageID>.PageInfo Next_Page;
            bool mApplicable, mNavigable;
            #endregion
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Throws on a null host. Page IDs are registered in EnumHelper.Values order with their
        /// index as the initial order, and handlers are wired only when the host's Bind returns a
        /// button bar.
        /// </summary>
        protected WizardEngine(IWizardControl host, bool prefer_dashboard_style_reveal)
        {
            if (host == null) { throw new ArgumentNullException(); }

            mWizard_Control = host;
            Prefer_Dashboard_Style_Reveal = prefer_dashboard_style_reveal;

            uint i = 0;
            Page_Information = new Dictionary<TPageID, PageInfo>();
            foreach (TPageID id in EnumHelper.Values<TPageID>())
            {
                Page_Information.Add(id, new PageInfo(this, id, i));
                i++;
            }

            mButton_States_To_Apply_On_Reveal = new Dictionary<WizardButtonID, WizardButtonState>();

            mButtonControl = Wizard_Control.Bind(this, Prefer_Dashboard_Style_Reveal);
            if (mButtonControl != null)
            {
                mButtonControl[WizardButtonID.Next].Click += Next_Button_Clicked;
                mButtonControl[WizardButtonID.Previous].Click += Prev_Button_Clicked;
                mButtonControl[WizardButtonID.Cancel].Click += Cancel_Button_Clicked;
                mButtonControl[WizardButtonID.Finish].Click += Finish_Button_Clicked;
                mButtonControl[WizardButtonID.Close].Click += Close_Button_Clicked;
                mButtonControl[WizardButtonID.CopyToClipboard].Click += Copy_To_Clipboard_Button_Clicked;
                // Every button ID that has the Custom bit set shares one handler, which maps the
                // clicked Button back to its ID.
                foreach (WizardButtonID id in EnumHelper.Values<WizardButtonID>())
                {
                    if ((id & WizardButtonID.Custom) != 0)
                    {
                        mButtonControl[id].Click += Custom_Button_Clicked;
                    }
                }
            }
        }
        #endregion

        #region Public Events
        public event WizardCompletedEvent Completed;
        #endregion

        #region Intelligent Members
        /// <summary>
        /// Reads go straight to the button bar; writes made while a Goto is pending are queued and
        /// applied by Page_Control_Loaded, and other writes run synchronously on the UI thread.
        /// </summary>
        public WizardButtonState this[WizardButtonID button_id]
        {
            get { return mButtonControl.State_Of(button_id); }
            set
            {
                if (mIn_Goto)
                {
                    mButton_States_To_Apply_On_Reveal[button_id] = value;
                }
                else
                {
                    UIUtils.Run_On_UI_Thread_Sync(() => mButtonControl.State_Of(button_id, value));
                }
            }
        }
        public string Header
        {
            get { return mHeader; }
        }
        public Window Host_Window
        {
            // Null when the host control is not a Window; Show, Show_Dialog and Signal_Complete
            // depend on this.
            get { return Wizard_Control as Window; }
        }
        public IWizardControl Wizard_Control
        {
            get { return mWizard_Control; }
        }
        public WizardDirection? Goto_Direction
        {
            get { return mGoto_Direction; }
            private set { mGoto_Direction = value; }
        }
        /// <summary>
        /// Before any page has been shown this recomputes the flow from Peek_Page_Order and returns
        /// its first applicable page, so it throws when that flow is empty.
        /// </summary>
        public TPageID Current_Page_ID
        {
            get
            {
                return Current_Page != null ? Current_Page.ID :
                    Get_Page_Flow(false).First<TPageID>();
            }
        }
        string IWizard.Current_Page_ID
        {
            get { return Current_Page_ID.ToString(); }
        }
        public bool Is_Page_Present
        {
            get { return Current_Page != null; }
        }
        public virtual WpfPageTransitions.PageTransitionType Default_Page_Transition_Type
        {
            get { return WpfPageTransitions.PageTransitionType.GrowAndFade; }
        }
        public PageInfo Current_Page
        {
            get { return mCurrent; }
            private set { mCurrent = value; }
        }
        #endregion

        #region Public Methods
        public void Set_Header(string title, string subtitle)
        {
            mHeader = title;
            Wizard_Control.Set_Header(title, subtitle);
        }
        /// <summary>
        /// Looks up each ID with the dictionary indexer, so an ID with no PageInfo throws rather
        /// than being skipped.
        /// </summary>
        public void Clear_Page_Control_Cache(IEnumerable<TPageID> page_ids)
        {
            foreach (TPageID page_id in page_ids)
            {
                PageInfo info = Page_Information[page_id];
                if (info != null)
                {
                    info.Reset();
                }
            }
        }
        public void Clear_Page_Control_Cache()
        {
            Clear_Page_Control_Cache(Page_Information.Keys);
        }
        public TPageID Parse_Page_ID(string page_id_token)
        {
            return EnumHelper.Parse<TPageID>(page_id_token);
        }
        public bool Try_Parse_Page_ID(string page_id_token, out TPageID result)
        {
            return Enum.TryParse(page_id_token, out result);
        }
        /// <summary>
        /// The tooltip is changed only when a non-empty one is given; an empty tooltip leaves the
        /// previous one in place.
        /// </summary>
        public void Set_Custom_Button(WizardButtonID button_id, string caption, double width, WizardButtonState state, string tooltip = "")
        {
            mButtonControl.Rename_And_Resize(button_id, caption, width);
            this[button_id] = state;
            if (!string.IsNullOrEmpty(tooltip))
            {
                mButtonControl[button_id].ToolTip = tooltip;
            }
        }
        /// <summary>
        /// Before_Shown refreshes the cached page order before On_Reveal reads it to pick the first
        /// page.
        /// </summary>
        public void Reveal()
        {
            Before_Shown();
            On_Reveal();
        }
        /// <summary>
        /// Inherits the direction of a Next or Previous click in progress, so a transition handler
        /// that calls Goto(id) animates the right way; outside a click it defaults to Forward.
        /// </summary>
        public virtual void Goto(TPageID page_id)
        {
            Goto(page_id, Goto_Direction ?? WizardDirection.Forward);
        }
        /// <summary>
        /// Runs Before_Shown if Reveal has not, so the page order is cached before the first page
        /// is shown.
        /// </summary>
        public void Goto(TPageID page_id, WizardDirection direction)
        {
            if (!mInit)
            {
                Before_Shown();
            }

            mGoto_Nesting_Level++;
            mIn_Goto = true;

            // A page counts as a first visit until its Loaded handler has marked it, and again
            // after a cache clear resets it.
            bool first_visit = !Page_Information[page_id].Visited_Presently;
            bool is_new_page = Current_Page == null || !page_id.Equals(Current_Page.ID);
            if (is_new_page)
            {
                // The host is told about the swap before the page's control is built; a first
                // visit whose factory returns null then throws NotSupportedException.
                Wizard_Control.Page_Swap_Starting(page_id, first_visit);

                if (first_visit && (Page_Information[page_id].Page_Control.Value == null))
                {
                    throw new NotSupportedException("We have received no page for ID " + page_id);
                }

                // The outgoing page's buttons are captured before Current_Page changes, so they
                // can be reapplied if the user comes back to it.
                if (Current_Page != null)
                {
                    Current_Page.Capture_Buttons(); // this is a savepoint of the "current" page's button states
                    Current_Page.Page_Control.Value.Leaving_Page(); // ready for when we swap it out
                }

                Current_Page = Page_Information[page_id];
            }

            // Mode is FirstTime for an unvisited page, otherwise it follows the direction:
            // returning with Forward gives SecondTimeViaNext and with Back gives
            // SecondTimeViaPrev.
            mLast_Show_Mode = !Current_Page.Visited_Presently ? WizardShowPageMode.FirstTime :
                                (direction == WizardDirection.Forward ? WizardShowPageMode.SecondTimeViaNext : WizardShowPageMode.SecondTimeViaPrev);
            WizardPageControl control = Current_Page.Page_Control.Value;

            // Defaults are applied on a first visit or when the page's button mode for the
            // arriving direction is Normal; otherwise a switch to another page restores its saved
            // buttons, and re-entering the same page leaves the buttons alone.
            if ((mLast_Show_Mode == WizardShowPageMode.FirstTime) ||
                (mLast_Show_Mode == WizardShowPageMode.SecondTimeViaNext && control.Next_Button_Mode == WizardButtonMode.Normal) ||
                (mLast_Show_Mode == WizardShowPageMode.SecondTimeViaPrev && control.Prev_Button_Mode == WizardButtonMode.Normal))
            {
                Set_Default_Button_States();
            }
            else if (is_new_page && mLast_Show_Mode != WizardShowPageMode.FirstTime)
            {
                Current_Page.Reapply_Buttons();
            }

            Refresh_Custom_Button_States();
            mButtonControl.Visibility = control.Wizard_Buttons_Visibility;
            // The handler detaches itself once it has run, so each Goto attaches it once and its
            // work happens when WPF raises Loaded for the control.
            control.Loaded += Page_Control_Loaded;

            Wizard_Control.Page_Ready_To_Swap_In(page_id, is_new_page, first_visit, Alternate_Banner_Pages.Contains(page_id));

            WizardPagesControl pages_control = Wizard_Control.Get_Pages_Control(this);
            if (pages_control != null)
            {
                pages_control.Show_Page_Control(control, direction);
            }

            // The flow is refreshed after every swap so that cached order and flags follow any
            // state the page changed.
            Update_Page_Order_Now();

            mGoto_Nesting_Level--;
        }
        protected virtual void Page_Loading() { }
        /// <summary>
        /// Finishes a Goto once WPF has loaded the page: it marks the visit, calls Show and the
        /// Page_Loading hook, then ends the Goto phase so that the queued button states can be
        /// applied and the queue emptied. The host is told the swap is complete before Shown and
        /// Shown_Async run.
        /// </summary>
        protected virtual async void Page_Control_Loaded(object sender, RoutedEventArgs e)
        {
            // Mark page as visited
            Current_Page.Mark_Visit(false, true);

            // Initialize page with its last known Wizard state
            WizardPageControl control = Current_Page.Page_Control.Value;
            control.Show(mLast_Show_Mode);

            Page_Loading();

            // Once loaded, stop listening so that later loads of this page don't re-run this method
            control.Loaded -= Page_Control_Loaded;

            // Clearing the flag before the queue is replayed makes later indexer writes go
            // straight to the button bar instead of being queued.
            mIn_Goto = false;

            // We can be pretty sure now that the Wizard buttons are prepared for our Swap-In
            foreach (var kv in mButton_States_To_Apply_On_Reveal)
            {
                mButtonControl.State_Of(kv.Key, kv.Value);
            }
            mButtonControl.Finish_Revealing();
            mButton_States_To_Apply_On_Reveal.Clear();

            // A little bookkeeping
            Wizard_Control.Page_Swapped_In(Current_Page.ID);

            control.Shown(mLast_Show_Mode);
            await control.Shown_Async(mLast_Show_Mode);
        }
        public void Goto(string page_id_token)
        {
            Goto(Parse_Page_ID(page_id_token));
        }
        /// <summary>
        /// Accepts an ID of any type but only when it is a TPageID, round-tripping it through its
        /// string form and Parse_Page_ID.
        /// </summary>
        void IWizard.Goto<TPageID_Any>(TPageID_Any page_id)
        {
            if (page_id is TPageID)
            {
                Goto(page_id.ToString());
            }
            else
            {
                throw new ArgumentException(string.Format("Provided page ID {0} isn't of type {1}.", typeof(TPageID_Any).Name, typeof(TPageID).Name));
            }
        }
        /// <summary>
        /// Reports where a page lies relative to the current one, from cached flow, without
        /// navigating: 0 for the same page, 1 when the current page comes first, -1 when it comes
        /// later, null when either is outside the flow.
        /// </summary>
        public int? Simulate_Goto(string page_id_token)
        {
            return Compare_Page_Positions(Current_Page_ID, Parse_Page_ID(page_id_token), true);
        }
        public void Set_Button_Enable(WizardButtonID id, bool enabled)
        {
            this[id] = enabled ? WizardButtonState.Enabled : WizardButtonState.Disabled;
        }
        /// <summary>
        /// Setting DialogResult in Signal_Complete closes this modal window; ShowDialog's null
        /// result is turned into false.
        /// </summary>
        public virtual bool Show_Dialog(Window owner)
        {
            Host_Window.Owner = owner;
            mShow_As_Dialog = true;

            Reveal();
            return Host_Window.ShowDialog() ?? false;
        }
        public virtual void Show(Window owner, bool aggressive)
        {
            Host_Window.Owner = owner;

            Reveal();
            Host_Window.Show();

            if (aggressive)
            {
                // Activate's result is ignored; only the attempt to bring the window forward
                // matters.
                bool discard = Host_Window.Activate();
            }
        }
        public void Goto_Next()
        {
            mButtonControl.Goto_Next();
        }
        #endregion

        #region IWindowEx
        /// <summary>
        /// Only a Close proposal is vetoable, through Is_Dismissable; every other action stands.
        /// </summary>
        public bool Poll(WindowAction proposal)
        {
            bool stands = true;

            switch (proposal)
            {
                case WindowAction.Close:
                    stands = Is_Dismissable();
                    break;
            }

            return stands;
        }
        #endregion

        #region IEnumerable
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<TPageID>)this).GetEnumerator();
        }
        /// <summary>
        /// Each enumeration recomputes the flow from Peek_Page_Order rather than using the cached
        /// order.
        /// </summary>
        IEnumerator<TPageID> IEnumerable<TPageID>.GetEnumerator()
        {
            return Get_Page_Flow(false).GetEnumerator();
        }
        #endregion

        #region Next, Prev, Cancel, Finish, Close
        /// <summary>
        /// When neither page nor engine handles Previous, the engine follows the back link recorded
        /// by the last handled Next; with no link it shows an error dialog. The direction is reset
        /// afterwards so later Goto calls default to Forward.
        /// </summary>
        void Prev_Button_Clicked(object sender, RoutedEventArgs e)
        {
            Goto_Direction = WizardDirection.Back;
            if (!Fire_Transition_Event(WizardTransitionType.Previous))
            {
                if (Current_Page.Next_Page == null)
                {
                    MessageWindow.Do_Show_Error_Dialog("I don't know what page it was before this one. Sorry!", "Unknown Previous Page", "");
                }
                else
                {
                    Goto(Current_Page.Next_Page.ID);
                }
            }
            Goto_Direction = null;
        }
        /// <summary>
        /// Next has no default target: a transition handler must navigate. When it does, the page
        /// now current gets a back link to the page that was current before the click.
        /// </summary>
        void Next_Button_Clicked(object sender, RoutedEventArgs e)
        {
            Goto_Direction = WizardDirection.Forward;
            PageInfo prev = Current_Page;
            if (!Fire_Transition_Event(WizardTransitionType.Next))
            {
                MessageWindow.Do_Show_Error_Dialog("Page logic indicates no next page!", "Next Page Error", "");
            }
            else
            {
                Current_Page.Next_Page = prev;
            }
            Goto_Direction = null;
        }
        /// <summary>
        /// An unhandled Finish completes the wizard with the Finish hint, which sets a dialog
        /// result of true.
        /// </summary>
        void Finish_Button_Clicked(object sender, RoutedEventArgs e)
        {
            if (!Fire_Transition_Event(WizardTransitionType.Finish))
            {
                Signal_Complete(WizardExitHint.Finish);
            }
        }
        /// <summary>
        /// An unhandled Close also completes with the Finish hint, not Cancel.
        /// </summary>
        void Close_Button_Clicked(object sender, RoutedEventArgs e)
        {
            if (!Fire_Transition_Event(WizardTransitionType.Close))
            {
                Signal_Complete(WizardExitHint.Finish);
            }
        }
        /// <summary>
        /// The engine's override is asked first and the current page only when the engine declines;
        /// an error dialog appears when both decline.
        /// </summary>
        void Copy_To_Clipboard_Button_Clicked(object sender, RoutedEventArgs e)
        {
            bool accepted = Copy_To_Clipboard_Clicked();
            if (!accepted)
                accepted = Current_Page.Page_Control.Value.Copy_To_Clipboard_Clicked();

            if (!accepted)
            {
                MessageWindow.Do_Show_Error_Dialog("No provision for copying to clipboard.", "Copy Error", "");
            }
        }
        void Cancel_Button_Clicked(object sender, RoutedEventArgs e)
        {
            if (!Fire_Transition_Event(WizardTransitionType.Cancel))
            {
                Signal_Complete(WizardExitHint.Cancel);
            }
        }
        /// <summary>
        /// An unhandled click, or a sender that the button bar cannot map to an ID, ends in an
        /// error dialog.
        /// </summary>
        void Custom_Button_Clicked(object sender, RoutedEventArgs e)
        {
            bool accepted = false;

            WizardButtonID? id = mButtonControl.Find_ID_From_UI_Element((Button)sender);
            if (id != null)
            {
                accepted = Custom_Clicked((WizardButtonID)id);
                if (!accepted)
                    accepted = Current_Page.Page_Control.Value.Custom_Clicked((WizardButtonID)id);
            }

            if (!accepted)
            {
                MessageWindow.Do_Show_Error_Dialog("Custom button delegate not overridden.", "Customization Error", "");
            }
        }
        #endregion

        #region Routines to Override: Page Flow
        /// <summary>
        /// Cached mode reads the flag stored by the last Update_Page_Order_Now; otherwise the flow
        /// is peeked again, and First throws if the page is not in it.
        /// </summary>
        protected bool Is_Page_Navigable(TPageID page_id, bool cached_flow_ok)
        {
            bool navigable = Page_Information[page_id].Navigable;
            if (!cached_flow_ok)
            {
                navigable = Peek_Page_Order().Where(info => info.PageID.Equals(page_id)).First().PageNavigable;
            }
            return navigable;
        }
        /// <summary>
        /// Cached mode sorts applicable pages by their stored order; uncached mode re-runs
        /// Peek_Page_Order and keeps its sequence.
        /// </summary>
        protected IEnumerable<TPageID> Get_Page_Flow(bool cached_flow_ok)
        {
            IEnumerable<TPageID> result = Page_Information.Values.Where(info => info.Applicable).OrderBy(info => info.Page_Order).Select(info => info.ID);

            if (!cached_flow_ok)
            {
                result = Peek_Page_Order().Where(info => info.PageApplicable).Select(info => info.PageID);
            }

            return result;
        }
        protected void Invalidate_Page_Order()
        {
            Update_Page_Order_Now();
        }
        /// <summary>
        /// Each entry's position in the peeked sequence becomes its Page_Order; for flow A, C, B
        /// this stores 0, 1, 2 on A, C, B. Pages the sequence omits keep their earlier order and
        /// flags.
        /// </summary>
        void Update_Page_Order_Now()
        {
            List<TPageID> missing = new List<TPageID>(EnumHelper.Values<TPageID>());

            uint flow_index = 0;
            foreach (WizardPageFlowInfo<TPageID> info in Peek_Page_Order())
            {
                missing.Remove(info.PageID);
                Page_Information[info.PageID].Update_Flow_Info(flow_index, info);

                flow_index++;
            }
        }
        /// <summary>
        /// Default flow is every TPageID value in EnumHelper.Values order, all applicable and
        /// navigable; subclasses override this to skip or reorder pages.
        /// </summary>
        protected virtual IEnumerable<WizardPageFlowInfo<TPageID>> Peek_Page_Order()
        {
            return EnumHelper.Values<TPageID>().Select(id => Create_PageFlowInfo(id, true, true));
        }
        public static WizardPageFlowInfo<TPageID> Create_PageFlowInfo(TPageID page_id, bool applicable, bool navigable)
        {
            return new WizardPageFlowInfo<TPageID>(page_id, applicable, navigable);
        }
        /// <summary>
        /// Result follows flow order and keeps only visited pages; historical visits count only
        /// when requested.
        /// </summary>
        protected IEnumerable<TPageID> Get_Visited_Pages(bool cached_flow_ok, bool include_historical_visits)
        {
            IEnumerable<TPageID> flow = Get_Page_Flow(cached_flow_ok);
            IEnumerable<TPageID> visits = Page_Information.Where(kv => kv.Value.Visited_Presently || (include_historical_visits && kv.Value.Visited_Ever)).Select(kv => kv.Key);
            return flow.Intersect(visits);
        }
        #endregion

        #region Routines to Override: Miscellaneous/Misc
        /// <summary>
        /// Never forces creation: returns null when the page's control has not been built yet or is
        /// not a T.
        /// </summary>
        protected T Get_Page_Control<T>(TPageID page_id) where T : WizardPageControl
        {
            T result = null;
            Lazy<WizardPageControl> lazy = Page_Information[page_id].Page_Control;
            if (lazy.IsValueCreated)
            {
                result = lazy.Value as T;
            }
            return result;
        }
        /// <summary>
        /// Throws NotSupportedException when the cached flow has no applicable pages.
        /// </summary>
        protected virtual void On_Reveal()
        {
            TPageID[] flow = Get_Page_Flow(true).ToArray();
            if (flow.Any())
            {
                Goto(flow.First());
            }
            else
            {
                throw new NotSupportedException("WizardEngine.Get_Page_Flow() returned no pages.");
            }
        }
        /// <summary>
        /// The dialog result is set only for windows opened through Show_Dialog, true for Finish
        /// and false otherwise. The Completed event fires before the On_Completed hook.
        /// </summary>
        protected void Signal_Complete(WizardExitHint hint)
        {
            if (Host_Window != null)
            {
                if (mShow_As_Dialog)
                {
                    Host_Window.DialogResult = hint == WizardExitHint.Finish;
                }
            }

            WizardCompletedEvent handler = Completed;
            if (handler != null) { handler(this, hint); }

            On_Completed(hint);
        }
        protected virtual void On_Completed(WizardExitHint hint) { }
        protected virtual bool Copy_To_Clipboard_Clicked() { return false; }
        protected virtual bool Custom_Clicked(WizardButtonID button_id) { return false; }
        protected virtual void Before_Shown()
        {
            // Marks the engine initialized so Goto does not run this again.
            mInit = true;

            ///Song and dance to create and arrange page order the first time
            Update_Page_Order_Now();
        }
        /// <summary>
        /// The current page gets first refusal; the engine's On_Transition is called only when the
        /// page returns false. A true result means the transition was handled.
        /// </summary>
        bool Fire_Transition_Event(WizardTransitionType t)
        {
            return Current_Page.Page_Control.Value.On_Transition(t) || On_Transition(t);
        }
        protected virtual bool On_Transition(WizardTransitionType transition_type) { return false; }
        protected virtual WizardPageControl Create_Page_Control(TPageID page_id) { return WPF.Misc.Form_Factory.New_Form_By_ID_Type<TPageID, WizardPageControl>(page_id); }
        protected virtual IEnumerable<TPageID> Alternate_Banner_Pages { get { return Enumerable.Empty<TPageID>(); } }
        /// <summary>
        /// Hides every button, then enables Cancel, so a page shows only the buttons it turns on.
        /// </summary>
        protected virtual void Set_Default_Button_States()
        {
            foreach (WizardButtonID id in EnumHelper.Values<WizardButtonID>())
            {
                this[id] = WizardButtonState.Hidden;
            }

            this[WizardButtonID.Cancel] = WizardButtonState.Enabled;
        }
        protected virtual void Refresh_Custom_Button_States() { }
        protected void Mark_Page_As_Visited(TPageID page_id, bool historically, bool presently)
        {
            Page_Information[page_id].Mark_Visit(historically, presently);
        }
        protected virtual bool Is_Dismissable() { return true; }
        /// <summary>
        /// Intersect keeps the flow's order and drops pages outside it. With flow A, B, C, from C
        /// to A yields commons {A, C}; C is not first, giving -1. If either page is missing,
        /// commons has fewer than two entries and the result stays null.
        /// </summary>
        protected int? Compare_Page_Positions(TPageID from, TPageID to, bool cached_flow_ok)
        {
            int? diff = null;
            if (from.Equals(to))
            {
                diff = 0;
            }
            else
            {
                IEnumerable<TPageID> order = Get_Page_Flow(cached_flow_ok);
                TPageID[] pair = new TPageID[] { from, to };
                TPageID[] commons = order.Intersect(pair).ToArray();
                if (commons.Length == pair.Length)
                {
                    diff = from.Equals(commons.First()) ? 1 : -1;
                }
            }
            return diff;
        }
        #endregion

        #region Data Members
        WizardDirection? mGoto_Direction;
        PageInfo mCurrent;
        bool mInit;
        bool mShow_As_Dialog;
        /// <summary>
        /// True from the start of a Goto until the page's Loaded handler runs; while set, button
        /// writes are queued rather than applied.
        /// </summary>
        bool mIn_Goto;
        WizardShowPageMode mLast_Show_Mode;
        readonly IWizardControl mWizard_Control;
        readonly WizardButtonsControl mButtonControl;
        string mHeader;
        readonly Dictionary<TPageID, PageInfo> Page_Information;
        /// <summary>
        /// Button states written during a Goto, replayed and cleared once the page has loaded; a
        /// later write to the same button overwrites an earlier one.
        /// </summary>
        readonly Dictionary<WizardButtonID, WizardButtonState> mButton_States_To_Apply_On_Reveal;
        readonly protected bool Prefer_Dashboard_Style_Reveal;

        int mGoto_Nesting_Level;
        #endregion
    }
}
