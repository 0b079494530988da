/*
 * Combo box of USB devices that supplies its own captions. An empty or unselected list reads
 * "Waiting for USB Discovery" until discovery has run at least once, and Caption_No_Devices after
 * that. Each device is labelled by its serial number, or by vendor and product ID when it has
 * none.
 */
using System.Windows;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
	public class USBSelectorComboEditControl : ComboEditControl < USBXpressDevice >
		{
				
			public USBSelectorComboEditControl ()
				{
				}
		
			/// <summary>
			/// Registered as a dependency property so the no-devices text can be set or bound in
			/// XAML; it defaults to "No Devices".
			/// </summary>
			public static DependencyProperty Caption_No_Devices_Property = DependencyProperty.Register ("Caption_No_Devices", typeof (string),
				typeof (USBSelectorComboEditControl), new FrameworkPropertyMetadata ("No Devices"));
				
			/// <summary>
			/// Text to show when USB is initialized but there are no devices found.
			/// </summary>
			[System.ComponentModel.Description ("Text to show when USB is initialized but there are no devices found."), System.ComponentModel.Category ("ValmeRix")]
			public string Caption_No_Devices
				{
					get
						{
							return (string)GetValue (Caption_No_Devices_Property);
						}
					set
						{
							SetValue (Caption_No_Devices_Property, value);
						}
				}
		protected override string Caption_Custom_Not_Selected ()
		{
			return "Select a USB Device";
		}

		protected override string Caption_For_Empty (ComboEditCaptionMode mode)
		{
			// A count of zero means no scan has run yet, so an empty list says nothing about which
			// devices are attached.
			if (USBXpressDevice.Num_Times_Discover_Called == 0)
				{
					return "Waiting for USB Discovery";
				}
			return Caption_No_Devices;
		}

		protected override string Caption_For_None (ComboEditCaptionMode mode)
		{
			return Caption_For_Empty (mode);
		}

		protected override string Caption_Fixed (ComboEditCaptionMode mode, USBXpressDevice item)
		{
			if (!string.IsNullOrEmpty (item.Strings.SerialNumber))
				{
					return item.Strings.SerialNumber;
				}
			// Used when the serial is null or empty; two such devices of the same model get the
			// same label.
			return item.Strings.VendorID + ":" + item.Strings.ProductID;
		}
		}

}
