/*
 * Drives a field programmer so an Si538x device can be checked for an NVM fix, given a trial fix
 * in volatile registers, or have the fix burned permanently. On load the window starts the
 * programmer API, listens for socket changes and starts USB auto-discovery; unload undoes both.
 * Each button goes through Do, which runs Detect, Test or Burn, logs any exception and then powers
 * the device down. All three start with Init, which applies the programmer prefs, searches for the
 * attached device, builds a new fixer and classifies the result. Only an Able_To_Fix result lets
 * Test write the fix to volatile registers, or Burn write it and then burn it.
 */
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer;
using Com.ValmeRix.Timing.Device.IO;
using static Com.ValmeRix.Timing.Device.IO.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Logging;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Linq;
using System.Windows;
using NotifyPropertyChanged = Com.ValmeRix.Timing.Misc.NotifyPropertyChanged;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows {

	/// <summary>
	/// Interaction logic for Si538xNVMFixWindow.xaml
	/// </summary>
	public partial class Si538xNVMFixWindow : Window {

		/// <summary>
		/// The parameterless constructor passes in the app-wide stuck-divider tool prefs, so the
		/// bound controls edit that shared instance directly.
		/// </summary>
		private readonly Si538xNVMFixWindowPrefs Prefs;

		/// <summary>
		/// This stays null until Loaded runs, and stays null if bootstrapping fails; the window
		/// then closes, and Unloaded checks for null before it unsubscribes.
		/// </summary>
		private FieldProgrammerDeviceAPI API = null;
		private Si538xNVMFixer Fixer = null;

		/// <summary>
		/// The cast throws InvalidCastException if the programmer's DUT is not an Si538xDUT.
		/// </summary>
		private Si538xDUT DUT => (Si538xDUT)API.DUT;
		/// <summary>
		/// This is null whenever the current fixer is not the fixregs variant, so callers must
		/// check it.
		/// </summary>
		private Si538xNVMFixerViaFixregs Fixer_Fixregs => Fixer as Si538xNVMFixerViaFixregs;

		public Si538xNVMFixWindow(Si538xNVMFixWindowPrefs prefs) {
			InitializeComponent();

			Prefs = prefs;
			// Verbose is set to true each time the window opens, whatever value was stored before.
			Prefs.Verbose = true;

			Button_Detect.ToolTip = AT.g(k._55C);
			Button_Test  .ToolTip = AT.g(k._596);
			Button_Burn  .ToolTip = AT.g(k._5EF);

			Si538xNVMFixRadioPopupEditControl.Bind(Prefs, ns.p(() => Prefs.Fix));
			Verbose_CheckEdit.Bind(Prefs, ns.p(() => Prefs.Verbose));

			LoggerControlButtons.Bind(LoggerControl);

			Loaded   += Si538xNVMFixWindow_Loaded;
			Unloaded += Si538xNVMFixWindow_Unloaded;
        }

		public Si538xNVMFixWindow() : this(Si538xUIUtils.Prefs.Stuck_Divider_NVM_Fix_Tool) {
		}

		private void Si538xNVMFixWindow_Loaded(object sender, RoutedEventArgs e) {
			API = TimingUIUtils.Bootstrap_FP_API() as FieldProgrammerDeviceAPI;
			if (API == null) { Close(); return; }

			API.FP.SocketChanged += FP_SocketChanged;

			Refresh_GUI();

			USBXpressDevice.Start_Auto_Discover();
		}

		private void Si538xNVMFixWindow_Unloaded(object sender, RoutedEventArgs e) {
			if (API == null) return;

			API.FP.SocketChanged -= FP_SocketChanged;

			USBXpressDevice.Stop_Auto_Discover();
		}

		private void FP_SocketChanged(object sender, SocketChangedEventArgs e) {
			// Socket events may be raised off the UI thread, so the refresh is marshalled to it
			// and waits there until it finishes.
			UIUtils.Run_On_UI_Thread_Sync(new Action(Refresh_GUI));
		}

		private void Button_Detect_Click(object sender, RoutedEventArgs e) => Do(new Action(Detect));
		private void Button_Test_Click  (object sender, RoutedEventArgs e) => Do(new Action(Test));
		private void Button_Burn_Click  (object sender, RoutedEventArgs e) => Do(new Action(Burn));

		private void Refresh_GUI() {
			if (API.FP.Is_Socketed) {
				Prefs.FP.Comms_Mode = FieldProgrammerCommMode.Redirected_By_ValmeRix_EVB_SPI;   //Force this
				Prefs.FP.SPI_Speed  = 12e6;
			}

			FPConfig.Bind(
				new FieldProgrammerConfigPopupEdit.Options {
					FP   = API.FP,
					Prefs= Prefs.FP,
					Use  = FieldProgrammerUse.NVM_Programming, //Force this

					Forced_Family = FieldProgrammerDeviceFamilyID.Si538xStandard, //Force this

					Family_Visibility  = FieldProgrammerConfigPopupEdit.FamilyVisibility.HideAways,
					Show_Socket_Wire_Mode = true
				});
			FPConfig.IsEnabled = !API.FP.Is_Socketed;
		}

		private void Last_Fixer_Message(object sender, Si538xNVMFixer.MessageEventArgs e) {
			LoggerControl.LogMessage msg = LoggerControl.Add(e.Message);
		}

		/// <summary>
		/// Release_FP sits after the try/catch, so the device is powered down after success and
		/// after a logged failure alike; Release_FP catches and logs its own errors.
		/// </summary>
		private void Do(Action A) {
			try {
				A();
			}
			catch (Exception x) {
				LoggerControl.Add(LogLevel.Error, x.ToStringWithType());
			}

			Release_FP();
		}

		private enum N {
			Fix_Not_Needed,
			Undetermined,
			Problem_Detected_But_Not_Fixable,
			Able_To_Fix
		}

		/// <summary>
		/// The order matters: the prefs must be assigned before Configure_FP_From_Prefs, and the
		/// device search must run before Setup_Fixer, because the fixer is built on the DUT found.
		/// A NotSupported or unknown support level throws, and Do logs the exception.
		/// </summary>
		private N Init(bool Detect) {
			API.FP_Prefs = Prefs.FP;
			API.Configure_FP_From_Prefs();

			API.Ready_For_Programming(ReadyForProgrammingScan.Full_Search); //We don't know what/if we have attached so do a search.

			Setup_Fixer();

			Si538xIdentifierSettings id = DUT.Read_ID_Settings();
			// A part whose ID is only given in its part number is not handled and stops the run
			// here.
			if (id.Part_ID == PartID.Listed_In_Part_Number) throw new NotImplementedException();

			LoggerControl.Add(k._5EF, id.Part_Number);

			switch (Fixer.Support_Level()) {
				case Si538xNVMFixer.Support.NotApplicable:     
					LoggerControl.LogMessage msg1 = LoggerControl.Add(LogLevel.Warning, k._5FC);
					return N.Fix_Not_Needed;

				case Si538xNVMFixer.Support.NotSupported:
					throw new Exception(k._E75);
	
				case Si538xNVMFixer.Support.FullySupported:
					if (!Fixer.Update_Needed()) {
						LoggerControl.Add(LogLevel.Info, k._616);
						return N.Fix_Not_Needed;
					}
					else {
						LoggerControl.LogMessage msg2 = LoggerControl.Add(LogLevel.Warning, k._635);

						if (!Fixer.NVM_Can_Be_Burned()) {
							LoggerControl.LogMessage msg3 = LoggerControl.Add(LogLevel.Error, k._654);
							return N.Problem_Detected_But_Not_Fixable;
						}
						else
							return N.Able_To_Fix;
					}

				default:
					throw new NotImplementedException();
			}
		}

		private void Write_Fix(bool Volatile) {
			// This volatile write happens for both Test and Burn, so Burn programs the same values
			// that a volatile test would apply.
			Fixer.Write_Volatile();   //Since used volatilty to test, must do at least this much.

			if (Volatile) {
				LoggerControl.Add(LogLevel.Info, k._673);

				Si538xNVMFixerViaFixregs fixer = Fixer_Fixregs;
				// Settings that need fixregs raise an extra warning after a volatile-only write.
				if (fixer != null && fixer.Patch_Settings_Needing_Fixregs().Any())
				{
					LoggerControl.LogMessage msg1 = LoggerControl.Add(LogLevel.Warning, k._6A4);
				}

				if (API.FP.Is_Socketed) {
					LoggerControl.LogMessage msg2 = LoggerControl.Add(LogLevel.Warning, k._7E2);		}
			}
			else
				LoggerControl.Add(k._673);
		}

		private void Release_FP() {
			// An undetermined target means no device was reached, so there is nothing to power
			// down.
			if (API.FP.Target == FieldProgrammerTarget.Undetermined) return;

			try {
				API.FP.Set_DUT_Power(connect: false,release_final_reset: false);
			}
			catch (Exception x) {
				LoggerControl.Add(LogLevel.Warning, k._6E3 + x.ToStringWithType());
			}
		}

		private void Setup_Fixer() {
			// The old fixer is unsubscribed first, so each run's messages reach the log only once.
			if (Fixer != null)
				Fixer.Message -= Last_Fixer_Message;

			Fixer = Si538xNVMFixer.Create(Prefs.Fix, DUT);
			Fixer.Message += Last_Fixer_Message;
		}

		private void Detect() {
			LoggerControl.LogMessage msg1 = LoggerControl.Add_Marker(k._71C);
			N n = Init(Detect: true);
		}

		private void Test() {
			LoggerControl.Add_Marker(k._7BB);
			if (Init(Detect: false) == N.Able_To_Fix) {
				Write_Fix(Volatile: true);
			}
		}

		private void Burn() {
			LoggerControl.LogMessage msg1 = LoggerControl.Add_Marker(k._7EC);
			if (Init(Detect: false) == N.Able_To_Fix) {
				Write_Fix(Volatile: false);
				// Burning only happens after Init reports Able_To_Fix and the volatile write has
				// finished without throwing.
				Fixer.Burn();
				LoggerControl.Add(LogLevel.Info, k._856);
			}
		}

		[Serializable]
		public class Si538xNVMFixWindowPrefs : NotifyPropertyChanged {

			public static string   Fix_Key;
			public static string Verbose_Key;

			public FieldProgrammerInterfacePrefs FP = new FieldProgrammerInterfacePrefs();

			/// <summary>
			/// The fix ID chosen here decides which fixer Si538xNVMFixer.Create builds in
			/// Setup_Fixer.
			/// </summary>
			public Si538xNVMFixer.FixID Fix {
				get { return Get_Or_Create<Si538xNVMFixer.FixID>(); }
				set { Set(value); }
			}

			public bool Verbose {
				get { return Get_Or_Create<bool>(); }
				set { Set(value); }
			}
		}
	}
}
