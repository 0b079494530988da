using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Timer = System.Timers.Timer;
namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
	/// <summary>
	/// Interaction logic for USBSelectorControl.xaml
	/// </summary>
	public partial class USBSelectorControl
	   {

		   public DoesSupportUSBXpressDeviceDelegate Supported_Callback;

		   private Timer Renew_Timer;
		   /// <summary>
		   /// Starts at -1 so the first tick always differs from any real count and triggers the
		   /// first discovery.
		   /// </summary>
		   private int Num_Last_Seen_At_Rescan = -1;

		   public USBSelectorControl ()
			   {
				   InitializeComponent ();
				   Loaded += USBSelectorControl_Loaded;
				   Unloaded += USBSelectorControl_Unloaded;

				   ComboEdit.Select (null);

				   ComboEdit.IsEnabled = false;
			   }

			/// <summary>
			/// Gets the selected device.  Returns null if no device is selected
			/// </summary>
		   public USBXpressDevice Selection
			   {
				   get
					   {
						   return ComboEdit.Selection.Item;
					   }
			   }

			/// <summary>
			/// Discovers what devices are connected to the computer.  Refreshes the list of devices.
			/// Call this method to 'rescan' the computer for devices (i.e. after a device has been plugged in or unplugged)
			/// </summary>
		   public void Discover ()
			   {
				   try
					   {
						   USBXpressDevice.Discover (Supported_Callback);

						   // The first discovered device is selected by default; with no devices
						   // FirstOrDefault gives null.
						   ComboEdit.Init (USBXpressDevice.Devices, false, false, USBXpressDevice.Devices.FirstOrDefault ());

						   ComboEdit.IsEnabled = true;

						   Label_Num_Devices.Content = USBXpressDevice.Devices.Count;

						   // Enabled above only briefly; the final state follows whether any
						   // device was found.
						   ComboEdit.IsEnabled = USBXpressDevice.Devices.Count > 0;
					   }
				   catch (Exception ex)
					   {
						   // On failure the combo is disabled and the count shows zero, so a stale
						   // list cannot be picked.
						   ComboEdit.IsEnabled = false;
						   Label_Num_Devices.Content = 0;
						   MessageWindow.Do_Show_Warning_Dialog ("Error initializing USB: " + ex.XToLogString (), "USB Error", "");
					   }
			   }

		   private void USBSelectorControl_Loaded (object sender, RoutedEventArgs e)
			   {
				   if (!this.Is_Design_Time ())
					   {
						   Renew_Timer = new Timer ();
						   Renew_Timer.Interval = 100;
						   Renew_Timer.Start ();
						   Renew_Timer.Elapsed += Timer_Elapsed;
					   }

			   }
		   /// <summary>
		   /// The timer is created only at run time, hence the null check for design-time unloads.
		   /// </summary>
		   private void USBSelectorControl_Unloaded (object sender, RoutedEventArgs e)
			   {
				   if (Renew_Timer != null)
					   {
						   Renew_Timer.Stop ();
						   Renew_Timer.Dispose ();
					   }
			   }

		   /// <summary>
		   /// Runs on a timer thread every 100 ms; only the device count is compared there, and the
		   /// full rescan is posted to the UI thread because it touches controls.
		   /// </summary>
		   private void Timer_Elapsed (object sender, System.Timers.ElapsedEventArgs e)
			   {
				   var now = USBXpress.Get_Num_Devices ();
				   if (now != Num_Last_Seen_At_Rescan)
					   {
						   UIUtils.Run_On_UI_Thread_Async (Discover);

						   // The count is recorded when the rescan is queued, not when it
						   // finishes, so one change posts only one rescan.
						   Num_Last_Seen_At_Rescan = now;
					   }
			   }
	   }
}
