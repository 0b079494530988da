/*
 * Hosts the EVB engineering window. The constructor lays out the status bar, binds the USB port
 * and logger, shows the field-programmer panel only on programming boards, builds menus, adds one
 * document tab per main panel from Helper, adds the control panel, and restores the saved layout
 * last. Panels maps each tab to its EVBGUIPanel, which drives lock-based visibility and polling.
 * Event subscriptions are made on Loaded and undone on Closed. Switching tabs moves the API's
 * Skip_Polling counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.EngineeringGUI
{
	public partial class EVBWindow : Window, ISetDUTIdentificationState
	{
		EVBGUI EVB_GUI_;
		public EVBGUI EVB_GUI { get => EVB_GUI_; private set => EVB_GUI_ = value; }
		/// <summary>
		/// Resolved through EVB_GUI on every access, so EVB_GUI must be assigned before any Helper
		/// use, as the constructor does.
		/// </summary>
		public IEVBGUIHelper Helper => EVB_GUI.Helper();

		/// <summary>
		/// Tab-to-panel lookup filled once in the constructor; the visibility check and the
		/// tab-change handler read it.
		/// </summary>
		private Dictionary<DevExpress.Xpf.Docking.DocumentPanel, EVBGUIPanel> Panels = new Dictionary<DevExpress.Xpf.Docking.DocumentPanel, EVBGUIPanel>();

		/// <summary>The log panel, quick panel and tab group (RightPanel, Control_Panel, Tabs) under the names the EVB GUI saves them by.</summary>
		internal DevExpress.Xpf.Docking.LayoutPanel panelLogger => RightPanel;
		internal DevExpress.Xpf.Docking.LayoutPanel panelQuick => Control_Panel;
		internal DevExpress.Xpf.Docking.DocumentGroup tabGroupCenter => Tabs;

		public EVBWindow(EVBGUI evb_gui)
		{
			InitializeComponent();

			EVB_GUI = evb_gui;

			Helper.Window = this;

			Title = EVB_GUI.API.Board_Label_Short.To_Window_Title();

			this.Loaded += This_Loaded;
			Closed += This_Closed;

			Activated += CEVBWindow_Activated;

			RamView.Content = Com.ValmeRix.Timing.WPF.Misc.SiApp.Engine.Memory_In_Use;

			if (Helper.Show_Status_Bar_Panel(StatusBarPanelID.Activity))
			{
				Activity.Content = Pad_Status_Text(Helper.Status_Bar_Panel_Content(StatusBarPanelID.Activity));
			}
			else
			{
				Activity.IsVisible = false;
			}

			if (Helper.Show_Status_Bar_Panel(StatusBarPanelID.LockPort))
			{
				ShowLockPort();
			}
			else
			{
				LockPort.IsVisible = false;
			}

			if (Helper.Show_Status_Bar_Panel(StatusBarPanelID.DUT_Info))
			{
				ShowDUT();
			}
			else
			{
				DUT.IsVisible = false;
			}

			// The last visible status item loses its border. For example, with LockPort hidden,
			// DUT is last and shows no border.
			var stuff = new DevExpress.Xpf.Bars.BarStaticItem[] { Activity, DUT, LockPort }.Where(x => x.IsVisible);

			if(stuff.Any())
			{
				stuff.Last().ShowBorder = false;
			}

			USBPort.Bind(EVB_GUI.API.USB, Logger, EVB_GUI.Prefs.Logger);

			if (EVB_GUI.API.Board_Type == BoardTypeID.Programming)
			{
				// On programming boards Helper must be a FieldProgrammerEVBGUIHelper, or this cast
				// throws.
				FGTM_FP.Bind((FieldProgrammerEVBGUIHelper)Helper, EVB_GUI.API_FP, EVB_GUI.API_FP.FP_Prefs);
				FGTM_FP_Container.ItemWidth = new GridLength(230);

				Helper.FP_Control = FGTM_FP;
			}
			else
			{
				FGTM_FP_Panel.Visibility = Visibility.Collapsed;
			}

			EVB_GUI.Define_Menus(File_Menu, Tools_Menu);

			Tabs.Clear();

			var p2 = new List<EVBGUIPanel>();

			foreach(var q in Helper.Create_Main_Panels())
			{
				// Null panels and panels without a control are skipped silently. An empty caption
				// aborts construction, because the caption is both the tab title and the key used
				// to reselect the saved tab.
				if(q == null || q.Control == null) { continue; }
				if(string.IsNullOrEmpty(q.Caption)) { throw new Exception("EVB GUI Panel caption is NOT valid"); }

				var p = Wrap_In_Document_Panel(q);

				p2.Add(q);
				Tabs.Add(p);
				Panels[p] = q;
			}

			// Only panels that actually became tabs are handed back to Helper.
			Helper.Main_Panels = p2;

			// Runs after Panels is filled so that locked tabs start hidden.
			Visibility_Helper();

			var cp = Helper.Create_Control_Panel();
			if (cp != null)
			{
				this.Control_Panel.Content = Wrap_In_Document_Panel(cp);

				Control_Panel.Caption = cp.Caption;
				Helper.Control_Panel = cp;
			}
			else
			{
				Control_Panel.Visibility = Visibility.Collapsed;
			}

			Evaluate_Control_Panels();

			// Runs last so every tab exists before the saved tab is looked up by caption.
			Restore_Window_State();
		}

		public Task Set_DUT_Identification_State(DUTIdentificationState state)
		{
			ShowDUT();
			ShowLockPort();
			// All work is synchronous, so an already completed task is returned.
			return Task.FromResult(0);
		}

		private async void This_Loaded(object sender, RoutedEventArgs e)
		{
			if (EVB_GUI.API_Common?.EVB != null)
			{
				EVB_GUI.API_Common.EVB.DUTModeUpdated 			+= this.EVB_DUTModeUpdated;
			}

			A.ZRL.UnlockedFeaturesChanged									+= this.TimingAPI_UnlockedFeaturesChanged;


			EVB_GUI.Close_Splash();
			Com.ValmeRix.Timing.WPF.Misc.UIUtils.Cursor_Normal();

			EVB_GUI.Helper().GUI_Shown();

			EVB_GUI.Monitor_For_Disconnect();
		}

		private void This_Closed(object sender, EventArgs e)
		{
			if (EVB_GUI.API_FP != null)
			{
				try
				{
					// A power-off failure is logged and swallowed so the unsubscribes and
					// unbinding below still run.
					EVB_GUI.API_FP.FP.Set_DUT_Power(false, false);
				}
				catch (Exception E)
				{
					A.EPK.DZ(E, "Unable to turn OFF DUT during Closed events");
				}
			}

			if (EVB_GUI.API_Common?.EVB != null)
			{
				EVB_GUI.API_Common.EVB.DUTModeUpdated 		-= this.EVB_DUTModeUpdated;
			}

			A.ZRL.UnlockedFeaturesChanged											-= this.TimingAPI_UnlockedFeaturesChanged;

			EVB_GUI.Unbind_From_EVB(this);

			// The leak check is delayed 1500 ms on the UI thread, giving the closed window time to
			// be released.
			Com.ValmeRix.Timing.WPF.Misc.UIUtils.Run_On_UI_Thread_After_Delay(1500, () => Com.ValmeRix.Timing.ClockBuilderApp.Common.MyApp.Memory_Leak_Helper?.Check());
		}



		void CEVBWindow_Activated(object sender, EventArgs e)
		{
			Com.ValmeRix.Timing.ClockBuilderApp.Common.MyApp.Last_Active_Window = this;
		}

		void EVB_DUTModeUpdated(object sender, EventArgs e)
		{
			// Hands the work to the UI thread and waits for it, since it updates status bar
			// controls.
			Com.ValmeRix.Timing.WPF.Misc.UIUtils.Run_On_UI_Thread_Sync(Evaluate_Control_Panels_);
		}

		private void Evaluate_Control_Panels_()
		{
			Evaluate_Control_Panels();
			ShowLockPort();
		}

		private void Evaluate_Control_Panels()
		{
		}

		void TimingAPI_UnlockedFeaturesChanged(object sender, A.ZRL.FeaturesEnabledEventArgs e)
		{
			Visibility_Helper();
		}

		private void Visibility_Helper()
		{
			foreach (var kv in Panels)
			{
				var panel = kv.Value;

				// Tabs with lock level None are always shown. Any other tab is shown only while
				// its level is unlocked, so this rerun on feature changes can reveal or hide tabs.
				if (panel.Lock_Level != A.ZRL.LockLevel.None && !A.ZRL.Is_Unlocked(panel.Lock_Level, A.WXK.Silent))
				{
					kv.Key.Visibility = Visibility.Collapsed;
				}
				else
				{
					kv.Key.Visibility = Visibility.Visible;
				}
			}
		}


		#region Tab switching

		private void Group_Tabs_SelectedItemChanged(object sender, DevExpress.Xpf.Docking.Base.SelectedItemChangedEventArgs e)
		{
			// Keeps Skip_Polling balanced: leaving a polling-allowed tab for a non-allowed one
			// adds 1, and the reverse subtracts 1. For example, A (allowed) to B (not) gives +1, B
			// back to A returns to 0. Swaps between tabs of the same kind change nothing.
			var qq1 = Panels[ (DevExpress.Xpf.Docking.DocumentPanel) e.OldItem];
			var qq2 = Panels[ (DevExpress.Xpf.Docking.DocumentPanel) e.Item];

			if (qq1.Allow_DUT_Polling_When_Active && !qq2.Allow_DUT_Polling_When_Active)
			{
				EVB_GUI.API.Skip_Polling++;
			}
			if (!qq1.Allow_DUT_Polling_When_Active && qq2.Allow_DUT_Polling_When_Active)
			{
				EVB_GUI.API.Skip_Polling--;
			}
		}

		#endregion

		#region Window / UI Stuff

		private void Restore_Window_State()
		{
			EVB_GUI.Prefs.Bind(this, null, Com.ValmeRix.Timing.WPF.Misc.WindowPrefs.RestoreMode.SizeAndLocation);

			EVB_GUI.Prefs.Panel_Logger.Restore(System.Windows.Controls.Orientation.Vertical, RightPanel);
			EVB_GUI.Prefs.Panel_Quick.Restore(System.Windows.Controls.Orientation.Horizontal, Control_Panel);


			// Index 0 is the default; the saved tab wins only when a visible tab with that caption
			// exists.
			Tabs.SelectedTabIndex = 0;
			if (!string.IsNullOrEmpty(EVB_GUI.Prefs.Selected_Tab))
			{
				var ind = A.QGL.IndexOf(Tabs.Items, ShowThisTab);

				if (ind >= 0)
				{
					Tabs.SelectedTabIndex = ind;
				}
			}
			// Attached after the initial selection, so restoring the saved tab does not change
			// Skip_Polling.
			Tabs.SelectedItemChanged += Group_Tabs_SelectedItemChanged;
		}



		/// <summary>
		/// IndexOf predicate: hidden tabs never match, so a tab locked since the last session is
		/// not reselected.
		/// </summary>
		private bool ShowThisTab(DevExpress.Xpf.Docking.BaseLayoutItem _)
		{
			if (_.Visibility == Visibility.Visible)
			{
				return _.Caption.ToString() == EVB_GUI.Prefs.Selected_Tab;
			}
			return false;
		}

		private object Pad_Status_Text(object content)
		{
			if (content is string)
			{
				// Trims the text and appends two spaces as a gap before the next status item, so
				// "COM3 " becomes "COM3  ". Non-string content passes through unchanged.
				return (content.ToString().Trim() + "  ");
			}

			return content;
		}



		private void ShowDUT()
		{
			DUT.Content = Pad_Status_Text(Helper.Status_Bar_Panel_Content(StatusBarPanelID.DUT_Info));
		}

		private void ShowLockPort()
		{
			LockPort.Content = Pad_Status_Text(Helper.Status_Bar_Panel_Content(StatusBarPanelID.LockPort));
		}



		DevExpress.Xpf.Docking.DocumentPanel Wrap_In_Document_Panel(EVBGUIPanel V)
		{
			V.Control.Margin = V.Margin;
			V.Control.VerticalAlignment = V.VAlignment;
			V.Control.HorizontalAlignment = V.HAlignment;

			// Captured per panel so Refresh runs only on the first Loaded event, even though WPF
			// raises Loaded again each time the control re-enters the visual tree.
			var ShownAlready = false;
			if (V.Control is IRefreshableEVBControl && V.Refresh_Control_On_Initial_Load)
			{
				V.Control.Loaded += (sender, args) =>
				{
					if (!ShownAlready)
					{
						(V.Control as IRefreshableEVBControl).Refresh();
						ShownAlready = true;
					}
				};
			}

			// The shared utility builds the panel, optionally inside a scroll viewer, and the
			// caption is set afterwards so the tab shows it.
			var panel = EVBGUIUtils.Wrap_In_Document_Panel(V.Control, V.Put_In_Scrollviewer);
			panel.Caption = V.Caption;
			return panel;
		}
		#endregion
	}
}
