/*
 * Supplies the captions a combo box shows for device APIs. The unselected, empty and none states
 * get empty text, and a listed item gets its long board label, or USB descriptor strings when that
 * fails.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
	internal class DeviceAPIComboEditControl : ComboEditControl<IDeviceAPI>
	{
		public DeviceAPIComboEditControl()
		{
		}

		protected override string Caption_Custom_Not_Selected()
		{
			return "";
		}

		protected override string Caption_For_Empty( ComboEditCaptionMode mode )
		{
			if ( USBXpressDevice.Num_Times_Discover_Called == 0 )
			{
				return "";
			}

			return "";
		}

		protected override string Caption_For_None( ComboEditCaptionMode mode )
		{
			return Caption_For_Empty( mode );
		}

		/// <summary>
		/// If reading the board label throws, a non-empty serial number is used; otherwise the
		/// vendor and product IDs are joined.
		/// </summary>
		protected override string Caption_Fixed( ComboEditCaptionMode mode, IDeviceAPI item )
		{
			try
			{
				return item.Board_Label_Long;
			}
			catch
			{
				if ( !string.IsNullOrEmpty( item.USB.Strings.SerialNumber ) )
				{
					return item.USB.Strings.SerialNumber;
				}

				return item.USB.Strings.VendorID + "" + item.USB.Strings.ProductID;
			}
		}
	}
}
