/*
 * Drives the page flow of a design wizard. It decides which pages exist and which are shown from
 * the current mode data, sets the Previous and Finish buttons, and takes a background brush from
 * the current page. CBProWizardEngineData holds the mutable choices: Set_Design_Mode and Set_Data
 * write them, and Peek_Page_Order reads them each time the order is enumerated, so the shown pages
 * follow those values. Set_Default_Button_States uses the shown flow to find the first page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using WpfPageTransitions;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard
{
	/// <summary>
	/// Wizard engine for the design-through-estimate part of the wizard.
	/// </summary>
    public class CBProWizardEngine : PageListWizardEngine<CBProWizardPageID>, IBrushProvider
    {
		#region Nested Class CBProWizardEngineData

		/// <summary>
		/// POD for mutable wizard data.
		/// </summary>
		public class CBProWizardEngineData
		{
			#region Fields

			/// <summary>
			/// Chooses which branch of pages Peek_Page_Order shows: NewDesign, Import or Sample.
			/// </summary>
			private WizardDesignMode m_Design_Mode;
			/// <summary>
			/// Null when no application or function has been chosen; Set_Data writes both this and
			/// the function ID together.
			/// </summary>
			private TimingApplicationID? m_Application_Id;
			private TimingFunctionID? m_Function_Id;
			/// <summary>
			/// Picks whether Oscillators or PCIe is shown within the NewDesign or Sample branch;
			/// any other value shows neither.
			/// </summary>
			private WizardCustomCreatePageMode m_Custom_Create_Mode;
			private PartID m_Import_Target_Part_ID;

			#endregion

			/// <summary>
			/// Default constructor.
			/// </summary>
			public CBProWizardEngineData()
			{
				// n/a
			}

			#region Properties

			/// <summary>
			/// The setters are internal, so code outside this assembly can read these values but
			/// cannot change them.
			/// </summary>
			public WizardDesignMode Design_Mode
			{
				get { return m_Design_Mode; }
				internal set { m_Design_Mode = value; }
			}

			public TimingApplicationID? Application_Id
			{
				get { return m_Application_Id; }
				internal set { m_Application_Id = value; }
			}

			public TimingFunctionID? Function_Id
			{
				get { return m_Function_Id; }
				internal set { m_Function_Id = value; }
			}

			public WizardCustomCreatePageMode Custom_Create_Mode
			{
				get { return m_Custom_Create_Mode; }
				internal set { m_Custom_Create_Mode = value; }
			}

			public PartID Import_Target_Part_ID
			{
				get { return m_Import_Target_Part_ID; }
				internal set { m_Import_Target_Part_ID = value; }
			}

			/// <summary>
			/// Looked up in the global TimingDeviceGlobals.Parts collection on every read, keyed by
			/// Import_Target_Part_ID; nothing is cached here.
			/// </summary>
			public Part Import_Target_Part
			{
				get { return TimingDeviceGlobals.Parts[Import_Target_Part_ID]; }
			}

			/// <summary>The wizard's window titles.</summary>
			public CBProWizardLanguage Language { get; } = new CBProWizardLanguage();

			#endregion

		}

		#endregion

		#region Fields

		/// <summary>
		/// Data values.
		/// </summary>
		public readonly CBProWizardEngineData Data;

		/// <summary>The wizard's window title (Data.Language).</summary>
		public string Wizard_Title { get { return Data.Language.App_Wizard; } }

        private readonly PartWizardEngineOptions m_Options;

        /// <summary>
        /// Set to true in the constructor and, being readonly, never changed, so the background
        /// brush lookup always runs.
        /// </summary>
        private readonly bool m_Is_Mainline_Wizard;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="host">The wizard control to assign to.</param>
        /// <param name="opts">Options object from wizard startup.</param>
        public CBProWizardEngine(IWizardControl host, PartWizardEngineOptions opts) : base(host, false)
        {
            m_Options = opts;

            // Data is created here, so it is never null after construction; being readonly, the
            // same instance is kept while its properties change.
            Data = new CBProWizardEngineData();

            m_Is_Mainline_Wizard = true;
        }

        public override PageTransitionType Default_Page_Transition_Type
        {
            get { return PageTransitionType.Fade; }
        }

        /// <summary>
        /// Pages shown with the alternate banner.
        /// </summary>
        protected override IEnumerable<CBProWizardPageID> Alternate_Banner_Pages
        {
            get
            {
                // Only these three IDs are listed; the iterator produces them again on each
                // enumeration.
                yield return CBProWizardPageID.Welcome;
                yield return CBProWizardPageID.NewDesignApplication;
                yield return CBProWizardPageID.SelectSampleApplication;
            }
        }

        static public void Edit_Design_Modally(CBProEmbeddedData opts)
        {
        }

        public void Set_Design_Mode(WizardDesignMode mode)
        {
            Data.Design_Mode = mode;
        }

        /// <summary>
        /// Both values are overwritten, so passing null for either clears an earlier choice.
        /// </summary>
        public void Set_Data(TimingApplicationID? app, TimingFunctionID? func)
        {
            Data.Application_Id = app;
            Data.Function_Id = func;
        }

        /// <summary>
        /// Peek page order.
        /// </summary>
        /// <summary>A page of the flow, shown or not (every page here has the banner; Alternate_Banner_Pages names the other banner).</summary>
        static new WizardPageFlowInfo<CBProWizardPageID> Create_PageFlowInfo(CBProWizardPageID page_id, bool has_banner, bool is_visible)
        {
            // Calls the base factory with page_id, is_visible and a constant true; the has_banner
            // value given at each call site is not passed on.
            return WizardEngine<CBProWizardPageID>.Create_PageFlowInfo(page_id, is_visible, true);
        }

        /// <summary>The pages of the flow in order: the shown ones, or all of them.</summary>
        new IEnumerable<CBProWizardPageID> Get_Page_Flow(bool include_invisible)
        {
            // With include_invisible, every ID yielded by Peek_Page_Order is returned in order,
            // hidden or not, so Oscillators and PCIe each appear twice; otherwise the base flow is
            // used.
            return include_invisible ? Peek_Page_Order().Select(info => info.Page_ID) : base.Get_Page_Flow(false);
        }

        protected override IEnumerable<WizardPageFlowInfo<CBProWizardPageID>> Peek_Page_Order()
        {
            // Mode is read once when enumeration starts, while Custom_Create_Mode is read again at
            // each step. Example: NewDesign with OSC shows Welcome, NewDesignApplication,
            // Oscillators, NewDesignDevice; Sample with PCIe shows Welcome,
            // SelectSampleApplication, PCIe, SelectSampleDesign; Import shows Welcome,
            // ImportDesignSelectDevice, ImportDesignSelectFile.
            WizardDesignMode mode = Data.Design_Mode;

            // Welcome is visible in every mode.
            yield return Create_PageFlowInfo(CBProWizardPageID.Welcome, has_banner: true, is_visible: true);

            yield return Create_PageFlowInfo(CBProWizardPageID.NewDesignApplication, has_banner: true, is_visible: mode == WizardDesignMode.NewDesign);

            // Oscillators and PCIe are each listed twice, once per branch. At most one of the four
            // entries can be visible, because the mode tests exclude each other and so do the OSC
            // and PCIe tests.
            yield return Create_PageFlowInfo(CBProWizardPageID.Oscillators, has_banner: true,
                                                 is_visible: mode == WizardDesignMode.NewDesign && Data.Custom_Create_Mode == WizardCustomCreatePageMode.OSC);

            yield return Create_PageFlowInfo(CBProWizardPageID.PCIe, has_banner: true,
                                                 is_visible: mode == WizardDesignMode.NewDesign && Data.Custom_Create_Mode == WizardCustomCreatePageMode.PCIe);

            yield return Create_PageFlowInfo(CBProWizardPageID.NewDesignDevice, has_banner: true, is_visible: mode == WizardDesignMode.NewDesign);

            yield return Create_PageFlowInfo(CBProWizardPageID.ImportDesignSelectDevice, has_banner: true, is_visible: mode == WizardDesignMode.Import);

            yield return Create_PageFlowInfo(CBProWizardPageID.ImportDesignSelectFile, has_banner: true, is_visible: mode == WizardDesignMode.Import);

            yield return Create_PageFlowInfo(CBProWizardPageID.SelectSampleApplication, has_banner: true, is_visible: mode == WizardDesignMode.Sample);

            yield return Create_PageFlowInfo(CBProWizardPageID.Oscillators, has_banner: true,
                                                 is_visible: mode == WizardDesignMode.Sample && Data.Custom_Create_Mode == WizardCustomCreatePageMode.OSC);

            yield return Create_PageFlowInfo(CBProWizardPageID.PCIe, has_banner: true,
                                                 is_visible: mode == WizardDesignMode.Sample && Data.Custom_Create_Mode == WizardCustomCreatePageMode.PCIe);

            yield return Create_PageFlowInfo(CBProWizardPageID.SelectSampleDesign, has_banner: true, is_visible: mode == WizardDesignMode.Sample);
        }

        protected override void Set_Default_Button_States()
        {
            base.Set_Default_Button_States();

            // The base defaults are applied first and then overridden, so Finish ends up hidden on
            // every page; reversing the order would lose this.
            this[WizardButtonID.Finish] = WizardButtonState.Hidden;

            WizardButtonState prev_state = WizardButtonState.Enabled;
            // First() throws on an empty sequence; Welcome is yielded as visible in every mode.
            CBProWizardPageID first = this.Get_Page_Flow(include_invisible: false).First();

            // Previous is disabled only on the first shown page and enabled on every later one.
            if (first.Equals(this.Current_Page_ID))
                prev_state = WizardButtonState.Disabled;

            this[WizardButtonID.Previous] = prev_state;
        }

        Brush IBrushProvider.BackgroundBrush
        {
            get
            {
                // Stays null when the current page control does not provide a brush.
                Brush rval = null;

                if (m_Is_Mainline_Wizard)
                {
                    // The as cast yields null for a page control that is null or lacks
                    // IBrushProvider, and the check below handles that case.
                    IBrushProvider p = Get_Page_Control<WizardPageControl>(this.Current_Page_ID) as IBrushProvider;

                    if (p != null)
                        rval = p.BackgroundBrush;
                }

                return rval;
            }
        }
    }
}
