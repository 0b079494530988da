/*
 * Drives a part design wizard. It sends page navigation through the family wizard helper, shows a
 * dashboard at the ends of the page flow, and keeps the design's save, write and frequency-plan
 * state in line with edits and with attached evaluation boards. Design events become UpdateType
 * requests queued with a delay on AggRes instances, and for design updates a Completed handler
 * picks the winning request of a group. A plan calculation computes the plan on a clone of the
 * design, copies the plan back and finishes on the UI thread through the bridge. Device events
 * re-scan the family and programmer APIs to choose a compatible board and refresh the Write
 * button. The nested PartWizardData holds per-session flags whose setters call back into the
 * engine, and Release_Resources stops the queues and detaches the handlers that the constructor
 * attached.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.IO;
using System.Windows.Controls;
using System.Threading;
using System.IO;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using HtmlUtils = A.HtmlText;

namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
	public partial class PartWizardEngineCore<TDesign, TAPI, TPageID> : PageListWizardEngine<TPageID>, IPartWizardEngine<TDesign, TAPI, TPageID>, IDisposable
			where TDesign : ISingleDeviceDesignWithPlan
			where TAPI : class, ICommonDeviceAPI1
        where TPageID : struct
	{
        #region Structs

        /// <summary>
        /// Event payload that carries a single TimingDevice.
        /// </summary>
        public class DeviceOtherProjectDataLoadedEventArgs : EventArgs
        {
            public TimingDevice Device;
        }

        #endregion
        #region Events

        public event EventHandler DeviceStateChange;
        public event EventHandler DesignNeedsSaveChange;
        public event EventHandler DesignNeedsWriteChange;
        public event Func<Control> DashboardRequested;
		public event Action<string> DesignStatusTextChange;

		#endregion
		#region Public Member Data

		/// <summary>
		/// Falls back to default(TDesign) only while wzData is null, which can happen during
		/// construction before wzData is assigned.
		/// </summary>
		public TDesign Design => Wizard_Data != null ? wzData.Design : default(TDesign);
		ISingleDeviceDesignWithPlan IPartWizardEngine.Design_Common => Design;
		public DeviceState Device => DeviceState;

		public WizardButtonID Write_To_EVB_Button_ID => (WizardButtonID) 0x10020;

		public IPartWizardData Wizard_Data => wzData;
		readonly PartWizardData wzData;
		/// <summary>
		/// Set once the dashboard has been shown and never cleared again by this class.
		/// </summary>
		public bool Visited_Dashboard { get; private set; }
		public readonly PartFamilyID Family_ID;
		public readonly PartFamilyWizardHelper<TDesign, TAPI, TPageID> Wizard_Helper;

		#endregion
		#region Private/Protected Member Data

		/// <summary>
		/// The total number of configure steps, used with Current_Configure_Step in the header caption.
		/// </summary>
		uint Configure_Step_Count => (uint) Get_Page_Flow(false).Count(Is_Configure_Step);
		/// <summary>
		/// The 1-based index of the current page among configure steps. For example, with
		/// flow [Intro, A, B] and current page B it returns 2. It returns 0 when the current page
		/// is not in the flow.
		/// </summary>
		uint Current_Configure_Step
		{
			get
            {
                // Counts configure steps up to and including the current page, so intro pages in
                // front of it do not raise the number.
                uint step = 0;
                foreach (TPageID id in Get_Page_Flow(false))
				{
					if(Is_Configure_Step(id))
						step++;
					if(id.Equals(Current_Page_ID))
						return step;
				}
				return 0; //intro page
			}
		}

        public IPartWizardWindow Wizard_Window => Wizard_Control as IPartWizardWindow;

		IPartFamilyWizardHelper IPartWizardEngine.Wizard_Helper => Wizard_Helper;
		/// <summary>
		/// Counter rather than flag, so nested Recalc_Freq_Plan_After_Action calls only re-enable
		/// queuing when the outermost call decrements back to zero.
		/// </summary>
		int _Ignore_Design_Update_Requests = 0;

        static WizardButtonID OK_Button_ID;
        /// <summary>
        /// Records the UpdateType most recently passed to gotoDesignUpdate.
        /// </summary>
        UpdateType OK_Button_Action_Type;
        /// <summary>
        /// Latest-wins queue for plan calculations and DRC runs; Design_Updater_Completed chooses
        /// which queued request of a group runs.
        /// </summary>
        readonly AggRes DesignUpdater;
        readonly AggRes LabelUpdater;
        readonly AggRes StatusUpdater, PowerUpdater;
		public override WpfPageTransitions.PageTransitionType Default_Page_Transition_Type => WpfPageTransitions.PageTransitionType.Fade;
		readonly DeviceState DeviceState;

		readonly PartWizardBridgeCore bridge;
		readonly PartWizardEngineOptions opts;
		/// <summary>
		/// True from the point a dashboard is shown until the next Goto.
		/// </summary>
		public bool Dashboard_Active { get; private set; }
		public CBProEmbeddedData Embedded => opts.Embedded;
		public int Ignore_Design_Update_Requests
		{
			get { return _Ignore_Design_Update_Requests; }
			set { _Ignore_Design_Update_Requests = value; }
		}
		/// <summary>
		/// True only when embedded editing is enabled and its mode is Profile.
		/// </summary>
		public bool Is_Profile => Embedded.Enabled && Embedded.Opts.Mode == CBProModalDesignEditorMode.Profile;
		public bool Is_AccuTime => Family_ID == PartFamilyID.Si549;
        /// <summary>
        /// Metapart description of the design, used as the subtitle when the wizard is not
        /// embedded.
        /// </summary>
        string Default_Subtitle => string.Format("{0}", Design.Description(DescriptionMode.MetaPart));
        #endregion
        #region Constructor(s)

		/// <summary>
		/// The base flag is true for every design mode except NewDesign. opts must be stored before
		/// PartWizardData is built, because its Needs_Save setter reads Embedded through this
		/// engine.
		/// </summary>
		public PartWizardEngineCore(IWizardControl host, TDesign design, PartWizardBridgeCore bridge, PartWizardEngineOptions opts)
			: base(host, opts.Wizard_Design_Mode != WizardDesignMode.NewDesign)
		{
			Visited_Dashboard = false;
			Family_ID = design.Family_ID;
			this.bridge = bridge;
			this.opts = opts;

			// needs_write is passed as true, so a freshly opened wizard starts out as not yet
			// written to a board.
			wzData = new PartWizardData(this, design, this.opts.Project_Filename_To_Open, this.opts.Wizard_Design_Mode, true);
            CBProUIUtils.Wizard_Added(wzData);
            // The family UI service builds the helper from this engine; the cast fails if that
            // service returns a helper for different type arguments.
            Wizard_Helper = (PartFamilyWizardHelper<TDesign, TAPI, TPageID>) PartFamilyUIServices.Service(Family_ID).Create_Wizard_Helper(this);
            // The write button exists from the start but stays hidden until
            // Refresh_Write_Button_State finds a usable device and design.
            Set_Custom_Button(Write_To_EVB_Button_ID, "Write Design to EVB", 100d, WizardButtonState.Hidden, "");

            const string pre = "CBProWizardEngine-";
            // All four queues capture the SynchronizationContext current at construction time.
            DesignUpdater = new AggRes(pre + "Design-Updater", AggRes.ExecMode.LatestWinsDelayed, false, SynchronizationContext.Current);
            DesignUpdater.Completed += Design_Updater_Completed;
            LabelUpdater = new AggRes(pre + "Label-Updater", AggRes.ExecMode.RunAll, false, SynchronizationContext.Current);
            StatusUpdater = new AggRes(pre + "Status-Updater", AggRes.ExecMode.RunAll, false, SynchronizationContext.Current);
            PowerUpdater = new AggRes(pre + "Power-Updater", AggRes.ExecMode.RunAll, false, SynchronizationContext.Current);
            // Starts as NoEVB, and the following Refresh_Device_State immediately re-scans
            // attached APIs. Because StatusUpdater already exists here, that scan can queue a
            // button refresh.
            DeviceState = new DeviceState(DeviceStateID.NoEVB);
            Refresh_Device_State();
            // Static events: they keep this instance reachable until Release_Resources detaches
            // them.
            MasterDeviceAPIFactory.DeviceChange += Device_APIs_Changed;
            CommonDeviceAPI1.DeviceNVMReload += Device_APIs_Device_Reloaded;
            this.bridge.Application_Preferences.PropertyChanged += Prefs_Changed;
        }

        #endregion

        #region Methods

        #region Called by Page Controls

        protected override IEnumerable<WizardPageFlowInfo<TPageID>> Peek_Page_Order()
		{
			return Wizard_Helper.Peek_Page_Order();
		}
		/// <summary>
		/// Returns the base direction for the page token. When that is 0 (same page) and both the
		/// step and the wizard carry PLL tags, the tags are compared as ints. For example, step tag
		/// 3 against current tag 1 gives Sign(1) = 1, forward; null means no step was given.
		/// </summary>
		public int? Simulate_Goto(PartWizardStepInfo step)
		{
			int? direction = null;
			if(step != null)
			{
                direction = base.Simulate_Goto(step.Page_ID_Token);
				if(direction == 0 && step.PLL_Tag != null)
				{
					if(wzData.PLL_Tag != null)
                    {
                        int target_tag = (int)step.PLL_Tag;
                        direction = Math.Sign(target_tag.CompareTo((int) wzData.PLL_Tag));
                    }
				}
			}
			return direction;
		}

		/// <summary>
		/// Jumps to the first page of the flow that is not an intro page and flags that editing of
		/// an existing file has begun. Throws if the flow holds only intro pages.
		/// </summary>
		public void Goto_First_Configure_Page()
		{
			foreach(var page in Get_Page_Flow(false))
			{
				if(Is_Configure_Step(page))
				{
					wzData.Edit_Of_Existing_File_Started = true;
					Goto(page);
					return;
				}
			}
            throw new Exception("Wizard has no configure pages!");
		}

		/// <summary>
		/// Ignored while a plan calculation is running; that check also shows the busy indicator.
		/// Visited pages are stored in the design before moving, so the record includes the page
		/// being left.
		/// </summary>
		public async override void Goto(TPageID page_id)
		{
			if(Freq_Plan_Is_Currently_Being_Generated())
				return;

			Set_Wizard_Pages_Visited();

			// Forward and Back moves go through the helper so it can step through per-PLL pages; a
			// direct jump uses the base navigation.
			WizardDirection? direction = Goto_Direction;
			if(direction == WizardDirection.Forward)
				Wizard_Helper.Next(page_id);
			else if(direction == WizardDirection.Back)
                Wizard_Helper.Prev(page_id);
			else
				base.Goto(page_id);

			// Configure pages run a DRC and show the status area; intro pages hide it. The status
			// visibility is set only after the awaited DRC finishes.
			Visibility status_vis = Visibility.Hidden;
			if(Page_Uses_DRC_Results_Visualizer(page_id))
			{
				status_vis = Visibility.Visible;
                await bridge.Run_DRC(false);
			}
			bridge.Set_Status_Visibility(status_vis);
            Dashboard_Active = false;
		}

		bool Page_Uses_DRC_Results_Visualizer(TPageID page_id)
		{
			return Is_Configure_Step(page_id);
		}
		#endregion

		#region Design Update/Save/AccessEvents
		/// <summary>
		/// Action_Mode is stored before the busy check, so the mode is recorded even when the
		/// request is dropped during a plan calculation. Throws BrokenLogicException when no
		/// dashboard handler is attached.
		/// </summary>
		async public void Show_Dashboard(WizardActionMode action_mode)
		{
            wzData.Action_Mode = action_mode;
			//only digest the request if no plan calculation is currently running
			if(Freq_Plan_Is_Currently_Being_Generated())
				return;
			if(DashboardRequested != null)
			{
				// Helper hooks bracket the whole sequence: the header is set and the handler
				// supplies the dashboard control before the awaited DRC and the status area are
				// shown.
				Wizard_Helper.Before_Dashboard_Shown(action_mode);
                string subtitle = Embedded.Enabled ? Embedded.Opts.Subtitle : Default_Subtitle;
				string title = Design.Meta.Type_Label + " Dashboard";
                Set_Header(title, subtitle);
				var outer = DashboardRequested();
				Visited_Dashboard = true;
                Dashboard_Active = true;
				// After finishing an edit pass, the visited-page record is refreshed here because
				// no Goto happens on the way to the dashboard.
				if(wzData.Action_Mode == WizardActionMode.EditFinished)
					Set_Wizard_Pages_Visited();
				Design.Wizard_Dashboard_Visited = true;
                await bridge.Run_DRC(true);
				bridge.Set_Status_Visibility(Visibility.Visible);
				Wizard_Helper.After_Dashboard_Shown(action_mode);
			}
			else
				throw new BrokenLogicException("No handler for Dashboard_Requested");
		}
		public void Set_Wizard_Pages_Visited()
		{
			var tpId = Design;
			// Stores only configure pages, joined with commas, into the design so the visited set
			// travels with the saved project.
			var visited = Get_Visited_Pages(true, true).Where(Is_Configure_Step);
			tpId.Wizard_Pages_Visited = visited.Join(",");
		}

		/// <summary>
		/// On success the design is marked as written and the write time is stamped; on failure
		/// both stay unchanged.
		/// </summary>
		public async Task<bool> Write_Design_To_EVB(ISingleDeviceDesignWithPlan design, ICommonDeviceAPI1 api)
		{
			bool wrote_ok = await bridge.Write_Design_To_EVB(design, api);
			if(wrote_ok)
			{
				wzData.Needs_Write = false;
				wzData.When_Last_Written = DateTime.Now;
			}

			return wrote_ok;
        }

		/// <summary>
		/// Both shorter overloads target the currently selected device API.
		/// </summary>
		async public Task<bool> Write_Design_To_EVB()
		{
			return await Write_Design_To_EVB(Design, Device.API);
		}
		async public Task<bool> Write_Design_To_EVB(ISingleDeviceDesignWithPlan design)
		{
			return await Write_Design_To_EVB(design, Device.API);
		}

		/// <summary>
		/// Returns true at once when nothing needs saving. When there are unsaved changes and
		/// prompt_to_save is false, it returns false without asking.
		/// </summary>
		public bool Allow_Design_Change(bool prompt_to_save)
		{
			bool allow = true;
            bool need_save = wzData.Needs_Save;
            if(need_save)
			{
				allow = false;
				if(prompt_to_save)
				{
					if(Embedded.Enabled)
					{
                        // Embedded case with prompting and cancel allowed: Yes continues and keeps
                        // the changes, No continues and marks the embedded result as cancelled,
                        // Cancel blocks the change.
                        if (Embedded.Prompt_For_Window_Close && Embedded.Opts.Allow_Cancel)
						{
							var result = MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.YesNoCancel
																	, DialogPictureID.Warning
																	, $"Embedded {Embedded.Opts.Design_Description} design in\r\n{Embedded.Opts.Parent_Container}\r\nhas been modified."
																	, "Save Changes?"
																	, "");
							switch(result)
							{
								case MessageWindow.ResultID.Yes:
									allow = true;
                                    Embedded.Result.Cancelled = false;
                                    break;
								case MessageWindow.ResultID.No:
                                    allow = true;
                                    Embedded.Result.Cancelled = true;
                                    break;
								case MessageWindow.ResultID.Cancel:
                                    allow = false;
                                    break;
								default:
									throw new Exception("Unexpected MessageWindow.ResultID!");
							}
						}
						else
						{
                            // Embedded without a prompt always lets the change through and reports
                            // the edit as kept.
                            allow = true;
                            Embedded.Result.Cancelled = false;
                        }
                    }
					else
					{
						var result = MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.YesNoCancel
																, DialogPictureID.Warning
																, $"Save changes to {wzData.Part_ID} design and continue with EVB Detection?"
																, "Save Changes?"
																, "");
						switch(result)
						{
							case MessageWindow.ResultID.Yes:
								// Yes saves first, and the change is allowed only if the save
								// returned Saved; a cancelled or failed save blocks it.
								allow = Save_Design(false).Result == SaveProjectResultID.Saved;
								break;
							case MessageWindow.ResultID.No:
								allow = true;
								break;
							case MessageWindow.ResultID.Cancel:
								allow = false;
								break;
							default:
								throw new Exception("Unexpected MessageWindow.ResultID!");
						}
					}
				}
			}
			return allow;
		}

		public void Dispose()
		{
			Release_Resources();
		}

		/// <summary>The design goes to the attached device when that device takes it and the plan holds (may throw: the caller disables the button then).</summary>
		public bool Enable_Write_To_EVB_Button => Device.API != null && Design != null && bridge.Plan_Exception == null
			&& Design.Is_Device_Compatible_For_DUT_Write((IDUTEVBDeviceAPI) Device.API);

		/// <summary>
		/// The state is worked out on the calling thread; only applying it to the button is
		/// marshalled to the UI thread. Master designs and a missing device, design or API hide the
		/// button.
		/// </summary>
		void Refresh_Write_Button_State()
		{
			WizardButtonState state;
			if(wzData == null || Design == null || Device == null || Device.API == null)
				state = WizardButtonState.Hidden;
			else if(Design.Is_Master)
				state = WizardButtonState.Hidden;
			else
			{
				try
				{
					// Enable_Write_To_EVB_Button can throw from the compatibility check, so any
					// exception is logged and turns into Disabled rather than escaping.
					state = Enable_Write_To_EVB_Button ? WizardButtonState.Enabled : WizardButtonState.Disabled;
				}
				catch(Exception ex)
				{
					EVBLog.More(ex, "Unable to determine the Write to EVB button state");
					state = WizardButtonState.Disabled;
				}
			}
			UIUtils.Run_On_UI_Thread_Async(() =>
			{
				if(state != WizardButtonState.Hidden)
				{
					// Device is read again inside the UI callback, so the label reflects the board
					// attached when the callback runs. A programming board gets the programmer
					// wording.
					var device = Device;
					bool is_programmer = device != null && ((IDeviceAPI) device.API)?.Board_Type == BoardTypeID.Programming;
					string label = is_programmer ? "Write Design to Programmer" : "Write Design to EVB";
					Set_Custom_Button(Write_To_EVB_Button_ID, label, double.NaN, state, "");
					return;
				}
				// Hidden is applied through the indexer alone, leaving the label as last set.
				this[Write_To_EVB_Button_ID] = WizardButtonState.Hidden;
			});
		}

		/// <summary>
		/// Completes the wizard with the given hint only when Allow_Design_Change (with a prompt)
		/// permits it; returns whether that happened.
		/// </summary>
		public bool Attempt_Return_To_Intro(WizardExitHint hint)
		{
			bool returned = false;
			if(Allow_Design_Change(true))
			{
				returned = true;
				Signal_Complete(hint);
			}
			return returned;
		}
        #endregion
		#region Design Led Page Order Management

		bool Is_Per_PLL_Page(TPageID page_id)
		{
			return Wizard_Helper.Per_PLL_Pages.Contains(page_id);
		}
		IEnumerable<object> PLLs_Configurable_For_Page(TPageID page_id)
		{
            return Wizard_Helper.PLLs_Configurable_For_Page(page_id);
        }
		/// <summary>
		/// True when no configure page of the current flow is missing from the visited set. An
		/// empty configure set therefore yields true.
		/// </summary>
		public bool Visited_All_Config_Pages()
		{
            var config_pages = Get_Page_Flow(false).Where(Is_Configure_Step);
            var visited = Get_Visited_Pages(true, true);
            return !config_pages.Except(visited).Any();
		}
		/// <summary>
		/// Gate for each page in the navigation popup. Unparseable tokens and pages the base does
		/// not consider navigable are refused. Embedded designs skip every further rule.
		/// </summary>
		public bool Is_Page_Enabled_In_Navigation_Popup(string desired_page_id_token)
        {
            TPageID page_id;
            if (!Try_Parse_Page_ID(desired_page_id_token, out page_id))
                return false;
			if(!Is_Page_Navigable(page_id, false))
				return false;
			if(wzData.Is_Embedded_Design)
			{
				//no more navigation constraints for embedded designs
				return true;
			}

            // While a new design has not reached the dashboard, only pages at or before the last
            // visited page in flow order are allowed. Example: flow [A, B, C], last visited B.
            // Asking for C gives Intersect order [B, C], whose last is C, so it is refused. Asking
            // for A gives [A, B], so it is allowed.
            if(wzData.Design_Mode == WizardDesignMode.NewDesign && !Design.Wizard_Dashboard_Visited)
			{
				//Have to respect flow order so that backward step caching will work properly
				var last_visited = Get_Visited_Pages(true, true).Last();
				if(!page_id.Equals(last_visited))
				{
					var relevant = new TPageID[] { page_id, last_visited };
					var last_in_flow = Get_Page_Flow(true).Intersect(relevant).Last();
					if(last_in_flow.Equals(page_id))
						return false;
				}
			}

			//can't edit PLL freqs if there are no PLLs
            int used_plls = Design.Meta.Num_PLLs_Used(true);
            var master_required_pages = Wizard_Helper.PLL_Assignment_Required_Pages;
			// Pages that need PLL assignment are disabled only when the design uses no PLLs.
			bool pll_prereq_ok = used_plls > 0 || !master_required_pages.Contains(page_id);
			return pll_prereq_ok;
		}

        /// <summary>
        /// Walks the flow from the start, marking each page visited, until every page recorded in
        /// the design that is also in the flow has been passed. Example: flow [A, B, C, D] with
        /// recorded {C} marks A, B, C. With nothing recorded, default(TPageID) stands in. If the
        /// recorded pages are not in the flow, only the first page is marked.
        /// </summary>
        public void Mark_Pages_Before_Last_Visited_As_Visited()
        {
            //When stepping backwards from an intro page, visit all pages to that point in the flow
            var last_visited = Design.Wizard_Page_IDs_Visited<TPageID>();
            if(!last_visited.Any())
                last_visited = new[] { default(TPageID) };
            var pages = Get_Page_Flow(false).ToArray();
            var remaining_to_be_visited = new HashSet<TPageID>(pages.Intersect(last_visited));
            foreach(var page in pages)
            {
                Mark_Page_As_Visited(page, true, false);
                remaining_to_be_visited.Remove(page);
                if(remaining_to_be_visited.Count == 0)
                    break;
            }
		}

		/// <summary>
		/// Embedded mode always replaces the given title. Otherwise an empty title is built from
		/// the file name or, without one, from the design mode, then passed through the friendly
		/// time formatter. A non-empty title is used as given.
		/// </summary>
		public void Set_Title(string title)
		{
            if(Embedded.Enabled)
            {
                title = "Edit " + Embedded.Opts.Design_Description + " for " + Embedded.Opts.Parent_Activity;
			}
			else if(string.IsNullOrEmpty(title))
			{
				if(string.IsNullOrEmpty(wzData.Filename))
				{
					switch(wzData.Design_Mode)
					{
						case WizardDesignMode.EVB:
							title = Design.Part_ID + " EVB Design";
							break;
						case WizardDesignMode.Sample:
							title = "Example Part Design";
							break;
						default:
							title = Design == null || Design.Part_ID == PartID.Unknown ? "New Design" : $"New {Design.Part_ID} Design";
							break;
					}
				}
				else
                    title = Path.GetFileNameWithoutExtension(wzData.Filename);

				title = UtilLib.File_Title_With_Friendly_Time_Estimate(title);
			}
            Wizard_Control.Title = title;
        }
		/// <summary>
		/// Does nothing for designs without a planner; otherwise queues a plan calculation, with a
		/// forced save when requested.
		/// </summary>
		public virtual void Freq_Plan_Needs_Calc(bool force_resave_on_change)
		{
			var tpId = wzData.Design;
			if(!tpId.Has_Planner)
				return;

			Queue_Design_Recalc_And_Possible_Save(force_resave_on_change ? UpdateType.CalcPlanAndForceSave : UpdateType.CalcPlan);
		}

        /// <summary>
        /// On Saved, it records the chosen file name, stamps the design ID as last saved, clears
        /// Needs_Save and rebuilds the title from the new file name.
        /// </summary>
        public SaveProjectResult Save_Design(bool broadcast_result, bool encrypt = true)
        {
            string filename = Default_Project_Filname();
            SaveProjectResult SPR = TimingUIUtils.Save_Project(wzData.Design, filename, encrypt);
			switch(SPR.Result)
			{
                case SaveProjectResultID.Saved:
                    Filename_Was_Generated_Via_Save_Prompt(SPR.Filename);
                    TDesign design = Design;
                    design.Last_Saved_Design_ID = wzData.Design.Design_ID;
					wzData.Needs_Save = false;
					wzData.When_Last_Saved = DateTime.Now;
					Set_Title(string.Empty);
					break;
			}
            // The status text is raised only when asked and a handler exists. A result outside the
            // three listed cases formats an empty message.
            var handler = DesignStatusTextChange;
			if(broadcast_result && handler != null)
			{
                string message = string.Empty;
                switch (SPR.Result)
                {
                    case SaveProjectResultID.Saved:
                        message = "{0} Design saved to {1}.";
                        break;
                    case SaveProjectResultID.Cancelled:
                        message = "{0} Design save to {1} canceled.";
                        break;
                    case SaveProjectResultID.Error:
                        message = "Error saving {0} design to {1}.";
                        break;
                }
                handler(string.Format(message, Wizard_Data.Part_ID, SPR.Filename));
            }
            return SPR;
        }
        public string Default_Project_Filname()
		{
			return Design.Default_Project_Filename;
		}
		/// <summary>
		/// Runs a plan calculation directly on the caller, bypassing the queue and the ignore
		/// counter, with errors caught and reported under the given caption.
		/// </summary>
		async public Task Recalc_Freq_Plan()
		{
			await WindowAsyncUtils.Run_With_Catch("Error running computations", "", () => gotoDesignUpdate(UpdateType.CalcPlan));
        }
		/// <summary>
		/// The long caption carries the current step out of Configure_Step_Count. The overall
		/// subtitle appears only on configure pages.
		/// </summary>
		public void Refresh_Header()
		{
			var plldb = wzData?.PLL_Tag;
            var page_info = Page_Info(Current_Page_ID, Current_Configure_Step, plldb);
            string subtitle = Embedded.Enabled ? Embedded.Opts.Subtitle : Default_Subtitle;
			string overall_subtitle = Is_Configure_Step(Current_Page_ID) ? subtitle : null;
            Set_Header(page_info.Format_Long_Caption(Configure_Step_Count), overall_subtitle);
		}

		/// <summary>
		/// The three IPartWizardEngineBaggage members take a string page token, parse it and
		/// forward to the typed versions.
		/// </summary>
		bool IPartWizardEngineBaggage.Show_Page_For_Each_PLL(string page_id_token)
		{
			return Is_Per_PLL_Page(Parse_Page_ID(page_id_token));
		}
		IEnumerable<object> IPartWizardEngineBaggage.PLLs_Configurable_For_Page(string page_id_token)
		{
			return PLLs_Configurable_For_Page(Parse_Page_ID(page_id_token));
		}
		bool IPartWizardEngineBaggage.Is_Configure_Step(string page_id_token)
		{
			return Is_Configure_Step(Parse_Page_ID(page_id_token));
		}
		/// <summary>
		/// Pumps pending UI work first, then opens straight to the dashboard when the
		/// dashboard-style reveal is preferred.
		/// </summary>
		protected override void On_Reveal()
		{
			UIUtils.Do_Events();
			if(Prefer_Dashboard_Style_Reveal)
			{
				Show_Dashboard(WizardActionMode.DesignOpened);
			}
			else
				base.On_Reveal();
		}
        /// <summary>
        /// The write is started without awaiting its task, so the click is reported as handled
        /// before the write finishes. Other buttons fall through to the base.
        /// </summary>
        protected override bool Custom_Clicked(WizardButtonID button_id)
        {
			bool handled = false;
            if(button_id == Write_To_EVB_Button_ID)
            {
                Write_Design_To_EVB();
				handled = true;
            }
			handled = handled || base.Custom_Clicked(button_id);
			return handled;
		}

		/// <summary>
		/// Next and Previous start enabled. For an embedded new design, Previous is disabled on the
		/// first page of the flow, and Cancel is hidden when the embedding forbids cancelling.
		/// </summary>
		protected override void Set_Default_Button_States()
		{
			base.Set_Default_Button_States();
			this[WizardButtonID.Next] = WizardButtonState.Enabled;
			this[WizardButtonID.Previous] = WizardButtonState.Enabled;
			if(Embedded.Enabled)
			{
				if(opts.Wizard_Design_Mode == WizardDesignMode.NewDesign)
				{
					var first_page = Get_Page_Flow(false).First();
					if(first_page.Equals(Current_Page_ID))
						this[WizardButtonID.Previous] = WizardButtonState.Disabled;
				}
				if(!Embedded.Opts.Allow_Cancel)
					this[WizardButtonID.Cancel] = WizardButtonState.Hidden;
			}
		}

		/// <summary>
		/// Custom button states are refreshed through the delayed status queue, not immediately.
		/// </summary>
		protected override void Refresh_Custom_Button_States()
		{
			UpdateStatus_Async();
		}

		/// <summary>
		/// Previous on the first page leaves the flow: to the dashboard when editing an existing
		/// file, otherwise back to the intro (which may prompt to save). Next on the last page and
		/// Finish both open the dashboard as a finished edit. Cancel closes the host window.
		/// Anything not handled here goes to the base.
		/// </summary>
		protected override bool On_Transition(WizardTransitionType transition_type)
		{
			bool handled = false;
			switch(transition_type)
			{
				case WizardTransitionType.Previous:
					if(Get_Page_Flow(false).First().Equals(Current_Page_ID))
					{
						if(opts.Wizard_Design_Mode == WizardDesignMode.EditExisting)
							Show_Dashboard(WizardActionMode.DesignOpened);
						else
							Attempt_Return_To_Intro(WizardExitHint.Abandon);
						handled = true;
					}
					break;
				case WizardTransitionType.Next:
					if(Get_Page_Flow(false).Last().Equals(Current_Page_ID))
					{
						Show_Dashboard(WizardActionMode.EditFinished);
						handled = true;
					}
					break;
				case WizardTransitionType.Finish:
					Show_Dashboard(WizardActionMode.EditFinished);
					handled = true;
					break;
				case WizardTransitionType.Cancel:
					Close_Host_Window(WizardExitHint.Abandon);
					handled = true;
					break;
			}
			handled = handled || base.On_Transition(transition_type);
			return handled;
		}

		protected override WizardPageControl Create_Page_Control(TPageID page_id)
		{
			return Wizard_Helper.Create_Page_Control(page_id);
		}

		/// <summary>
		/// Intro pages can always be dismissed; any other page is dismissable only if
		/// Allow_Design_Change permits, which may show a save prompt.
		/// </summary>
		protected override bool Is_Dismissable()
		{
			bool dismissable = base.Is_Dismissable();
			if(Wizard_Helper.Intro_Pages.Contains(Current_Page_ID))
				dismissable = true;
			else
				dismissable = Allow_Design_Change(true);
			return dismissable;
		}

		/// <summary>
		/// Every page not listed among the helper's intro pages counts as a configure step.
		/// </summary>
		bool Is_Configure_Step(TPageID page_id) => !Wizard_Helper.Intro_Pages.Contains(page_id);

		/// <summary>
		/// Points the wizard's PLL tag at the helper's first configured PLL for the given page.
		/// </summary>
		public void Reset_PLL_Index_To_First_Configured_PLL(string page_id_token)
		{
			var page_id = Parse_Page_ID(page_id_token);
			Wizard_Data.PLL_Tag = Wizard_Helper.PLL_ID_For_First_Configured_PLL(page_id);
		}
        /// <summary>
        /// Raises the ignore counter while the action runs, so any design events it fires do not
        /// queue their own recalculation, and then runs one plan calculation.
        /// </summary>
        async public Task Recalc_Freq_Plan_After_Action(Action action)
        {
            _Ignore_Design_Update_Requests++;
            action();
            await Recalc_Freq_Plan();
            _Ignore_Design_Update_Requests--;
		}

		/// <summary>
		/// Intro pages get step 0 and no PLL tag. A PLL display name is attached only on per-PLL
		/// pages of parts with more than one PLL.
		/// </summary>
		PartWizardStepInfo Page_Info(TPageID page_id, uint step, object pll_tag)
		{
			if(!Is_Configure_Step(page_id))
			{
				step = 0;
				pll_tag = null;
			}
			string caption = Format_Step_Caption(page_id, pll_tag);
			string pll_name = null;
			if(Is_Per_PLL_Page(page_id))
			{
				if(Wizard_Data.Part.Num_PLLs > 1)
					pll_name = wzData.Design.Meta.PLL_Name(pll_tag);
			}
			return new PartWizardStepInfo(page_id.ToString(), caption, step, pll_tag, pll_name);
		}

		string IPartWizardEngineBaggage.Format_Step_Caption(string page_id_token, object pll_tag)
		{
			return Format_Step_Caption(Parse_Page_ID(page_id_token), pll_tag);
		}

		/// <summary>
		/// A non-empty caption from the helper wins. Otherwise the enum name is used unless the
		/// page value carries a CaptionTemplateAttribute, which is filled with the PLL name, PLL
		/// user name and external reference label. The PLL values stay null for single-PLL parts
		/// and non-per-PLL pages.
		/// </summary>
		string Format_Step_Caption(TPageID page_id, object pll_tag)
		{
			string caption = Wizard_Helper.Format_Step_Caption(page_id, pll_tag);
			if(!string.IsNullOrEmpty(caption))
				return caption;

			string pll_name = null;
			string pll_user_name = null;
			if(Is_Per_PLL_Page(page_id))
			{
				if(Wizard_Data.Part.Num_PLLs > 1)
				{
					pll_name = Wizard_Data.Design.Meta.PLL_Name(pll_tag);
					pll_user_name = Wizard_Data.Design.Meta.PLL_User_Name(pll_tag);
				}
			}
			caption = page_id.ToString();
			var template = AttributeUtils.Get_Attribute<CaptionTemplateAttribute>(page_id);
			if(template != null)
			{
				var values = new Dictionary<string, string>();
				values.Add("PLL_Name", pll_name);
				values.Add("PLL_User_Name", pll_user_name);
				values.Add("External_Reference_Label", Wizard_Helper.External_Reference_Label);
				caption = template.Format(values, true, true);
			}
			return caption;
		}
        #endregion

        #region Outer Handlers

		/// <summary>
		/// The hint is accepted but not used; the host window is closed unconditionally.
		/// </summary>
		void Close_Host_Window(WizardExitHint hint)
		{
			Host_Window.Close();
		}

        /// <summary>
        /// A unit edit marks the design unsaved, invalidates the page order and queues a header
        /// refresh. It queues a full plan calculation only when the design reports that its
        /// configuration change needs one, otherwise just a DRC run.
        /// </summary>
        void Unit_Updated(object sender, PropertyChangedEventArgs e)
		{
			wzData.Needs_Save = true;

			Invalidate_Page_Order(); //could be "More Info"
			Queue_Design_Label_Update();
			if(Design.Plan_Needs_Calc_Due_To_Config_Change)
				Queue_Design_Recalc_And_Possible_Save(UpdateType.CalcPlan);
			else
				Queue_Design_Recalc_And_Possible_Save(UpdateType.RunDRC);
		}
		void Unit_Build_Updated(object sender, PropertyChangedEventArgs e)
		{
			// A device revision change needs both a save and a write. The header is refreshed on
			// the UI thread because the caption can depend on it.
			if(e.PropertyName == SingleDeviceDesign.Device_Revision_Key)
			{
				wzData.Needs_Save = true;
                wzData.Needs_Write = true;

                UIUtils.Run_On_UI_Thread_Async(Refresh_Header);
			}
			if(e.PropertyName == SingleDeviceDesign.Notes_Key ||
			   e.PropertyName == SingleDeviceDesign.Planner_Config_Key ||
			   e.PropertyName == SingleDeviceDesign.Setting_Overrides_Key ||
			   e.PropertyName == SingleDeviceDesign.Power_Est_Assumptions_Key ||
			   e.PropertyName == SingleDeviceDesign.Applications_Key ||
			   e.PropertyName == SingleDeviceDesign.Functions_Key)
            {
                wzData.Needs_Save = true;
            }
            // A changed check result counts as an unsaved change only when the bridge has detected
            // a user DRC override.
            if(e.PropertyName == SingleDeviceDesign.Check_Result_Key)
			{
                if(bridge.User_DRC_Override_Detected)
					wzData.Needs_Save = true;
            }
			if(e.PropertyName == SingleDeviceDesign.Setting_Overrides_Key)
			{
				wzData.Needs_Write = true;
            }
			// While the OPN wizard is showing, check-result changes do not queue a DRC refresh.
			if(e.PropertyName == SingleDeviceDesign.Check_Result_Key)
			{
				if(wzData.Showing_OPN_Wizard == false)
					Queue_Design_Recalc_And_Possible_Save(UpdateType.RefreshDRC);
            }
			if(e.PropertyName == SingleDeviceDesign.Power_Est_Assumptions_Key)
			{
				Queue_Design_Recalc_And_Possible_Save(UpdateType.RunDRC);
			}
			UpdateStatus_Async();
		}
		void Freq_Plan_Needs_Calc(object sender, FreqPlanNeedsCalcEventArgs e)
		{
			Freq_Plan_Needs_Calc(false);
		}
		/// <summary>
		/// A new plan always means the board no longer matches, so Needs_Write is set and the
		/// button state refreshed.
		/// </summary>
		void Freq_Plan_Calculated(object sender, EventArgs e)
		{
            wzData.Needs_Write = true;
			UpdateStatus_Async();
        }
		/// <summary>
		/// Planner-less designs are skipped. Power recomputation is queued under an empty key with
		/// a 50 ms delay.
		/// </summary>
		void Power_Related_Non_Plan_Updated(object sender, PowerRelatedNonPlanUpdatedEventArgs e)
		{
			var tpId = wzData.Design;
			if(!tpId.Has_Planner)
				return;
			PowerUpdater.Queue("", null, TimeSpan.FromMilliseconds(50), bridge_Update_Power, null);
        }
		#endregion

		#region API Device Handlers

		/// <summary>
		/// Marks the design as needing a write on any device change. The current API is kept only
		/// if the event lists it among the unchanged devices, and then the compatibility scan runs
		/// again.
		/// </summary>
		void Device_APIs_Changed(object sender, DeviceChangeEventArgs e)
		{
			if(wzData != null) wzData.Needs_Write = true;
			if(Device.API == null)
			{
				Set_Device_Compatibility(null);
			}
			else
			{
				if(e.Same.Contains((IDeviceAPI) Device.API))
					Set_Device_Compatibility(Device.API as TAPI);
				else
					Set_Device_Compatibility(null);
			}
		}

        /// <summary>
        /// Reacts only to a reload of this engine's own device API.
        /// </summary>
        void Device_APIs_Device_Reloaded(object sender, Common1.API.DeviceNVMReloadEventArgs e)
        {
            if(Device.API == null || e.API != Device.API || wzData == null)
                return;

            wzData.Needs_Write = true;
            UIUtils.Run_On_UI_Thread_Async(Notify_Device_State_Change);
        }

		/// <summary>Checks the attached devices against the design again, keeping the current device when it stays.</summary>
		void Refresh_Device_State()
		{
			Set_Device_Compatibility(Device.API as TAPI);
		}

		/// <summary>
		/// Refreshes the write button through the status queue, then raises DeviceStateChange with
		/// a null sender.
		/// </summary>
		void Notify_Device_State_Change()
		{
			UpdateStatus_Async();
			var handler = DeviceStateChange;
			if(handler != null)
				handler(null, new EventArgs());
		}

		/// <summary>
		/// Stores the given API, then rebuilds the compatible list from the family factory's APIs
		/// plus the field programmer APIs. With no APIs the state is NoEVB, and without a design it
		/// is DontCareNoDesign.
		/// </summary>
		void Set_Device_Compatibility(TAPI api)
		{
			Device.API = api;
			if(api == null)
			{
				Device.EVB_Part_ID = PartID.Unknown;
				Device.Exception = null;
			}
			Device.Compatible_APIs.Clear();

			var apis = new List<ICommonDeviceAPI1>();
			IDeviceAPIFactory factory = PartFamilyServices.Service(Family_ID).Device_API_Factory;
			IEnumerable<ICommonDeviceAPI1> family_apis = factory?.APIs.Cast<ICommonDeviceAPI1>();
			if(family_apis != null)
				apis.AddRange(family_apis);
			apis.AddRange(FieldProgrammerDeviceAPI.APIs);

			if(apis.Count == 0)
				Device.State = DeviceStateID.NoEVB;
			else if(wzData == null || wzData.Design == null)
				Device.State = DeviceStateID.DontCareNoDesign;
			else
			{
				Exception error = null;
				// Each candidate is tested on its own. A throwing check is caught, so the other
				// candidates are still tested, and only the last exception is kept.
				foreach(var candidate in apis)
				{
					try
					{
						TDesign design = wzData.Design;
						if(design.Is_Device_Compatible_For_DUT_Write((IDUTEVBDeviceAPI) candidate))
							Device.Compatible_APIs.Add(candidate);
					}
					catch(Exception ex)
					{
						error = ex;
					}
				}
				Device.EVB_Part_ID = PartID.Unknown;
				// No match: an error from any candidate gives the Error state; otherwise
				// IncompatibleEVB, reporting the part of the first API found.
				if(Device.Compatible_APIs.Count == 0)
				{
					if(error != null)
					{
						Device.Exception = error;
						Device.State = DeviceStateID.Error;
					}
					else if(apis.Count > 0)
					{
						Device.State = DeviceStateID.IncompatibleEVB;
						Device.EVB_Part_ID = ((IDUTEVBDeviceAPI) apis.First()).Part_ID_Or_Fallback;
					}
				}
				else if(Device.Compatible_APIs.Count == 1)
				{
					// Exactly one match replaces the given API with that match. With several
					// matches, the API passed in stays selected and the state reports the
					// ambiguity.
					Device.API = Device.Compatible_APIs[0];
					Device.State = DeviceStateID.SingleCompatibleEVB;
					Device.EVB_Part_ID = ((IDUTEVBDeviceAPI) Device.API).Part_ID_Or_Fallback;
				}
				else
					Device.State = DeviceStateID.MultipleCompatibleEVBs;
			}
			UIUtils.Run_On_UI_Thread_Async(Notify_Device_State_Change);
		}
        #endregion

		#region Private Methods

		/// <summary>
		/// Runs the status refresh first, then raises the event synchronously on the UI thread.
		/// </summary>
		public virtual void OnDesignNeedsWriteChange()
        {
            UpdateStatus_Async();
            if(DesignNeedsWriteChange != null)
            {
                UIUtils.Run_On_UI_Thread_Sync(() =>
                {
                    DesignNeedsWriteChange(this, new EventArgs());
                });
            }
        }

		public virtual void OnDesignNeedsSaveChange()
        {
            if(DesignNeedsSaveChange != null)
            {
                UIUtils.Run_On_UI_Thread_Sync(() =>
                {
                    DesignNeedsSaveChange(this, new EventArgs());
                });
            }
        }
		/// <summary>
		/// Shows the plan busy indicator only when the current page control declares that plan
		/// calculation is modal for it.
		/// </summary>
		void IPartWizardEngine.Show_Modal_Plan_Calc_Busy_If_Requested_By_Page()
		{
            var cc = Current_Page?.Page_Control.Value;
            var control = cc as ICBProPartWizardPageControl;
			if(control != null)
			{
				if(control.Plan_Calc_Is_Modal == true)
					bridge.Freq_Plan_Calc_Busy(true);
			}
		}

		/// <summary>
		/// Releases resources after the base completes. Dispose calls Release_Resources too, so it
		/// can run twice for one instance.
		/// </summary>
		protected override void On_Completed(WizardExitHint hint)
		{
			base.On_Completed(hint);
			Release_Resources();
		}

		/// <summary>
		/// Stops all four queues, hides bridge popups and the status area, and detaches every
		/// handler added in the constructor along with design plan and power handlers, so the
		/// static events stop reaching this instance.
		/// </summary>
		void Release_Resources()
		{
			Clear_Page_Control_Cache();
			DesignUpdater.Stop(true, false);
			LabelUpdater.Stop(true, false);
			PowerUpdater.Stop(true, false);
			StatusUpdater.Stop(true, false);
			bridge.Dismiss_Popup_Windows();
			bridge.Set_Status_Visibility(Visibility.Hidden);
			bridge.Application_Preferences.PropertyChanged -= Prefs_Changed;
			CBProUIUtils.Wizard_Closing(wzData);
			if(wzData != null && wzData.Design != null)
			{
				TDesign design = wzData.Design;
				design.FreqPlanNeedsCalc -= Freq_Plan_Needs_Calc;
				design.PowerRelatedNonPlanUpdated -= Power_Related_Non_Plan_Updated;
				design.FreqPlanCalculated -= Freq_Plan_Calculated;
			}
			MasterDeviceAPIFactory.DeviceChange -= Device_APIs_Changed;
			CommonDeviceAPI1.DeviceNVMReload -= Device_APIs_Device_Reloaded;
		}

		/// <summary>
		/// Header and override status refresh, queued with a 250 ms delay; every queued entry runs
		/// (RunAll).
		/// </summary>
		void Queue_Design_Label_Update()
		{
			LabelUpdater.Queue(TimeSpan.FromMilliseconds(250), Design_Label_Update, null);
		}
		void Design_Label_Update()
		{
			// Also marks the design as needing a write, since the label update follows a unit
			// change.
			wzData.Needs_Write = true;
            UIUtils.Run_On_UI_Thread_Sync(() =>
            {
                Refresh_Header();
                Wizard_Window.Set_Override_Status();
            });
		}
        /// <summary>
        /// Dropped while the ignore counter is positive. The key and tag are the UpdateType, so
        /// Design_Updater_Completed can rank competing requests.
        /// </summary>
        void Queue_Design_Recalc_And_Possible_Save(UpdateType ut)
		{
			if(_Ignore_Design_Update_Requests > 0)
				return;
			DesignUpdater.Queue(ut.ToString(), ut, TimeSpan.FromMilliseconds(250), () => gotoDesignUpdate(ut), null);
		}
		void UpdateStatus_Async()
		{
			// StatusUpdater is null while the constructor builds PartWizardData, whose Needs_Write
			// setter reaches this method; the check covers that window.
			if(StatusUpdater != null)
				StatusUpdater.Queue(TimeSpan.FromMilliseconds(250), Refresh_Write_Button_State, null);
		}
		/// <summary>
		/// Picks the request whose UpdateType sorts first in enum order; among requests of the same
		/// type, the most recently queued (highest Sequence) wins.
		/// </summary>
		void Design_Updater_Completed(object sender, AggRes.CompletedEventArgs e)
		{
			e.Winner = e.Group.OrderBy(it => (UpdateType) it.Tag).ThenByDescending(it => it.Sequence).FirstOrDefault();
		}
		/// <summary>
		/// CalcPlan types run the plan calculation on the calling thread. If it aborts, the plan is
		/// cleared on the UI thread after a 10 ms delay. RunDRC is posted to the UI thread, and
		/// RefreshDRC calls the bridge directly.
		/// </summary>
		void gotoDesignUpdate(UpdateType ut)
		{
			OK_Button_Action_Type = ut;
			switch(ut)
			{
				case UpdateType.CalcPlanAndForceSave:
				case UpdateType.CalcPlan:
					if(OK_Do(ut) == RecalcResult.Aborted)
						UIUtils.Run_On_UI_Thread_After_Delay(10, Reset_Plan_Gen_And_Validation_Results_On_UI_Thread);
					break;
				case UpdateType.RunDRC:
					UIUtils.Run_On_UI_Thread_Async(Run_DRC_Async);
					break;
				case UpdateType.RefreshDRC:
					bridge.Refresh_DRC();
					break;
			}
		}

		/// <summary>
		/// Power is computed on the calling thread, and only the bridge update is marshalled to the
		/// UI thread. Designs without a plan are skipped.
		/// </summary>
		void bridge_Update_Power()
		{
			TDesign tpd = Design;
			if(tpd.Plan != null)
			{
				tpd.Compute_Power();

				UIUtils.Run_On_UI_Thread_Async(_Power_Update_Body);
			}
		}
		async void _Power_Update_Body()
        {
			await bridge.Update_Power();
        }
		async void Run_DRC_Async()
		{
			await bridge.Run_DRC(false);
		}

		void Prefs_Changed(object sender, PropertyChangedEventArgs e)
        {
			UpdateStatus_Async();
		}

		enum RecalcResult { Aborted, Completed }
		/// <summary>
		/// Aborts when the helper is not ready, or, unless a forced save was asked for, when the
		/// current page is a frequency plan component not ready for calculation. Aborted leads the
		/// caller to clear the plan.
		/// </summary>
		RecalcResult OK_Do(UpdateType ut)
		{
			if(!OK_Can_Do())
			{
				EVBLog.Console("Aborting frequency recalculation");
				return RecalcResult.Aborted;
			}

			if(ut != UpdateType.CalcPlanAndForceSave)
			{
				var cc = Get_Page_Control<WizardPageControl>(Current_Page_ID) as IFrequencyPlanComponent;
				if(cc != null)
				{
					if(!cc.Ready_For_Calculation)
						return RecalcResult.Aborted;
				}
			}

            // The calculating indicator is started synchronously on the UI thread before any work.
            UIUtils.Run_On_UI_Thread_Sync(Show_Freq_Plan_Calculating);
			TDesign new_design = default(TDesign);
			IFreqPlan orig_debug_plan = Design.Plan;

			try
			{
                var tpd = Design;
                tpd.Computing_Frequency_Plan = true;
				// The plan is computed on a clone, so the live design keeps its old plan until
				// Load_Plan swaps the new one in.
				new_design = (TDesign) tpd.Clone();
				new_design.Compute_Freq_Plan();
			}
			catch(Exception ex)
			{
				string header = "Internal error changing configuration, most likely a change in frequency planner results.  Please consider restarting to ensure all the latest frequency plans are used.";
				EVBLog.More(ex, header);
                // With no clone or no plan, the error is reported, the live plan is cleared and
                // FreqPlanCalculated is raised. Completed is returned so the caller does not also
                // clear the plan.
                if(new_design == null || new_design.Plan == null)
                {
                    Action on_ui_thread = async () =>
                    {
                        bridge.Freq_Plan_Calc_Busy(false);
                        await bridge.Plan_Calc_Error(ex);
                    };
                    UIUtils.Run_On_UI_Thread_Sync(on_ui_thread);
					Design.Plan = null;
					Design.Computing_Frequency_Plan = false;
					Design.OnFreqPlanCalculated();
                    return RecalcResult.Completed;
                }
                // When a partial plan exists, the wrapped error is stored in that plan and the
                // plan is still loaded below.
                ex = new Exception("Unhandled internal error while calculating frequency plan, plan is incomplete!", ex);
                new_design.Plan.Error = EVBException.Stringify(ex);
            }

			// The live design takes the clone's plan and rebinds it, then the computing flag is
			// cleared before the UI-side finishing work runs synchronously.
			Load_Plan(new_design);
			EVBLog.Console("Plan state: {0}", Design.Plan_Summary.State);
            Design.Computing_Frequency_Plan = false;
            UIUtils.Run_On_UI_Thread_Sync(() => Plan_Calculation_Is_Done(new_design));
			// Only forced-save calculations show the recalculation results, posted 10 ms later on
			// the UI thread.
			if(ut == UpdateType.CalcPlanAndForceSave)
				UIUtils.Run_On_UI_Thread_After_Delay(10, () => Show_Plan_Recalc_Results(new_design, orig_debug_plan));

			return RecalcResult.Completed;
		}

		async void Show_Freq_Plan_Calculating()
		{
			await bridge.Calculating();
		}

		/// <summary>
		/// Stops at the first error dialog, either a plan error string or a bridge plan exception.
		/// Otherwise a plan that differs from the original, or a missing original, marks the design
		/// as needing save and write.
		/// </summary>
		void Show_Plan_Recalc_Results(TDesign new_design, IFreqPlan orig_debug_plan)
		{
			if(new_design.Plan.Has_Error)
			{
				MessageWindow.Do_Show_Error_Html_Dialog("Error while calculating frequency plan:\r\nContact customer support and send Compiled Plan to [mailto:" + HtmlUtils.Encode(new_design.Plan.Error).Replace(Environment.NewLine, "\r\n") + "</pre>]\r\nIf possible, please include the compiled plan in the email to help us diagnose the issue.", "Frequency Plan Error", "");
				return;
			}
			if(bridge.Plan_Exception != null)
			{
				MessageWindow.Do_Show_Ex_Stack_Traces_Dialog("Error while calculating frequency plan:", bridge.Plan_Exception, "Contact customer support and send Compiled Plan to [mailto:<a href=\"mailto:support@vendor.example\">support@vendor.example</a>] If possible, please include the compiled plan in the email to help us diagnose the issue.", "Frequency Plan Error", "");
				return;
			}

			bool show_dialog_if_design_pll_changed = orig_debug_plan == null || !orig_debug_plan.Equals(Design.Plan);
			if(show_dialog_if_design_pll_changed)
			{
				wzData.Needs_Save = true;
				wzData.Needs_Write = true;
			}

            bridge.Freq_Plan_Calc_Busy(false);

			var cb = PartFamilyUIServices.Service(Family_ID);
			// The family service decides how to continue given the old and new plans. The callback
			// collapses the status area.
			PlanRecalcAction action = cb.Handle_Plan_Recalc_Via_Project_Open(Host_Window, Design, orig_debug_plan, show_dialog_if_design_pll_changed, () => bridge.Set_Status_Visibility(Visibility.Collapsed));
			// Embedded editing turns both save-requiring outcomes into ContinueOpen, so no dialog
			// is shown.
			if(Embedded.Enabled)
			{
				//Replace the given options with non-interactive preferences for the embedded case
				if(action == PlanRecalcAction.PromptToSave || action == PlanRecalcAction.ShowPlanChangedNoticeAndForceSave)
					action = PlanRecalcAction.ContinueOpen;
			}

			if(action != PlanRecalcAction.ContinueOpen)
			{
				// should_save ends up true only when a save was asked for (PromptToSave, or the
				// plan change was accepted) and Save_Design returned Saved. In that case the title
				// is reset to "New Design" and the message box is shown.
				bool should_save = action == PlanRecalcAction.PromptToSave;
                if(action == PlanRecalcAction.ShowPlanChangedNoticeAndForceSave)
					should_save = bridge.Prompt_To_Migrate_Plan(orig_debug_plan, Design.Plan, Design.Other_Filename);

                if(should_save)
					should_save = Save_Design(true).Result == SaveProjectResultID.Saved;

                if(should_save)
                {
                    Set_Title("New Design");
                    MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.OK
                        , DialogPictureID.Complete
                        , "Your design has been saved so that our plan update can be accepted."
                        , "Frequency Plan Migrated"
                        , "");

                    // When the wizard was opened for a project file, a successful migration save
                    // also completes the wizard, moving forward.
                    if(!String.IsNullOrEmpty(opts.Project_Filename_To_Open))
                    {
                        Signal_Complete(WizardExitHint.ForwardOn);
                    }
                }
                else
                {
                    bridge.Set_Status_Visibility(Visibility.Visible);
                    // The DRC task is started and not awaited.
                    var tt = bridge.Run_DRC(false);
                }
            }
		}

		/// <summary>
		/// Post-plan tasks and the busy reset run first. A failure in them is stored as the new
		/// plan's error, and FreqPlanCalculated is raised either way before the error is reported.
		/// </summary>
		async void Plan_Calculation_Is_Done(TDesign new_design)
		{
			Exception error = null;
            try
            {
                Wizard_Helper.Run_Post_Plan_Calc_Tasks();
				bridge.Freq_Plan_Calc_Busy(false);
                await bridge.Plan_Calc_Finished();
            }
            catch(Exception ex)
            {
				error = new Exception("Error running post plan calculation tasks", ex);
				EVBLog.More(error, "Post plan calculation tasks failed");
				new_design.Plan.Error = EVBException.Stringify(error);
			}
			Design.OnFreqPlanCalculated();
			if(error != null)
				await bridge.Plan_Calc_Error(error);
		}
		bool OK_Can_Do()
		{
			return Wizard_Helper.Ready_To_Calculate_Plan();
		}
		void Filename_Was_Generated_Via_Save_Prompt(string filename)
		{
			wzData.Filename = filename;
		}
		/// <summary>
		/// Moves the plan object onto the live design and calls Post_Deserialize with that design
		/// to bind it.
		/// </summary>
		void Load_Plan(ISingleDeviceDesignWithPlan new_design)
		{
            var tpd = Design;
            tpd.Plan = new_design.Plan;
            tpd.Plan.Post_Deserialize(Design);
		}

		async void Reset_Plan_Gen_And_Validation_Results_On_UI_Thread()
		{
            Design.Plan = null;
			bridge.Freq_Plan_Calc_Busy(false);
            await bridge.Plan_Calc_Finished();
        }

		/// <summary>
		/// True only when the design queue is currently running a CalcPlan or CalcPlanAndForceSave
		/// request. As a side effect it turns on the busy indicator in that case.
		/// </summary>
		bool Freq_Plan_Is_Currently_Being_Generated()
		{
			bool running = false;
			if(DesignUpdater != null)
			{
				var plan_update_types = new UpdateType[] { UpdateType.CalcPlan, UpdateType.CalcPlanAndForceSave };
				var cur = DesignUpdater.Running_Task;
				if(cur != null && plan_update_types.Contains((UpdateType) cur.Tag))
				{
                    bridge.Freq_Plan_Calc_Busy(true);
                    running = true;
				}
			}
			return running;
		}
		#endregion

		#region INTERFACE

		void IPartWizardEngine<TDesign, TAPI, TPageID>.Simple_Goto(TPageID page_id)
		{
            Simple_Goto(page_id);
        }
        TPageID IPartWizardEngine<TDesign, TAPI, TPageID>.Current_Page_ID => Current_Page_ID;

		#endregion
		#endregion

		/// <summary>
		/// Per-session wizard state. Needs_Save and Needs_Write call back into the engine on every
		/// assignment, so the engine's events fire even when a value is set to its current value.
		/// </summary>
		protected class PartWizardData : IPartWizardData
		{
			#region Public Properties

			public readonly TDesign Design;
			public PartID Part_ID => Design == null ? PartID.Unknown : Design.Part_ID;
			/// <summary>
			/// Looked up in the global part table by Part_ID, which is Unknown when there is no
			/// design.
			/// </summary>
			public Part Part => TimingDeviceGlobals.Parts[Part_ID];
			ISingleDeviceDesignWithPlan IPartWizardData.Design => Design;
			public DateTime? When_Last_Saved;
			public bool Edit_Of_Existing_File_Started;
			#endregion

			#region Private/Protected Properties

			TimingApplicationID? _Application_Id;
			TimingFunctionID? _Function_Id;
            object _PLL_Tag;

            bool _NeedsSave;
			bool _NeedsWrite;
			DateTime? _When_Last_Written;
            DateTime? _When_Last_Prompted_For_Write;
            DateTime? _When_Config_Last_Updated;
            string _Filename;
            WizardDesignMode _Design_Mode;
            WizardActionMode _Action_Mode;
            bool _Showing_OPN_Wizard;
            List<Action> _Unload_Actions;

            IPartWizardEngine IPartWizardData.Wizard => wzEngine;

			#endregion

			#region Public Properties
			public TimingApplicationID? Application_Id
			{
				get { return _Application_Id; }
				set { _Application_Id = value; }
			}
			public TimingFunctionID? Function_Id
			{
				get { return _Function_Id; }
				set { _Function_Id = value; }
			}
			public object PLL_Tag
			{
				get { return _PLL_Tag; }
				set { _PLL_Tag = value; }
            }

            public bool Needs_Save
			{
				get { return _NeedsSave; }
				set
				{
					// OR-assignment keeps the embedded Modified flag true once any edit has set
					// it; clearing Needs_Save never resets it.
					wzEngine.Embedded.Result.Modified |= value;

                    _NeedsSave = value;
                    wzEngine.OnDesignNeedsSaveChange();
                }
			}
            public bool Needs_Write
			{
				get { return _NeedsWrite; }
				set
				{
					_NeedsWrite = value;
                    // Only raising the flag stamps When_Config_Last_Updated; clearing it keeps the
                    // last stamp.
                    if(_NeedsWrite)
                        When_Config_Last_Updated = DateTime.Now;
                    wzEngine.OnDesignNeedsWriteChange();
                }
			}
            public DateTime? When_Last_Written
			{
				get { return _When_Last_Written; }
                internal set { _When_Last_Written = value; }
			}
            public DateTime? When_Last_Prompted_For_Write
			{
				get { return _When_Last_Prompted_For_Write; }
                set { _When_Last_Prompted_For_Write = value; }
			}

            public DateTime? When_Config_Last_Updated
			{
				get { return _When_Config_Last_Updated; }
				private set { _When_Config_Last_Updated = value; }
            }
            public string Filename
			{
				get { return _Filename; }
                internal set { _Filename = value; }
			}
            public WizardDesignMode Design_Mode
			{
				get { return _Design_Mode; }
                internal set { _Design_Mode = value; }
			}
            /// <summary>
            /// True for the EVB and Sample design modes only.
            /// </summary>
            public Boolean Is_Embedded_Design => Design_Mode == WizardDesignMode.EVB || Design_Mode == WizardDesignMode.Sample;
            public WizardActionMode Action_Mode
			{
				get { return _Action_Mode; }
                internal set { _Action_Mode = value; }
			}
            public bool Showing_OPN_Wizard
			{
				get { return _Showing_OPN_Wizard; }
				set { _Showing_OPN_Wizard = value; }
			}
			public List<Action> Unload_Actions
			{
				get { return _Unload_Actions; }
				private set { _Unload_Actions = value; }
			}

			#endregion

			#region Constructor(s)

			private readonly IPartWizardEngine<TDesign, TAPI, TPageID> wzEngine;
			/// <summary>
			/// The engine must already hold its options, because the first Needs_Save assignment
			/// reads its Embedded data. New and imported designs start unsaved.
			/// </summary>
			public PartWizardData(IPartWizardEngine<TDesign, TAPI, TPageID> wizard, TDesign design, string filename, WizardDesignMode design_mode, bool needs_write)
			{
				wzEngine = wizard;
				Design = design;
				Filename = filename;
                Design_Mode = design_mode;
                Needs_Save = design_mode == WizardDesignMode.NewDesign || design_mode == WizardDesignMode.Import;
				Needs_Write = needs_write;
				Unload_Actions = new List<Action>();
                if(Design != null)
                {
                    // New and sample designs clear the last saved ID, and existing files take
                    // their current design ID. Other modes leave it untouched.
                    switch(design_mode)
                    {
                        case WizardDesignMode.NewDesign:
                        case WizardDesignMode.Sample:
                            Design.Last_Saved_Design_ID = String.Empty;
                            break;
                        case WizardDesignMode.EditExisting:
                            Design.Last_Saved_Design_ID = Design.Design_ID;
                            break;
                    }
                }
            }

			#endregion
		}
	}
}
