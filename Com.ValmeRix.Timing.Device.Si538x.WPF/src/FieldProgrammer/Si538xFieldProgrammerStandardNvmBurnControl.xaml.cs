/*
 * Runs a WPF panel that loads a Si538x project design, scans the device in the programmer socket
 * and burns the design into the device's NVM, keeping counts of passes and failures. Restore runs
 * design rule checks on a loaded design, and only a passing check sets Enabled, which is the only
 * thing that enables the burn button. A burn first powers the device up to check compatibility,
 * then opens a modal status window. That window's Loaded handler runs the burn and receives the
 * burner's progress and message events. The Disabled counter greys out the main area and shows a
 * busy cursor while scans or restores run, and nested calls share the counter.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.WPF.FieldProgrammer;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using static Com.ValmeRix.Timing.WPF.Controls.DynamicFlowDocument;
using Com.ValmeRix.Timing.WPF.Controls;
using static Com.ValmeRix.Timing.Device.IO.FieldProgrammer;
using System.Windows.Media;
using System.Windows;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Device.IO;
using FieldProgrammerNVMDataSource = Com.ValmeRix.Timing.Device.Common1.IO.FieldProgrammerNVMBurner<Com.ValmeRix.Timing.Device.Si538x.Data.Si538xDesign, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xAPIWrapper, Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xAPI, Com.ValmeRix.Timing.Device.Si538x.IO.Si538xDUT>.DataSource;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.FieldProgrammer
{
	/// <summary>
	/// Interaction logic for Si538xFieldProgrammerStandardNvmBurnControl.xaml
	/// </summary>
	public partial class Si538xFieldProgrammerStandardNvmBurnControl : UserControl, IFieldProgrammerNVMBurnControl
	{
		#region Private Fields

		/// <summary>
		/// Placeholder text shown in any label that has no project or scan value.
		/// </summary>
		const string NO_VALUE = "--";

		readonly Window Owner;
		readonly Si538xAPIWrapper API;
		readonly Si538xFieldProgrammerNVMBurner Burner;
		FieldProgrammerNVMBurnStatusWindow Status_Window = null;

		/// <summary>
		/// Passed and failed burn counts for the lifetime of this control. They are never reset
		/// here.
		/// </summary>
		int Good = 0;
		int Bad = 0;
		/// <summary>
		/// True only after Restore has loaded a design and its design rule check has passed.
		/// Update_Controls copies it onto the burn button.
		/// </summary>
		bool Enabled = false;
		/// <summary>
		/// Nesting depth of busy operations, changed only through Disabled so the UI follows it.
		/// </summary>
		int _Disabled = 0;

		#endregion

		#region Constructor

		/// <summary>
		/// Sets up the burner with the shared preferences and the design object as its data source,
		/// and routes its events to the status window. It then sets the UI to an empty, unscanned
		/// state before any project is restored in Loaded.
		/// </summary>
		public Si538xFieldProgrammerStandardNvmBurnControl (Window owner, FieldProgrammerDeviceAPI api)
		{
			// Init objects

			InitializeComponent ();

			Owner = owner;
			API = new Si538xAPIWrapper (api);
			Burner = new Si538xFieldProgrammerNVMBurner (api);
			Burner.FP_Prefs = api.FP_Prefs;
			Burner.Debug = Prefs.Debug;
			Burner.Data_Source = FieldProgrammerNVMDataSource.DesignObject; // Only source for now

			Burner.ProgressBarStart += Burner_ProgressBarStart;
			Burner.ProgressBarUpdate += Burner_ProgressBarUpdate;
			Burner.ProgressBarEnd += Burner_ProgressBarEnd;
			Burner.Message += Burner_Message;

			// Init UI

			Project_File.Text = NO_VALUE;

			Clear_Scan ();
			Setup_Socket_Options ();
			Update_Controls ();
			Update_Results_Display ();
			Clear_Project_Display ();
		}

		#endregion

		#region Private Properties

		Si538xFieldProgrammerNVMBurnPrefs Prefs
		{
			// Tool preferences shared through Si538xUIUtils. Project_File here is the path
			// restored on the next load.
			get { return Si538xUIUtils.Prefs.Standard_NVM_Burn_Tool; }
		}

		#endregion

		#region Private Properties

		int Disabled
		{
			get
			{
				return _Disabled;
			}

			// Counter semantics: for example, Scan goes from 0 to 1, which disables Main and shows
			// the busy cursor. A nested Restore goes from 1 to 2 and changes nothing visible. Only
			// the return to 0 re-enables Main and restores the normal cursor.
			set
			{
				_Disabled = value;

				// This control contains the potential long running operations
				Main.IsEnabled = (value == 0);

				if (value == 0)
				{
					UIUtils.Cursor_Normal ();
				}
				if (value == 1)
				{
					UIUtils.Cursor_Busy ();
				}
			}
		}

		#endregion

		#region IFieldProgrammerNVMBurnControl
		#region Public Methods

		/// <summary>
		/// Restores the saved project when its file exists. Reading happens on a worker thread, and
		/// any error is held so that Restore still updates the display before the error dialog
		/// appears. Change subscriptions are added only after this and removed in Unloaded.
		/// </summary>
		async Task IFieldProgrammerNVMBurnControl.Loaded ()
		{
			if (File.Exists (Prefs.Project_File))
			{
				Exception ex = null;

				try
				{
					await Task.Run (() => Read_Config_From_Device ());
				}
				catch (Exception ex1)
				{
					ex = ex1;
				}

				await Restore (Prefs.Project_File);
				Update_Controls ();

				if (ex != null)
				{
					MessageWindow.Do_Show_Ex_Messages_Dialog ("Project Read Failed ", ex, "--", "", "");
				}
			}

			Prefs.PropertyChanged += Burner_Prefs_PropertyChanged;
			API.FP_Prefs.PropertyChanged += FP_Prefs_PropertyChanged;
			API.FP.SocketChanged += FP_SocketChanged;
		}

		/// <summary>
		/// A socket change makes earlier scan results and socket options stale, so both are rebuilt
		/// on the UI thread.
		/// </summary>
		void FP_SocketChanged(object sender, SocketChangedEventArgs e)
		{
			UIUtils.Run_On_UI_Thread_Sync(() => 
			{
				Clear_Scan ();
				Setup_Socket_Options ();
				Update_Controls ();
			});
		}

		void IFieldProgrammerNVMBurnControl.Unloaded ()
		{
			Prefs.PropertyChanged -= Burner_Prefs_PropertyChanged;
			API.FP_Prefs.PropertyChanged -= FP_Prefs_PropertyChanged;
			API.FP.SocketChanged -= FP_SocketChanged;
		}

		#endregion

		bool IFieldProgrammerNVMBurnControl.IsEnabled
		{
			get { return this.IsEnabled; }
			set { this.IsEnabled = value; }
		}
		#endregion

		#region Private Methods

		#region Burner Events

		/// <summary>
		/// Burner events may arrive off the UI thread, so each one is marshalled synchronously onto
		/// it. They assume Status_Window was created by Burn.
		/// </summary>
		void Burner_ProgressBarStart(object sender, FieldProgrammerNVMBurner<Si538xDesign, Si538xAPIWrapper, Si538xAPI, Si538xDUT>.ProgressBarStartEventArgs e)
		{
			UIUtils.Run_On_UI_Thread_Sync (
				() => 
				{
					Status_Window.Start_Progress (e.Minimum, e.Maximum);
				});
		}

		void Burner_ProgressBarUpdate(object sender, FieldProgrammerNVMBurner<Si538xDesign, Si538xAPIWrapper, Si538xAPI, Si538xDUT>.ProgressBarUpdateEventArgs e)
		{
			UIUtils.Run_On_UI_Thread_Sync (
				() => 
				{
					Status_Window.Update_Progress (e.Position);
				});
		}

		void Burner_ProgressBarEnd(object sender, FieldProgrammerNVMBurner<Si538xDesign, Si538xAPIWrapper, Si538xAPI, Si538xDUT>.ProgressBarEndEventArgs e)
		{
			UIUtils.Run_On_UI_Thread_Sync (
				() => 
				{
					Status_Window.Hide_Progress ();
				});
		}

		void Burner_Message(object sender, FieldProgrammerNVMBurner<Si538xDesign, Si538xAPIWrapper, Si538xAPI, Si538xDUT>.MessageEventArgs e)
		{
			UIUtils.Run_On_UI_Thread_Sync (
				() => 
				{
					Status_Window.Set_Status_Message (e.Message);
				});
		}

		#endregion

		#region UI Callbacks

		/// <summary>
		/// A manual scan also clears the pass/fail LED.
		/// </summary>
		async void Button_Scan_Click(object sender, RoutedEventArgs e)
		{
			await Scan (true);
		}

		async void Button_Burn_NVM_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				await Burn ();
			}
			catch (Exception ex)
			{
				MessageWindow.Do_Show_Ex_Messages_Dialog ("Error Burning NVM", ex, "", "--", "");
			}
		}

		void Button_Help_Click(object sender, RoutedEventArgs e)
		{
			UIUtils.Show_To_Do ();
		}

		void Button_OPN_Lookup_Click(object sender, RoutedEventArgs e)
		{
			bool r = UIUtils.Launch_URL ("https://www.clockvendor.example/products/timing/clocks/si5388", "Si5340/41 Timing page");
		}

		async void Button_Select_Project_Click(object sender, RoutedEventArgs e)
		{
			// Open

			OpenDesignResult<Si538xDesign> od_result = await TimingUIUtils.Open_Project <Si538xDesign> ();
			// Opened adopts the new design and path, Clear drops both, and Cancelled leaves
			// everything untouched and skips the restore. Any other result throws.
			switch (od_result.Result)
			{
			case OpenFileResultID.Opened:
				Burner.Design = od_result.Design;
				Prefs.Project_File = od_result.Filename;
				break;
			case OpenFileResultID.Clear:
				Burner.Design = null;
				Prefs.Project_File = "";
				break;
			case OpenFileResultID.Cancelled:
				// No change
				return;
			default:
				throw new Exception ("Unknown UI element result");
			}

			// Restore

			await Restore (od_result.Filename);

			// Update UI

			Update_Controls ();
		}

		void Burner_Prefs_PropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			UIUtils.Run_On_UI_Thread_Sync (() =>
			{
				Update_Controls ();
			});
		}

		/// <summary>
		/// Comms_Mode changes are ignored. Any other programmer preference change clears the shown
		/// scan, because it may no longer match the hardware.
		/// </summary>
		void FP_Prefs_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof (API.FP_Prefs.Comms_Mode))
			{
				return;
			}

			UIUtils.Run_On_UI_Thread_Sync (() =>
			{
				Clear_Scan ();
				Update_Controls ();
			});
		}

		/// <summary>
		/// Runs the burn once the modal status window is loaded, so progress and messages have a
		/// window to go to. The result text depends on the Skip_Burn debug flag. Afterwards the
		/// device is rescanned without clearing the LED, so the pass/fail LED state stays visible.
		/// </summary>
		async void Status_Window_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				await Burner.Burn_Async ();

				string message = Prefs.Debug.Skip_Burn ? "NVM burn skipped" : "NVM burn complete";
				Status_Window.Set_Result (ContentMode.Text, true, message);
				Good++;
			}
			catch (Exception ex)
			{
				Status_Window.Set_Result (ContentMode.Text, false, ExceptionUtils.Get_Messages (ex));
				Bad++;
			}

			Update_Results_Display ();
			await Scan (false);
		}

		void Button_Clear_Project_Click(object sender, RoutedEventArgs e)
		{
			Burner.Design = null;
			Prefs.Project_File = "";
			Clear_Project_Display ();
			Update_Controls ();
		}

		void Button_Clear_Scan_Click(object sender, RoutedEventArgs e)
		{
			Clear_Scan ();
		}
		#endregion

		#region Misc

		/// <summary>
		/// Scan errors are shown rather than thrown. The labels are still refreshed and the
		/// Disabled count is always restored.
		/// </summary>
		async Task Scan(bool Clear_LED)
		{
			try
			{
				Disabled++;
				if (Clear_LED)
				{
					Burner.Clear_Pass_Fail_LED ();
				}

				await Burner.Scan_Async ();
			}
			catch (Exception ex)
			{
				MessageWindow.Do_Show_Ex_Messages_Dialog ("Error Scanning", ex, "", "--", "");
			}

			DUT_Scanned ();

			Disabled--;
		}

		/// <summary>
		/// Loads the design from the saved project file path, stores it on the burner and returns
		/// it. It touches no UI, so Loaded can run it on a worker thread.
		/// </summary>
		Si538xDesign Read_Config_From_Device ()
		{
			return Burner.Design = Si538xDesign.Restore (
				Prefs.Project_File
			);
		}

		async Task Restore(string File_Path)
		{
			Disabled++;

			// Project

			Set_Status_Text (Project_File, File_Path, Burner.Design != null);
			// The ?. yields null when there is no CBPro version, so the label ends after the
			// prefix.
			Chip_Revision.Text = (Burner.Design != null) ? "CBPro Version: " + Burner.Design.CBPro_Version?.ToString () : NO_VALUE;

			// The burn stays disabled unless the design rule check below passes.
			Enabled = false;
			Checksum.Clear_Checksum ();
			Design_Type.Set (Burner.Design);
			PN.Set (Burner.Design);

			if (Burner.Design != null)
			{
				// The checksum covers all registers as targeted at NVM, which is the content the
				// burn writes.
				ExportRegistersOptions options = new ExportRegistersOptions ()
				{
					Mode = ExportRegistersModeID.All,
					Target = DeviceTarget.NVM,
				};

				try
				{
					// A failed check or a thrown error leaves Enabled false and no checksum.
					// Errors are shown in the DRC result area.
					if (await DRC_Result.Update_With_DRC (Burner.Design, true))
					{
						DesignConfigHash hash = new DesignConfigHash (Burner.Design, options);
						Checksum.Set_Checksum (hash.Hash_String_Long);
						Enabled = true;
					}
				}
				catch (Exception ex)
				{
					DRC_Result.Update_With_Error (ExceptionUtils.Get_Messages (ex));
				}
			}
			else
			{
				Clear_Project_Display ();
			}

			Update_Controls ();

			Disabled--;
		}

		#endregion

		#region Updaters

		void DUT_Scanned()
		{
			Set_Status_Text (DUT_ID, Burner.DUT_Label, Burner.DUT_Present);

			// A present device with exactly zero user NVM banks left shows its design ID in dark
			// orange as a warning. Otherwise it is marked good when banks remain or when no device
			// is present. A null bank count with a device present compares as not greater than 0,
			// so it is marked bad.
			if (Burner.DUT_Present && (Burner.Num_User_NVM_Banks_Avail != null) && ((int)Burner.Num_User_NVM_Banks_Avail == 0))
			{
				Design_ID_Value.Text = Burner.NVM_Label;
				Design_ID_Value.Foreground = new SolidColorBrush (Colors.DarkOrange);
			}
			else
			{
				Set_Status_Text (Design_ID_Value, Burner.NVM_Label, (Burner.Num_User_NVM_Banks_Avail > 0) || !Burner.DUT_Present);
			}

			Set_Status_Text (Design_ID, Burner.Design_ID_Label, Burner.DUT_Present);

			Update_Controls ();
			Clear_Scan_Yes.IsEnabled = true;
		}

		/// <summary>
		/// Resets the three scan labels to the placeholder in black and disables the clear-scan
		/// button until the next scan.
		/// </summary>
		void Clear_Scan()
		{
			Design_ID.Text = DUT_ID.Text = Design_ID_Value.Text = NO_VALUE;
			Design_ID.Foreground = DUT_ID.Foreground = Design_ID_Value.Foreground = new SolidColorBrush (Colors.Black);
			Clear_Scan_Yes.IsEnabled = false; 
		}

		void Set_Status_Text(TextBlock text_block, string text, bool ok)
		{
			FieldProgrammerUIUtils.Set_Status_Text (text_block, text, ok);
		}

		#endregion

		/// <summary>
		/// A wired programmer gets the port configuration popup, locked to the Si538x standard
		/// family. Otherwise hardware comms mode and a fixed SPI speed are forced and the socket
		/// panel is hidden.
		/// </summary>
		void Setup_Socket_Options()
		{
			if (API.FP.Is_Wired)
			{
				Port.Bind (
					new FieldProgrammerConfigPopupEdit.Options ()
					{
						Forced_Family = FieldProgrammerDeviceFamilyID.Si538xStandard,
						FP = API.FP,
						Prefs = API.FP_Prefs,
						Use = FieldProgrammerUse.Non_EVB,
						Family_Visibility = FieldProgrammerConfigPopupEdit.FamilyVisibility.HideAways,
					});
				Socket.Visibility = Visibility.Visible;
			}
			else
			{
				API.FP_Prefs.Comms_Mode = FieldProgrammerCommMode.Hardware;
				API.FP_Prefs.SPI_Speed = 12000000;
				Socket.Visibility = Visibility.Collapsed;
			}
		}

		void Update_Controls()
		{
			bool enabled = Enabled;

			Button_Burn_NVM.IsEnabled = enabled;

			// Select Project is highlighted as needing input while no design is loaded, and Burn
			// is highlighted while it is enabled.
			UIElementDepProps.SetInput_Needed (Button_Select_Project, Burner.Design == null);
			UIElementDepProps.SetInput_Needed (Button_Burn_NVM, enabled);

			Clear_Project.IsEnabled = !String.IsNullOrEmpty (Prefs.Project_File);

		}

		void Update_Results_Display()
		{
			Set_Status_Text (Good_Count, Good.ToString (), true);
			// The bad count shows as a failure status as soon as it is nonzero.
			Set_Status_Text (Bad_Count, Bad.ToString (), Bad == 0);
		}

		void Clear_Project_Display()
		{
			// Clearing the project also disables burning, until Restore passes a design again.
			Enabled = false;

			Checksum.Clear_Checksum ();
			DRC_Result.Clear ();
			Design_Type.Clear ();
			PN.Clear ();

			Project_File.Text = NO_VALUE;
			Chip_Revision.Text = NO_VALUE;
		}

		/// <summary>
		/// Powers the device up only long enough to refresh its die revision and check that the
		/// design is compatible, then powers it down. The status window and burn follow only on
		/// success. Exceptions go to the burn button handler.
		/// </summary>
		async Task Burn ()
		{
			Si538xUIUtils.CheckDUTProgrammingCompatabilityOptions options =
				new Si538xUIUtils.CheckDUTProgrammingCompatabilityOptions ()
				{
					API = API.API,
					Owner = Owner,
					Prompt_For_Design_If_Null = false,
					Design = Burner.Design,
					Prefs = null,
				};

			// Update

			await Burner.Power_Up_And_Configure_Async ();


			API.DUT.Refresh_Die_Revision ();

			// Check compatibilty

			Si538xUIUtils.CheckDUTProgrammingCompatabilityResult result =
				await Si538xUIUtils.Check_DUT_Programming_Compatability (options);
			await Burner.Power_Down_Async ();

			// Update

			if (result.Success)
			{
				Status_Window = new FieldProgrammerNVMBurnStatusWindow ();
				Status_Window.Owner = this.Owner;
				Status_Window.Loaded += Status_Window_Loaded;
				// ShowDialog blocks until the window closes. The Loaded handler is detached
				// afterwards so it runs once for this window.
				Status_Window.ShowDialog ();
				Status_Window.Loaded -= Status_Window_Loaded;
			}
		}
		#endregion
	}
}
