/*
 * Lets the user pick one device API that passes a predicate, and skips the window when discovery
 * finds exactly one match. Do_Show_Dialog builds the window, hands the predicate to the embedded
 * EngGUI control and shows it modally. OK copies EngGUI.Selection into Selection, while Cancel or
 * any other close leaves it null. While open, the window follows
 * MasterDeviceAPIFactory.DeviceChange to enable the select button and detaches on Closed.
 */
using System;
using System.Linq;
using System.Windows;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.Device.WPF.Windows
{
	public partial class APISelectorWindow : SiWindow
	{
		private IDeviceAPI selection;
		public IDeviceAPI Selection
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

		/// <summary>
		/// Subscribes to a static event, so the matching removal in This_Closed is what lets the
		/// window be released.
		/// </summary>
		private APISelectorWindow(Func<IDeviceAPI, bool> selector)
		{
			InitializeComponent();

			Icon = SiApp.Engine.Icon;

			MasterDeviceAPIFactory.DeviceChange += Si538xAPI_DeviceChange;
			Loaded += This_Loaded;
			Closed += This_Closed;
			UIUtils.Cursor_Normal();
		}
		public static IDeviceAPI Do_Show_Dialog(bool auto_select_if_one_device = true, Func<IDeviceAPI, bool> selector = null)
		{
			selector = selector != null ? selector : DeviceAPI.Any_API_Selector;

			if (auto_select_if_one_device)
			{
				// With two or more matches, no match, or any exception from discovery or the
				// predicate, control falls through to the dialog.
				try
				{
					MasterDeviceAPIFactory.Discover();
					var matches = MasterDeviceAPIFactory.APIs.Where(selector);
					if (matches.Count() == 1)
						return matches.First();
				}
				catch { }
			}

			APISelectorWindow windows = new APISelectorWindow(selector);
			windows.EngGUI.Selector = selector;
			windows.ShowDialog();
			return windows.Selection;
		}

		#region Events
		private void Si538xAPI_DeviceChange(object sender, DeviceChangeEventArgs e)
		{
			UIUtils.Run_On_UI_Thread_Sync(delegate
			{
				SelectButton.IsEnabled = MasterDeviceAPIFactory.APIs.Count > 0;
			});
		}

		private void This_Loaded(object sender, RoutedEventArgs e)
		{
			SelectButton.Focus();
		}
		private void This_Closed(object sender, EventArgs e)
		{
			MasterDeviceAPIFactory.DeviceChange -= Si538xAPI_DeviceChange;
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
