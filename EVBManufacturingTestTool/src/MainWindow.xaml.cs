/*
 * Lets an operator pick a part family, choose one attached evaluation board, tick optional tests
 * and run them in order, logging each result on screen and to Test_Logger. The board can be a
 * known device API or an unrecognised USB device. Opts is the shared state: its Part_Family, API,
 * USB and Tests fields drive both the UI and the run, and its PropertyChanged events rebuild the
 * test list. Device-change events from USB discovery and the API factory both go to
 * Handle_Grouping, which picks a default board and redraws the board radio buttons. Execute_Tests
 * stops auto discovery and filters the tests, bootstraps a generator board if one is needed, runs
 * the tests on a worker task, then restarts discovery and re-enables the run button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using A;
using Com.ValmeRix.Timing;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Misc.EVBTesting;
using Com.ValmeRix.Timing.Device.Si538x.Misc.EVBTesting;
using Com.ValmeRix.Timing.Device.Si5332.Misc.EVBTesting;
using Com.ValmeRix.Timing.Logging;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace EVBManufacturingTestTool.Windows
{
	/// <summary>
	/// EVBManufacturingTestTool main window.
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Current selection and test list; its PropertyChanged event is what rebuilds the test
		/// panel when the board or family changes.
		/// </summary>
		public TestOpts Opts;
		/// <summary>
		/// Receives the session start time, each test's pass or fail result and every logged
		/// message.
		/// </summary>
		public EVBTestLogger Test_Logger;

#pragma warning disable CS0169
		static PartID Generator_Part;
#pragma warning restore CS0169

		/// <summary>
		/// Set by Execute_Tests and cleared by Switch_Testing_COMs; while true,
		/// Test_Buttons_Checked_Changed keeps the run button disabled so a second run cannot start.
		/// </summary>
		bool _tests_running;

		#region Properties.

		/// <summary>
		/// Part families supported by the test tool.
		/// </summary>
		public IEnumerable<PartFamilyID> Testable_Parts
		{
			get
			{
				// Only families whose service returns at least one EVB tester are offered in the
				// part family combo.
				return PartFamilyServices.Services.Keys.Where(id => PartFamilyServices.Service(id).EVB_Testers().Any());
			}
		}

		public PartFamilyService Service
		{
			get
			{
				// Looked up on every access, so it always follows the current Opts.Part_Family.
				return PartFamilyServices.Service(Opts.Part_Family);
			}
		}

		/// <summary>
		/// Generation from enumeration of discovered APIs based on device.
		/// </summary>
		public IEnumerable<IDUTEVBDeviceAPI> Discovered_APIs_In_Part_Family
		{
			get
			{
				// Lazy query, re-evaluated on each enumeration; Cast throws when enumerated if a
				// matching API does not implement IDUTEVBDeviceAPI.
				return (from api in MasterDeviceAPIFactory.APIs
					   where api.Part_Family_ID == Opts.Part_Family
					   select api).Cast<IDUTEVBDeviceAPI>();
			}
		}

		/// <summary>
		/// Generation from enumeration of discovered APIs that are not from a Generator EVB.
		/// </summary>
		public IEnumerable<IDUTEVBDeviceAPI> Non_Generator_APIs
		{
			get
			{
				// Used wherever a board under test is picked, so a generator board is not chosen
				// as the device being tested.
				return from api in Discovered_APIs_In_Part_Family
					   where !Is_Generator(api)
					   select api;
			}
		}

		/// <summary>
		/// Enumeration of unknown devices.
		/// </summary>
		public IEnumerable<USBXpressDevice> Unknown_Devices
		{
			get
			{
				// A USB device counts as unknown when its string form matches no known API's USB
				// string.
				return from dev in USBXpressDevice.Devices
					   where !MasterDeviceAPIFactory.APIs.Select(api => api.USB.ToString()).Contains(dev.ToString())
					   select dev;
			}
		}

		#endregion
		#region Constructors.

		/// <summary>
		/// Default constructor.
		/// </summary>
		public MainWindow()
		{
			InitializeComponent();

			Opts = new TestOpts();

			// Init log file.
			Test_Logger = new EVBTestLogger();
			// Timestamps the logging session before any test runs.
			Test_Logger.Session_Start = DateTime.Now;
			// Services must be registered before Testable_Parts is read for the combo binding
			// below, since it enumerates the registered services.
			PartFamilyServicesLoader.Add_Standard_Services(PartFamilyServicesLoader.AddOption.Valmerix);

			// Automatically discover devices upon app load.
			int discovered = USBXpressDevice.Discover();

			// Bind part family selection.
			ComboEdit_Part.Bind(Opts, nameof(TestOpts.Part_Family), Testable_Parts.Cast<object>(), false, false);

			// Bind and subscribe to propety changes.
			Opts.PropertyChanged += new PropertyChangedEventHandler(Opts_PropertyChanged);

			// Attach to USbXP device notifications.
			USBXpressDevice.DeviceChange += USBXpress_DeviceChange;
			// Both device-change sources end up in Handle_Grouping.
			MasterDeviceAPIFactory.DeviceChange += MasterDeviceAPIFactory_DeviceChange;

			// Init test group.
			EVBTester.Clock_Gen_API = new Si5380ClockGenAPI();
			// Sets the run button's initial enabled state from the current selection.
			Test_Buttons_Checked_Changed();

			// Closing the window ends the whole process, including any background discovery
			// threads.
			Closed += MainWindow_Closed;
		}

		#endregion
		#region Event handlers.

		private void Link_Docs_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				UIUtils.Cursor_Busy();

				// The path is relative to the current working directory; any failure is shown in a
				// message dialog.
				MiscUtils.Open_File(@"Documents\[20200419] EVB Manufacturing Test App Test List.pdf");
			}
			catch (Exception ex)
			{
				MessageWindow.Do_Show_Ex_Messages_Dialog("EVB Manufacturing Test Tool: Error Opening PDF File.", ex, "", "", "");
			}

			// Placed outside the try so the cursor is restored on both success and failure.
			UIUtils.Cursor_Normal();
		}

		private void Button_Logs_Click(object sender, RoutedEventArgs e)
		{
			var win = new LogManagerWindow()
			{
				WindowStartupLocation = WindowStartupLocation.CenterOwner,
				Owner = this,
			};
			var result = win.ShowDialog();
		}

		private void MainWindow_Closed(object sender, EventArgs e)
		{
			Environment.Exit(0);
		}

		void RadioButton_Unknown_EVB_Checked(object sender, RoutedEventArgs e)
		{
			var content = (sender as RadioButton).Content.ToString();
			Opts.API = null;
			// The handler is detached while USB is set; otherwise fill_only_part would run with
			// API null and reset USB back to null.
			Opts.PropertyChanged -= Opts_PropertyChanged;
			// First throws if the device is no longer listed as unknown when the button is
			// checked.
			Opts.USB = Unknown_Devices.First(dev => dev.ToString() == content);
			Opts.PropertyChanged += Opts_PropertyChanged;
			Test_Buttons_Checked_Changed();
			// Optional test boxes that cannot run without firmware are collapsed for an unknown
			// board; RadioButton_EVB_Checked makes them visible again.
			var chks = UIUtils.Find_Controls<SiCheckEdit>(Panel_Tests);
			var tests = from test in Opts.Tests
						where test.Run_If_No_Firmware
						select test.Label;
			chks.Where(chk => !tests.Contains(chk.Content)).ForEach(chk => chk.Visibility = Visibility.Collapsed);
		}

		void Button_Copy_To_Clipboard_Click(object sender, RoutedEventArgs e)
		{
			Logger_Test_Progress.Copy_To_Clipboard(true);
		}

		void ComboEdit_Part_SelectedItemChanged(object sender, EventArgs e)
		{
			// Nothing to rediscover until a family is chosen.
			if (Opts.Part_Family == PartFamilyID.None) return;

			// Re-discover.
			USBXpressDevice.Stop_Auto_Discover();
			// Auto discovery is stopped around this manual Discover and Regroup_Devices, then
			// restarted.
			USBXpressDevice.Discover();
			Regroup_Devices();
			USBXpressDevice.Start_Auto_Discover();
		}

		void Opts_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A USB change rebuilds the list for the board's own part ID, and a family change
			// rebuilds the generic list. Both run synchronously on the UI thread because Opts can
			// be changed from device-change handlers.
			if (e.PropertyName == nameof(TestOpts.USB))
			{
				// Update test list for the selected EVB.
				UIUtils.Run_On_UI_Thread_Sync(select_discovered_usb_batches_by_part_id);
			}

			// If part family changes.
			if (e.PropertyName == nameof(TestOpts.Part_Family))
			{
				// Update enabled test groups.
				UIUtils.Run_On_UI_Thread_Sync(fill_and_enable_tests);
			}
		}

		void Button_Run_Tests_Click(object sender, RoutedEventArgs e)
		{
			// Execute_Tests is async void and returns at its first await, so the second refresh
			// runs while tests may still be pending; _tests_running keeps the button disabled
			// until the run ends.
			Test_Buttons_Checked_Changed();
			Execute_Tests();
			Test_Buttons_Checked_Changed();
		}

		void RadioButton_EVB_Checked(object sender, RoutedEventArgs e)
		{
			// Get selected API based on content of checked radiobutton.
			var content = (sender as RadioButton).Content.ToString();
			// Matched by long board label; if two APIs share a label, the first one wins.
			var gg = MasterDeviceAPIFactory.APIs.First(api => api.Board_Label_Long == content);
			Opts.API = gg as IDUTEVBDeviceAPI;

			// Reset group visibility.
			var chks = UIUtils.Find_Controls<SiCheckEdit>(Panel_Tests);
			// Undoes the collapsing applied when an unknown board was checked.
			chks.ForEach(chk => chk.Visibility = Visibility.Visible);
		}

		/// <summary>
		/// When user changes which test are to be run.
		/// </summary>
		void CheckEdit_Test_Changed(object sender, RoutedEventArgs e)
		{
			Test_Buttons_Checked_Changed();
		}

		#endregion
		#region Advanced receivers.

		/// <summary>
		/// USBXPress device subsection.
		/// </summary>
		void USBXpress_DeviceChange(object sender, USBXpressDevice.DeviceChangeEventArgs e)
		{
			// USB plug or unplug events trigger a full regroup.
			Handle_Grouping();
		}

		void MasterDeviceAPIFactory_DeviceChange(object sender, DeviceChangeEventArgs e)
		{
			// API add or remove events trigger the same regroup.
			Handle_Grouping();
		}

		void EVBTests_Log_Message(object sender, LogMessageEventArgs e)
		{
			Log_Message(e);
		}

		/// <summary>
		/// Log the result of a single test.
		/// </summary>
		void Do_Run_Single_Test(EVBTester.EVBOperation test)
		{
			// Called after test.Start_Test returns, so Passed reflects the finished run.
			var result = test.Passed ? "Passed" : "Failed";
			var msg = new LogMessageEventArgs(test.Passed ? LogLevel.Success : LogLevel.Fail, test.Label + @" Test: " + result);

			#region Output results.

			LoggerControl.LogMessage logmsg = Logger_Test_Progress.Add(msg);
			// The result is recorded together with the current Opts selection.
			Test_Logger.Log_Test(test.Label, Opts, test.Passed);
			#endregion
		}

		void Execute_Tests_Advanced(IEnumerable<EVBTester.EVBOperation> operation_to_perform)
		{
			// One data snapshot is shared by every test in this run.
			EVBTesterData info = Get_Info();

			Test_Logger.All_Tests_Starting();
			foreach (var test in operation_to_perform)
			{
				// Queued asynchronously so the worker thread is not blocked while the UI adds the
				// line.
				UIUtils.Run_On_UI_Thread_Async(() =>
				{
					LoggerControl.LogMessage logmsg = Logger_Test_Progress.Add("Test Starting: " + test.Label + "...");
				});
				Test_Logger.Start_New_Test();
				test.Start_Test(info);
				Do_Run_Single_Test(test);

				// Pause before next test.
				if (test == operation_to_perform.Last()) continue;

				// No prompt follows the last test. For example, with three tests where the second
				// fails, the user is asked once after test two; answering No skips test three.
				if (!Continue_Prompt(test.Passed)) return;
			}
		}

		/// <summary>
		/// After a failed test, ask whether to continue with additional tests.
		/// </summary>
		bool Continue_Prompt(bool passed)
		{
			// A passed test always continues without asking.
			if (!passed)
			{
				if (!Run_It_Anyway_Prompt())
					return false;
			}
			return true;
		}

		bool Is_Generator(IDUTEVBDeviceAPI api)
		{
			// A board counts as a generator only by this single part ID.
			return api.Part_ID == PartID.SIM3C50AFM_EB;
		}

		/// <summary>
		/// Builds Opts.Tests from every tester of the current family. With Unknown it takes only
		/// general operations; with a part ID it also takes operations specialised for that part.
		/// Only optional tests get a checkbox, while mandatory tests go into Opts.Tests without
		/// one.
		/// </summary>
		void Handle_Grouping_Only_Part_ID(PartID partID = PartID.Unknown)
		{
			// Rebuild the list of tests.
			UIUtils.Clear_Children(Panel_Tests);

			if (Opts.Part_Family == PartFamilyID.None)
			{
				TextBlock_Tests_Message.Text = "Please Select a Part Family";
				return;
			}

			TextBlock_Tests_Message.Text = string.Format("{0} Selected", Opts.Part_Family);

			var testers = Service.EVB_Testers();
			var ops = new List<EVBTester.EVBOperation>();
			foreach (var tester in testers)
			{
				// Special case.
				IEnumerable<EVBTester.EVBOperation> sel;
				// For example, an operation specialised for a different part is dropped, while one
				// with no specialisation list is kept for every part.
				if (partID == PartID.Unknown)
					sel = tester.Operations.Where(op => op.Specialized_For_Parts.IsNullOrEmpty(true));
				else
					sel = tester.Operations.Where(op => op.Specialized_For_Parts.IsNullOrEmpty(true) || (op.Specialized_For_Parts != null && op.Specialized_For_Parts.Contains(partID)));

				// With the default Unknown, this drops operations whose exclusion list contains
				// Unknown.
				sel = sel
					.Where(op => op.Exclude_Parts == null || !op.Exclude_Parts.Contains(partID));
				foreach (var test in sel)
				{
					ops.Add(test);
					if (test.Optional)
					{
						var chk = new SiCheckEdit();
						chk.Content = test.Label;
						chk.Margin = new Thickness(5);
						chk.Unchecked += CheckEdit_Test_Changed;
						chk.Checked += CheckEdit_Test_Changed;
						Panel_Tests.Children.Add(chk);
					}
				}
			}
			// Replaces the previous list entirely.
			Opts.Tests = ops;
		}

		/// <summary>
		/// Ask whether to run the remaining tests; true if the user answers Yes.
		/// </summary>
		bool Run_It_Anyway_Prompt()
		{
			// Starts at NONE so that anything other than an explicit Yes returns false.
			MessageWindow.ResultID result = MessageWindow.ResultID.NONE;
			// Synchronous because it is reached from the worker thread during a run, and the
			// dialog must be shown on the UI thread.
			UIUtils.Run_On_UI_Thread_Sync(() =>
				result = MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.YesNo, DialogPictureID.Warning, "Do you want to continue", "", ""));
			return result == MessageWindow.ResultID.Yes;
		}

		void fill_only_part()
		{
			// With no API selected, the USB selection is cleared as well.
			if (Opts.API == null)
			{
				Opts.USB = null;
				return;
			}
			Test_Buttons_Checked_Changed();
			Opts.USB = Opts.API.USB;

			// Update test list.
			Handle_Grouping_Only_Part_ID(Opts.API.Part_ID);
		}

		void select_discovered_usb_batches_by_part_id()
		{
			fill_only_part();
		}

		void fill_and_enable_tests()
		{
			// With no part ID, only general operations are listed.
			Handle_Grouping_Only_Part_ID();
			Test_Buttons_Checked_Changed();
		}

		void No_Devices_Discovered()
		{
			// Show error message.
			// No EVBs discovered.
			TextBlock_Grouping_Message.Text = "No EVB Discovered";
			// Removes the board radio buttons from the previous listing.
			UIUtils.Clear_Children(Panel_Group);
		}

		void Test_Buttons_Checked_Changed()
		{
			var chks = UIUtils.Find_Controls<SiCheckEdit>(Panel_Tests).Where(chk => chk.IsChecked == true);
			// Enabled only when at least one optional box is ticked, a USB device is chosen, a
			// family is set and no run is in progress. A run therefore needs one ticked optional
			// test even though mandatory tests are always included.
			if (chks.Select(chk => chk.Content).IsNullOrEmpty(false) || Opts.USB == null || Opts.Part_Family == PartFamilyID.None || _tests_running)
				Button_Run_Tests.IsEnabled = false;
			else
				Button_Run_Tests.IsEnabled = true;
		}

		/// <summary>
		/// Hook up/down events for message passing between tests and GUI.
		/// </summary>
		/// <param name="hook"></param>
		void Attach_Test_Message_Events(bool hook)
		{
			// Only these two families have message events; any other family throws.
			switch (Opts.Part_Family)
			{
				case PartFamilyID.Si538x_4x:
					if (hook)
					{
						Si538xPartFamilyEVBTests.LogMessage += EVBTests_Log_Message;
						Si538xPartFamilyEVBTests.PromptMessage += Test_Message_Prompt;
					}
					else
					{
						Si538xPartFamilyEVBTests.LogMessage -= EVBTests_Log_Message;
						Si538xPartFamilyEVBTests.PromptMessage -= Test_Message_Prompt;
					}
					// Hook and unhook must pair up, or handlers would stack across runs;
					// Execute_Tests unhooks after the worker task finishes.
					return;
				case PartFamilyID.Si533x:
					if (hook)
					{
						Si5332PartFamilyEVBTests.LogMessage += EVBTests_Log_Message;
						Si5332PartFamilyEVBTests.PromptMessage += Test_Message_Prompt;
					}
					else
					{
						Si5332PartFamilyEVBTests.LogMessage -= EVBTests_Log_Message;
						Si5332PartFamilyEVBTests.PromptMessage -= Test_Message_Prompt;
					}
					return;
			}
			throw new Exception("Unsupported Part Family for test tool.");
		}

		void Test_Message_Prompt(object sender, EVBTestUtils.PromptMessageEventArgs e)
		{
			// Have to run on app thread because it's modal.
			MessageWindow.ResultID result = MessageWindow.ResultID.OK;
			// An OK-only prompt can never stop the test, since only a No answer clears
			// Continue_Test.
			var btns = e.Prompt_Buttons == EVBTestUtils.PromptMessageEventArgs.Buttons.OK ? MessageWindow.MessageButtons.OK : MessageWindow.MessageButtons.YesNo;
			UIUtils.Run_On_UI_Thread_Sync(() => result = MessageWindow.Do_Show_Dialog(btns, e.Message, "", ""));
			if (result == MessageWindow.ResultID.No)
				e.Continue_Test = false;
		}

		void Handle_Grouping()
		{
			// Unlike Regroup_Devices, these counts include generator boards. For example, one
			// generator plus one board under test gives a batch of 2 and preselects the
			// non-generator board, while a lone generator falls through to "No EVB Discovered".
			var discovered = Discovered_APIs_In_Part_Family;
			var unknown = Unknown_Devices;
			int discovery_count = discovered.Count();
			int unknown_count = unknown.Count();
			int batch_count = discovery_count + unknown_count;
			if (batch_count > 1)
			{
				// Set from the calling thread before the UI is rebuilt; this is null when only
				// generators or unknown devices are present.
				Opts.API = Non_Generator_APIs.FirstOrDefault();
				UIUtils.Run_On_UI_Thread_Sync(Selecting_Device);
				return;
			}
			if (batch_count == 1)
			{
				bool unknown_device = unknown_count == 1;
				// The && binds before the ||, so a single unknown device is highlighted whatever
				// the discovery count is.
				if (discovery_count == 1 && !Is_Generator(discovered.First()) || unknown_device)
				{
					UIUtils.Run_On_UI_Thread_Sync(() => Highlight_Single_Device(unknown_device));
					return;
				}
			}
			UIUtils.Run_On_UI_Thread_Sync(No_Devices_Discovered);
			Opts.API = null;
		}

		/// <summary>
		/// Re-group discovered EVBs after the part family changes.
		/// </summary>
		void Regroup_Devices()
		{
			// Runs on the caller's thread and, unlike Handle_Grouping, leaves generators out of
			// the count.
			var apis = Non_Generator_APIs;
			var unknown = Unknown_Devices;
			int discovery_count = apis.Count();
			int unknown_count = unknown.Count();
			int batch_count = discovery_count + unknown_count;
			if (batch_count > 1)
			{
				// With two unknown devices and no known boards, the API selection is left as it
				// was.
				if (discovery_count >= 1)
					Opts.API = apis.First();
				Selecting_Device();
				return;
			}
			if (batch_count == 0)
			{
				No_Devices_Discovered();
				return;
			}
			// The batch count is exactly 1 here, so this is true only when the single device is
			// unknown.
			bool unknown_device = unknown.Count() == 1;
			Highlight_Single_Device(unknown_device);
		}

		/// <summary>
		/// Select the only attached EVB.
		/// </summary>
		void Highlight_Single_Device(bool unknown_device)
		{
			if (!unknown_device)
				Opts.API = Non_Generator_APIs.First();
			else
				Opts.USB = Unknown_Devices.First();
			// Rebuilds the board list so the newly chosen device shows as checked.
			Selecting_Device();
		}

		/// <summary>
		/// List discovered EVBs and highlight the selected device.
		/// </summary>
		void Selecting_Device()
		{
			// Need to select firmware to run against attached device.
			UIUtils.Clear_Children(Panel_Group);

			// Same filter as Non_Generator_APIs.
			var apis = from api in Discovered_APIs_In_Part_Family where !Is_Generator(api) select api;
			int discovery_count = apis.Count();
			int unknown_count = Unknown_Devices.Count();

			// The count excludes generator boards.
			TextBlock_Grouping_Message.Text = string.Format("{0} EVB(s) Discovered", discovery_count + unknown_count);
			foreach (var API in apis)
			{
				var btn = new RadioButton()
				{
					Margin = new Thickness(5),
					Content = API.Board_Label_Long,
				};
				Panel_Group.Children.Add(btn);
				btn.Checked += RadioButton_EVB_Checked;
				// The handler is attached before IsChecked is set, so preselecting the current API
				// fires RadioButton_EVB_Checked and resets the test box visibility.
				btn.IsChecked = Opts.API == API;
			}

			foreach (var USB in Unknown_Devices)
			{
				var btn = new RadioButton()
				{
					Margin = new Thickness(5),
					Content = USB.ToString(),
				};

				Panel_Group.Children.Add(btn);
				btn.Checked += RadioButton_Unknown_EVB_Checked;
				// Preselecting an unknown device fires RadioButton_Unknown_EVB_Checked, which
				// clears API and collapses tests that need firmware.
				btn.IsChecked = Opts.USB == USB;
			}
		}

		EVBTesterData Get_Info()
		{
			// Bundles the selection and the generator API that each test receives.
			return new EVBTesterData()
			{
				USB = Opts.USB,
				API = Opts.API,
				Gen_API = EVBTester.Clock_Gen_API,
				Family_Service = this.Service,
			};
		}

		#endregion
		#region Testing. 

		/// <summary>
		/// Run tests.
		/// </summary>
		async void Execute_Tests()
		{
			// Disables the run button for the whole run.
			_tests_running = true;
			Test_Buttons_Checked_Changed();

			// Stop discovery thread.
			USBXpressDevice.Stop_Auto_Discover();

			// When testing manual EVBs, ensure that tests that must have firmware are skipped.
			var names = UIUtils.Find_Controls<SiCheckEdit>(Panel_Tests).Where(chk => chk.IsChecked == true).Select(chk => chk.Content).ToList();
			// Runs the ticked optional tests plus every mandatory test, in Opts.Tests order; names
			// is copied now so later UI changes do not alter the run.
			var evb_tests = Opts.Tests.Where(test => names.Contains(test.Label) || test.Optional == false);
			// No API means an unknown board, so only tests marked as able to run without firmware
			// are kept.
			bool unknown_mode = Opts.API == null;
			if (unknown_mode)
				evb_tests = evb_tests.Where(test => test.Run_If_No_Firmware);

			// Bootstrap a generator board if any test needs one.
			if (evb_tests.Any(test => test.Requires_Generator_Board))
			{
				// The prompt runs on a pool thread, which leaves the UI thread free for the
				// synchronous dialogs it shows.
				var result = await Task.Run(() => Bootstrap_Generator_Board_Prompt().Result);
				if (!result)
				{
					// Re-enables the run button when the generator setup was not completed.
					Switch_Testing_COMs();
					return;
				}
			}

			Message_Log_Test_Information("Tests STARTING...");

			// Handle test messages.
			Attach_Test_Message_Events(true);

			// Tests run on a worker thread; any exception ends the run and is reported as "Test
			// ABORTED" along with its messages.
			await Task.Run(() =>
			{
				try
				{
					// Bootstrap a board.
					if (Opts.API != null)
					{
						// Only a known board is bootstrapped before testing; an unknown board is
						// tested as it is.
						Service.Bootstrap_Test_EVB(Opts.API);
					}
					Execute_Tests_Advanced(evb_tests);
				}
				catch (Exception ex)
				{
					UIUtils.Run_On_UI_Thread_Async(() =>
					{
						LoggerControl.LogMessage msg = Logger_Test_Progress.Add(LogLevel.Fail, "Test ABORTED");
						LoggerControl.LogMessage msg2 = Logger_Test_Progress.Add(LogLevel.Fail, MiscUtils.Exception_Messages(ex));
						SystemSounds.Exclamation.Play();
					});
				}
			});

			// Unhooked only after the worker task has finished.
			Attach_Test_Message_Events(false);

			// After testing an unknown EVB, re-discover and rebuild the test list.
			if (unknown_mode)
			{
				// Testing an unknown board may change what is attached, so devices are discovered
				// again.
				int discovered = USBXpressDevice.Discover();
				Regroup_Devices();
				// Resets the test panel to the general list.
				Handle_Grouping_Only_Part_ID();
			}
			USBXpressDevice.Start_Auto_Discover();
			Switch_Testing_COMs();
		}

		/// <summary>
		/// Returns false when no generator is attached, the user cancels the selection or no known
		/// board is selected. Otherwise it flashes the chosen generator with firmware read from the
		/// board API's assembly and returns true.
		/// </summary>
		async Task<bool> Bootstrap_Generator_Board_Prompt()
		{
			Message_Log_Test_Information("Prompt Bootstrap Generator Board...");

			// Get a list of available generator APIs - Note that at the moment there is only one part.
			IEnumerable<IDUTEVBDeviceAPI> generator_apis = MasterDeviceAPIFactory.APIs.Cast<IDUTEVBDeviceAPI>().Where(api => Is_Generator(api));

			if (!generator_apis.Any())
			{
				// Prompt a message.
				UIUtils.Run_On_UI_Thread_Async(() => MessageWindow.Do_Show_Error_Dialog(string.Format("Cannot Find Required EVB: {0}", PartID.SIM3C50AFM_EB), "", ""));
				LoggerControl.LogMessage msg = Logger_Test_Progress.Add(LogLevel.Fail, "Tests ABORTED");
				USBXpressDevice.Start_Auto_Discover();
				return false;
			}

			// If more than one, then display a prompt to select.
			IDUTEVBDeviceAPI selected_api;
			// Count re-enumerates the lazy query.
			if (generator_apis.Count() > 1)
			{
				GeneratorBoardSelectionPrompt prompt = null;
				UIUtils.Run_On_UI_Thread_Sync(() =>
				{
					prompt = new GeneratorBoardSelectionPrompt(generator_apis);
					var result2 = prompt.ShowDialog();
				});
				// prompt is assigned inside the synchronous UI call, so it is set by the time this
				// line runs.
				if (prompt.Selected_API == null)
				{
					Message_Log_Test_Information("Tests CANCELED");
					return false;
				}
				selected_api = prompt.Selected_API;
			}
			else
			{
				selected_api = generator_apis.First();
			}

			Message_Log_Test_Information("Bootstrapping Generator Board...");

			// Needs Opts.API to be set. In unknown mode, with no API, the run stops here.
			if (Opts.API == null)
			{
				Message_Log_Test_Information("Tests ABORTED: Generator Board Requires A Known EVB", LogLevel.Fail);
				USBXpressDevice.Start_Auto_Discover();
				return false;
			}
			// The generator project path comes from the selected board's own family service.
			var expander = Opts.API.Family_Service.EVB_Test_Project(Opts.API);
			Assembly asm = Assembly.GetAssembly(Opts.API.GetType());
			Stream fw = MiscUtils.Get_Resource_Stream(asm, expander.Generator_Project_Path);
			await Task.Run(() =>
			{
				// The flash runs on another pool thread and is awaited before returning true.
				EVBTester.Clock_Gen_API.Bootstrap(selected_api, fw);
			});
			return true;
		}

		/// <summary>
		/// Log a message to the progress view and the test log.
		/// </summary>
		/// <param name="msg"></param>
		void Message_Log_Test_Information(string msg, LogLevel level = LogLevel.Info)
		{
			var lvl = new LogMessageEventArgs(level, msg);
			// Writes to both the on-screen log and the test log file.
			Log_Message(lvl);
		}

		void Log_Message(LogMessageEventArgs message)
		{
			Logger_Test_Progress.Add(message);
			// Only the message text is stored in the file; the level is kept only on screen.
			this.Test_Logger.Add(message.Message);
		}
		#endregion
		#region Miscellany.

		/// <summary>
		/// Mark testing as finished and refresh the run button.
		/// </summary>
		void Switch_Testing_COMs()
		{
			// Clearing the flag before the refresh lets the run button enable again.
			_tests_running = false;
			Test_Buttons_Checked_Changed();
		}
		#endregion
	}
}
