/*
 * Lets the user pick one USBXpress device, and returns it without a window when discovery reports
 * exactly one device. Do_Show_Dialog passes the optional support callback to the embedded EngGUI
 * control and shows the window modally. OK copies EngGUI.Selection into Selection, and Cancel or
 * any other close returns null. DeviceChange is followed only between Loaded and Closed, to enable
 * the OK button while any device exists.
 */
using System;
using System.Windows;

using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Windows
{
	public partial class USBSelectorWindow : SiWindow
	{
		private USBXpressDevice selection;
		public USBXpressDevice Selection
		{
			get
			{
				return selection;
			}
			private set
			{
				selection = value;
			}
		}

		public USBSelectorWindow()
		{
			InitializeComponent();

			Icon = SiApp.Engine.Icon;
		
			Loaded += USBSelectorWindow_Loaded;
			Closed += USBSelectorWindow_Closed;

			UIUtils.Cursor_Normal();
		}
		public static USBXpressDevice Do_Show_Dialog(DoesSupportUSBXpressDeviceDelegate supported_callback = null, bool auto_select_if_one_device = true)
		{
			if (auto_select_if_one_device)
			{
				try
				{
					// The count returned by Discover decides the outcome; a failure during
					// discovery is swallowed and the dialog is shown instead.
					if (USBXpressDevice.Discover(supported_callback) == 1)
						return USBXpressDevice.Devices[0];
				}
				catch { }
			}

			USBSelectorWindow w = new USBSelectorWindow();
			w.EngGUI.Supported_Callback = supported_callback;
			w.ShowDialog();
			return w.Selection;
		}

		#region Events
		private void USBSelectorWindow_Loaded(object sender, RoutedEventArgs e)
		{
			USBXpressDevice.DeviceChange += USBXpressDevice_DeviceChange;
			Button_OK.Focus();
		}
		private void USBSelectorWindow_Closed(object sender, EventArgs e)
		{
			USBXpressDevice.DeviceChange -= USBXpressDevice_DeviceChange;
		}

		private void USBXpressDevice_DeviceChange(object sender, USBXpressDevice.DeviceChangeEventArgs e)
		{
			// Counts every known device without applying the support callback, and runs on
			// whichever thread raises the event.
			Button_OK.IsEnabled = USBXpressDevice.Devices.Count > 0;
		}

		private void Button_OK_Click(object sender, RoutedEventArgs e)
		{
			Selection = EngGUI.Selection;
			Close();
		}
		private void Button_Cancel_Click(object sender, RoutedEventArgs e)
		{
			Selection = null;
			Close();
		}
		#endregion
	}
}
