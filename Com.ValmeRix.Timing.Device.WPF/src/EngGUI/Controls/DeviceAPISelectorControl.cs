/*
 * Wraps a device combo box that lists the master factory's device APIs through an optional filter,
 * and raises events when the list or the chosen device changes. On load it fills the list, starts
 * auto-discovery and subscribes to device changes; on unload it stops discovery and unsubscribes.
 * At design time both steps are skipped. Each device change is marshalled to the UI thread, where
 * the list is rebuilt and the list-changed event fires. A counter suppresses the combo's own
 * selection events during a rebuild, so a rebuild reports a selection change only when the
 * selected API differs.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
	/// <summary>
	/// DeviceAPISelectorControl.xaml の相互作用ロジック
	/// </summary>
	public partial class DeviceAPISelectorControl : UserControl
	{
		public class DeviceSelectionChangedEventArgs : EventArgs
		{
			public IDeviceAPI				API;
		}

		public event EventHandler<DeviceSelectionChangedEventArgs> DeviceSelectionChanged;

		public class DeviceListChangedEventArgs : EventArgs
		{
			public IEnumerable<IDeviceAPI>	APIs;
		}

		public event EventHandler<DeviceListChangedEventArgs> DeviceListChanged;

		/// <summary>
		/// Filter over the factory's APIs; when null, the any-API selector is used.
		/// </summary>
		public Func<IDeviceAPI, bool>			Selector			= null;

		/// <summary>
		/// Above zero while Refresh repopulates the combo, so selection changes it causes are not
		/// forwarded one by one.
		/// </summary>
		int ignore_selchanged = 0;
		public static DependencyProperty Show_Device_Count_Property = DependencyProperty.Register( "Show_Device_Count", typeof( bool ), typeof( DeviceAPISelectorControl ),
																									new FrameworkPropertyMetadata( true,
																																	FrameworkPropertyMetadataOptions.None,
																																	(DependencyObject d, DependencyPropertyChangedEventArgs e) => (d as DeviceAPISelectorControl).On_Show_Device_Count_Changed( e )
																																  )
																										   );
		[System.ComponentModel.Category("ValmeRix")]
		[System.ComponentModel.Description("Whether to show device count text below the combo box.")]
		public bool Show_Device_Count
		{
			get { return (bool) GetValue( Show_Device_Count_Property ); }
			set { SetValue( Show_Device_Count_Property, value ); }
		}

		public IDeviceAPI						Selection			=> Combo_Control.Selection.Item;
		public IEnumerable<IDeviceAPI>			APIs
		{
			get
			{
				// The Where query is deferred, so each enumeration reads the factory's list and
				// Selector as they are at that moment.
				Func<IDeviceAPI, bool> selector = Selector ?? DeviceAPI.Any_API_Selector;
				return MasterDeviceAPIFactory.APIs.Where( selector );
			}
		}

		public DeviceAPISelectorControl()
		{
			InitializeComponent();

			Loaded   += This_Loaded;
			Unloaded += This_Unloaded;

			// Starts with no selection and disabled until the first Refresh on load.
			Combo_Control.Select( null );
			Combo_Control.IsEnabled      = false;
			Combo_Control.SelectedItemChanged += Combo_Control_SelectedItemChanged;

			Refresh_Show_Device_Count();
		}

		private void This_Loaded( object sender, RoutedEventArgs e )
		{
			if ( UIUtils.Is_Design_Time( this ) ) return;

			Refresh();

			// Refresh runs before subscribing, so the list is filled even if no device change ever
			// arrives.
			MasterDeviceAPIFactory.Start_Auto_Discover();
			MasterDeviceAPIFactory.DeviceChange += MasterDeviceAPIFactory_DeviceChange;		
		}

		private void This_Unloaded( object sender, RoutedEventArgs e )
		{
			if ( UIUtils.Is_Design_Time( this ) ) return;

			MasterDeviceAPIFactory.Stop_Auto_Discover();
			MasterDeviceAPIFactory.DeviceChange -= MasterDeviceAPIFactory_DeviceChange;
			
		}

		protected void On_Show_Device_Count_Changed( DependencyPropertyChangedEventArgs e )
		{
			Refresh_Show_Device_Count();
		}

		private void MasterDeviceAPIFactory_DeviceChange( object sender, DeviceChangeEventArgs e )
		{
			UIUtils.Run_On_UI_Thread_Async( () =>
				{
					Refresh();
					OnDeviceListChanged( new DeviceListChangedEventArgs { APIs = APIs } );
				} );
		}

		private void Combo_Control_SelectedItemChanged( object sender, EventArgs e )
		{
			if ( ignore_selchanged == 0 )
			{
				OnDeviceSelectionChanged( new DeviceSelectionChangedEventArgs { API = Selection } );
			}
		}

		void Refresh()
		{
			var old_api = Selection;

			ignore_selchanged++;
			// The combo is reset to the first filtered API, or null when none match. With two APIs
			// the first is selected and the combo stays enabled; with one it is shown but
			// disabled, since there is nothing to choose.
			List<IDeviceAPI>	apis = APIs.ToList();
			Combo_Control.Init( apis, false, false, apis.FirstOrDefault() );
			
			Combo_Control.IsEnabled      = true;

			Device_List_Count_Label.Content = apis.Count;
			Combo_Control.IsEnabled      = apis.Count > 1;
			ignore_selchanged--;

			// Compares against the selection taken before the rebuild and fires a single event
			// only when the selected API differs.
			if ( old_api != Selection )
			{
				OnDeviceSelectionChanged( new DeviceSelectionChangedEventArgs { API = Selection } );
			}
		}



		protected virtual void OnDeviceListChanged( DeviceListChangedEventArgs e )
		{
			DeviceListChanged?.Invoke( this, e );
		}

		protected virtual void OnDeviceSelectionChanged( DeviceSelectionChangedEventArgs e )
		{
			DeviceSelectionChanged?.Invoke( this, e );
		}

		void	Refresh_Show_Device_Count()
		{
			Show_Device_Text_Panel.SetVisible( Show_Device_Count );
		}
	}
}
