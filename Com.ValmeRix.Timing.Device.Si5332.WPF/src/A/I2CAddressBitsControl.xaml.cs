/*
 * Edits an I2C base address through six check boxes, one for each bit position from 1 to 6. Bind
 * stores the design, subscribes to its misc config and fills the boxes from I2C_Base_Address.
 * After that, config changes reload the boxes, and user clicks rebuild the address from the boxes
 * and write it back. The updating counter is shared by the handlers and keeps loads from being
 * treated as user edits. A range label and a zero-address warning image follow the stored value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

using Com.ValmeRix.Timing.Device.Si5332.Data;



namespace A
{
	internal partial class I2CAddressBitsControl : UserControl
	{
		/// <summary>
		/// Nonzero while Bind runs, and both handlers return early then.
		/// </summary>
		private int updating;

		private Si5332Design design;
		private Si5332MiscConfig Misc
		{
			get
			{
				// Returns null until Bind supplies a design, so members that read Misc fail before
				// then.
				if (design == null)
					return null;
				return design.Config.Misc;
			}
		}



		public I2CAddressBitsControl()
		{
			InitializeComponent();
		}


		public void Bind(Si5332Design design)
		{
			updating++;
			this.design = design;

			Misc.Add_PropertyChanged_Weak_Handler(Misc_PropertyChanged);


			UpdateZeroAddressWarning();
			LoadAddressBits();

			updating--;
		}




		private void Misc_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (updating > 0)
				return;

			LoadAddressBits();
			UpdateZeroAddressWarning();
		}


		private void Check_Addr_CheckChanged(object sender, EventArgs e)
		{
			if (updating > 0)
				return;

			// Stores the address first, so the range label reads the new value.
			StoreAddressBits();
			UpdateAddressRange();
		}


		private void LoadAddressBits()
		{
			byte address = this.Misc.I2C_Base_Address.Value;

			bit1Check.IsChecked = VXK.TA(address, 1);
			bit2Check.IsChecked = VXK.TA(address, 2);
			bit3Check.IsChecked = VXK.TA(address, 3);
			bit4Check.IsChecked = VXK.TA(address, 4);
			bit5Check.IsChecked = VXK.TA(address, 5);
			bit6Check.IsChecked = VXK.TA(address, 6);

			UpdateAddressRange();
		}


		private void StoreAddressBits()
		{
			byte address = 0;
			VXK.UA(1, ref address, bit1Check.IsChecked);
			VXK.UA(2, ref address, bit2Check.IsChecked);
			VXK.UA(3, ref address, bit3Check.IsChecked);
			VXK.UA(4, ref address, bit4Check.IsChecked);
			VXK.UA(5, ref address, bit5Check.IsChecked);
			VXK.UA(6, ref address, bit6Check.IsChecked);

			Misc.I2C_Base_Address = address;
		}
		private void UpdateAddressRange()
		{
			addressRangeLabel.Content = Misc.I2C_Address_Range_String;
		}

		private void UpdateZeroAddressWarning()
		{

			bool isZero = Misc.I2C_Base_Address == 0;

			// The warning appears only when the address is zero and the control is enabled.
			zeroAddressImage.SetVisible(Misc != null && isZero && IsEnabled);
		}



	}
}
