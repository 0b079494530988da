/*
 * Shows a pin's control function as a caption with a popup editor. Just before the popup opens,
 * the popup control is bound to the current pin config. A ControlFunction change on the config
 * closes the popup and refreshes the caption. In a profile design, the editor is disabled when the
 * parent design already assigns a control function to the same pin.
 */
using System;
using System.Linq;
using System.Windows;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Si5332.UI
{
	public class PinControlFunctionEdit : PopupEditControlWithManager<PinControlFunctionPopup>
	{
		private Si5332PinConfig pin_config;

		public PinControlFunctionEdit()
		{
			// Subscribed once here, so each opening of the popup rebinds it to whatever pin_config
			// holds at that moment.
			Manager.BeforePopup += Manager_BeforePopup;
		}

		/// <summary>
		/// Must run before the popup is opened, since the popup handler and _Update both use
		/// pin_config.
		/// </summary>
		public void Bind(Si5332PinConfig config)
		{
			pin_config = config;
			pin_config.Add_PropertyChanged_Weak_Handler(Pin_Config_PropertyChanged);
			_Update();
		}

		private void Manager_BeforePopup(object sender, EventArgs e)
		{
			Manager.Control.Bind(pin_config);
		}

		private void Pin_Config_PropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			if (propertyChangedEventArgs.PropertyName == "ControlFunction")
			{
				Manager.Hide();
				_Update();
			}
		}

		/// <summary>
		/// Example: in a profile, if the parent pin with the same Index has a selection other than
		/// None, the control is disabled and its caption gains " (Not Available)"; outside a
		/// profile it is always enabled.
		/// </summary>
		private void _Update()
		{
			bool is_disabled = false;
			if (pin_config.Design.Is_Profile)
			{
				Si5332PinConfig si5332PinConfig = pin_config.Design.Multiprofile_Parent.Config.Misc.Input_Pins.FirstOrDefault((Si5332PinConfig pin) => pin_config.Index == pin.Index);
				if (si5332PinConfig != null && si5332PinConfig.Control_Function_Selection != Si5332PinControlledSelection.None)
				{
					is_disabled = true;
				}
			}
			base.IsEnabled = !is_disabled;
			base.Caption = Si5332Utils.Get_IO_Function(pin_config);
			if (is_disabled)
			{
				base.Caption += " (Not Available)";
			}
		}
	}
}
