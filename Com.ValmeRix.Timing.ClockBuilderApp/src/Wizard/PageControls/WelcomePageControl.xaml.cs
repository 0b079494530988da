/*
 * Drives the wizard's welcome page, which shows the release date and version, lists the connected
 * evaluation boards and sends the user into the new-design, open-project, import or sample flows.
 * Show sets the title, refreshes the board list and attaches the preferences context menu. Loaded
 * subscribes to device-change events and, only on the first load, loads part assemblies and
 * creates the part instances. Unloaded removes that subscription. Each design link sets the
 * engine's design mode before the wizard moves on.
 */
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Windows;
using System;
using System.Linq;
using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using Com.ValmeRix.Timing.Device.API;
using System.Windows.Input;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls {
	public partial class WelcomePageControl : WizardPageControl , IBrushProvider {
		/// <summary>
		/// Fills the {type1} and {type2} placeholders in the XAML label text with the engine's
		/// release date and version; SiApp.Engine must be a ClockBuilderEngine or the cast throws.
		/// </summary>
		public WelcomePageControl() {
			InitializeComponent();
			UIUtils.Tweak_Fonts_For_XP(this);
			Size_Mode_Width = WizardPageSizeMode.SizeToContents;
			Size_Mode_Height = WizardPageSizeMode.SizeToContents;
			Label_Date.Content = Label_Date.Content.ToString().Replace("{type1}", ((ClockBuilderEngine)SiApp.Engine).Release_Date.ToShortDateString());
			Label_Version.Content = Label_Version.Content.ToString().Replace("{type2}", ((ClockBuilderEngine)SiApp.Engine).Version);
			Link_Website.NavigateUri = new Uri("http://www.vendor.example");
			// A left click on the preferences image opens its context menu, which Show builds for
			// the current wizard.
			Image_Preferences.MouseDown += UIUtils.Show_Context_Menu_On_Left_Click;
			Loaded += This_Loaded;
			Unloaded += This_Unloaded;
		}
		System.Windows.Media.Brush IBrushProvider.BackgroundBrush { 
			get { return Resources["BackgroundBrush2"] as System.Windows.Media.Brush; }
		}
		/// <summary>
		/// The wizard's own buttons are hidden because this page navigates only through its links.
		/// </summary>
		protected override System.Windows.Visibility Wizard_Buttons_Visibility => System.Windows.Visibility.Collapsed;
		public override void Show (WizardShowPageMode mode) {
			base.Show(mode);
			Wizard.Wizard_Control.Title = "Welcome";
			Show_Part_Information();
			Image_Preferences.ContextMenu = new CBProWizardPageContextMenu(Wizard);
		}
		/// <summary>
		/// Loaded can fire again when the page is shown again, so this flag keeps the one-time
		/// setup from repeating, while the event subscription is redone on every load.
		/// </summary>
		bool Loaded_Before = false;
		async void This_Loaded (object sender , System.Windows.RoutedEventArgs e) {
			// Paired with the removal in This_Unloaded, so a page that has been unloaded no longer
			// refreshes on device changes.
			MasterDeviceAPIFactory.DeviceChange += MasterDeviceAPIFactory_DeviceChange;
			MyApp.Memory_Leak_Helper?.Check();
			if (Loaded_Before == false) {
				Loaded_Before = true;
				EntryPoint.Load_Part_Assemblies();
				await WindowAsyncUtils.Run_With_Catch("This_Loaded", () => {
					var timer = System.Diagnostics.Stopwatch.StartNew();
					// Runs the type initializers of the grid control's assembly up front, then
					// reads TimingDeviceGlobals.Parts; the stopwatch logs the part count and the
					// time this setup took.
					UIUtils.Run_Type_Initializers(System.Reflection.Assembly.GetAssembly(typeof(DevExpress.Xpf.Grid.GridControl)));
					var device_parts = TimingDeviceGlobals.Parts;
					AppLog.Write("{0} device parts created", device_parts.Values.Count);
					AppLog.Write("Took {0} sec to create part instances", timer.Elapsed);
				});
			}
		}
		void This_Unloaded (object sender , System.Windows.RoutedEventArgs e) {
			MasterDeviceAPIFactory.DeviceChange -= MasterDeviceAPIFactory_DeviceChange;
		}
		private void MasterDeviceAPIFactory_DeviceChange ( object sender , DeviceChangeEventArgs e) {
			// The refresh rebuilds controls in Stack_Boards, so it is posted to the UI thread
			// rather than run in the event handler.
			UIUtils.Run_On_UI_Thread_Async( () => Show_Part_Information());
		}
		void Link_New_Design_BeforeNavigate (object sender , HyperlinkControl.BeforeNavigateEventArgs e) {
			Set_Design_Mode(WizardDesignMode.NewDesign);
			Wizard.Goto<CBProWizardPageID>(CBProWizardPageID.NewDesignApplication);
		}
		async void Link_Open_Project_BeforeNavigate (object sender , HyperlinkControl.BeforeNavigateEventArgs e) {
			var open_design = await TimingUIUtils.Open_Project(true);
			if (open_design.Result == OpenFileResultID.Opened) {
				// Only the first device of the opened project is used; if it is not an
				// ISingleDeviceDesignWithPlan, an error is shown and the wizard stays on this
				// page.
				var device_design = open_design.Project.Devices[0] as ISingleDeviceDesignWithPlan;
				if (device_design == null) { //Project has no part info; must be created manually
					MessageWindow.Do_Show_Error_Dialog(
						"Project Information",
						$"Project data does not contain an existing part.\n" +
							$"Please import a design and create it accordingly.",
						"");
					return;
				}
				Set_Design_Mode(WizardDesignMode.EditExisting);
				// Instead of going to a page, a part-family wizard is created on the current
				// wizard control, given the project's filename and EditExisting mode; Host_Window
				// must be a PartWizardWindow.
				var services = new CBProWizardHostBridge((PartWizardWindow)Wizard.Host_Window);
				var engine_options = new PartWizardEngineOptions(open_design.Filename, WizardDesignMode.EditExisting);
				PartFamilyUIServices.Create_Wizard(Wizard.Wizard_Control, device_design, services, engine_options, true);
			}
		}
		void Link_Import_BeforeNavigate (object sender , HyperlinkControl.BeforeNavigateEventArgs e) {
			Set_Design_Mode(WizardDesignMode.Import);
			Wizard.Goto<CBProWizardPageID>(CBProWizardPageID.ImportDesignSelectDevice);
		}
		void Link_Open_Sample_BeforeNavigate (object sender , HyperlinkControl.BeforeNavigateEventArgs e) {
			Set_Design_Mode(WizardDesignMode.Sample);
			Wizard.Goto<CBProWizardPageID>(CBProWizardPageID.SelectSampleApplication);
		}
		void Text_Preferences_MouseEnter (object sender , System.Windows.Input.MouseEventArgs e) {
			Text_Preferences.TextDecorations = System.Windows.TextDecorations.Underline;
			Text_Preferences.Cursor = System.Windows.Input.Cursors.Hand;
			Image_Preferences.Cursor = System.Windows.Input.Cursors.Hand;
		}
		void Text_Preferences_MouseLeave (object sender , System.Windows.Input.MouseEventArgs e) {
			Text_Preferences.TextDecorations = null;
			Text_Preferences.Cursor = System.Windows.Input.Cursors.Arrow;
			Image_Preferences.Cursor = System.Windows.Input.Cursors.Arrow;
		}
		/// <summary>
		/// Next is always allowed, whatever the base returns; any other transition keeps the base
		/// result.
		/// </summary>
		protected override bool On_Transition (WizardTransitionType transition_type) {
			var ok = base.On_Transition(transition_type);
			if (transition_type == WizardTransitionType.Next) {
				ok = true;
			}
			return ok;
		}

		private void HyperlinkControl_BeforeNavigate (object sender , HyperlinkControl.BeforeNavigateEventArgs e) {
			CBProUIUtils.Open_Overview();
		}
		void Link_CLI_Overview_BeforeNavigate (object sender , HyperlinkControl.BeforeNavigateEventArgs e) {
			CBProUIUtils.Open_CLI_Intro_Presentation();
		}
		void Link_CLI_Users_Guide_BeforeNavigate (object sender , HyperlinkControl.BeforeNavigateEventArgs e) {
			CBProUIUtils.Open_CLI_User_Guide();
		}
		void Link_Release_Notes_BeforeNavigate (object sender , HyperlinkControl.BeforeNavigateEventArgs e) {
			MyApp.Launch_Embedded_File("CB_Rel_Notes.rtf", "Clock Builder Release Notes");
		}
		/// <summary>
		/// Wizard must be a CBProWizardEngine, or this cast throws.
		/// </summary>
		void Set_Design_Mode(WizardDesignMode mode) {
			var engine = (CBProWizardEngine) Wizard;
			engine.Set_Design_Mode(mode);
		}
		private void Show_Part_Information() {
			// Both are hidden first, then one is shown: Text_No_Boards when no APIs exist,
			// Stack_Boards otherwise.
			UIUtils.Set_Visible(false, Text_No_Boards , Stack_Boards);
			string text;
			if (MasterDeviceAPIFactory.APIs.Count == 0) {
				text = "No Si534x/Si53xx boards found";
				Text_No_Boards.Visibility = System.Windows.Visibility.Visible;
			} else {
				// Example: a single API of board type NetworkAdapter gives the auto-connect
				// message; with 3 APIs the text is Format_Count(3, "Found {0} boards") followed by
				// " evaluation board(s) found: ". Board rows are built in both cases.
				text = (MasterDeviceAPIFactory.APIs.Count == 1) && (MasterDeviceAPIFactory.APIs[0].Board_Type == Com.ValmeRix.Timing.Device.IO.BoardTypeID.NetworkAdapter) ?
									"Auto-connect is enabled on the Network Adapter. Connect an evaluation board to this Network Adapter." :
									TextUtils.Format_Count(MasterDeviceAPIFactory.APIs.Count, "Found {0} boards") + " evaluation board(s) found: ";
				UIUtils.Clear_Children(Stack_Boards);
				// Only APIs that implement ICommonDeviceAPI1 get a row, so the count in the text
				// can be larger than the rows shown; ToList takes a copy of the filtered list
				// before the rows are built.
				foreach (var api in MasterDeviceAPIFactory.APIs.OfType<ICommonDeviceAPI1>().ToList()) {
					var page = new Support.WelcomePageEVBControl(Wizard, api);
					// A NaN width leaves the row's width unset, so the stack panel decides it.
					page.Width = double.NaN;
					page.Margin = new System.Windows.Thickness(0d, 5d, 3d, 0d);
					var ok = Stack_Boards.Children.Add(page);
				}
				Stack_Boards.Visibility = System.Windows.Visibility.Visible;
			}
			Text_Board_Status.Text = text;
		}
    }
}
