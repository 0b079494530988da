/*
 * Edits an I2C base address through five check boxes backed by the design's Misc config.
 * Load_Address copies the stored byte into the boxes, and Store_Address builds a byte from them
 * and writes it back. The updating counter keeps these two paths from triggering each other. A
 * warning appears while the address is 0 and the control is enabled.
 */
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using VXK = A.VXK;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	/// <summary>
	/// Si5348NCF.xaml 的交互逻辑
	/// </summary>
	internal partial class Si538xBaseI2CAddressControl : UserControl
	{
		/// <summary>
		/// Above zero while the control itself is writing the boxes, so the resulting change events
		/// are not treated as user edits.
		/// </summary>
		private int updating;

		private Si538xDesign current_design;

		/// <summary>
		/// Returns null until Update has supplied a design, which the warning check relies on.
		/// </summary>
		private Si538xMiscConfig Misc
		{
			get
			{
				if (current_design == null)
				{
					return null;
				}
				return current_design.Config.Misc;
			}
		}

		public Si538xBaseI2CAddressControl()
		{
			InitializeComponent();
			// Runs before any design exists; Misc is null here, so the warning stays hidden.
			Update_Bad_Address_Warning();
			base.Unloaded += Si538xCommsRelatedControl_Unloaded;
			base.IsEnabledChanged += Si538xBaseI2CAddressControl_IsEnabledChanged;
		}

		public void Update(Si538xDesign design)
		{
			updating++;
			// Unsubscribing happens before current_design changes, because Misc still resolves to
			// the old design at this point.
			if (current_design != null)
			{
				Misc.PropertyChanged -= Misc_PropertyChanged;
			}
			current_design = design;
			// A null design throws here, since Misc becomes null.
			Misc.PropertyChanged += Misc_PropertyChanged;
			Update_Bad_Address_Warning();
			Load_Address();
			updating--;
		}

		private void Misc_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (updating <= 0)
			{
				updating++;
				Load_Address();
				updating--;
				Update_Bad_Address_Warning();
			}
		}

		private void Check_Addr_CheckChanged(object sender, EventArgs e)
		{
			if (updating <= 0)
			{
				Store_Address();
				Update_Address_Range();
			}
		}

		private void Si538xCommsRelatedControl_Unloaded(object sender, RoutedEventArgs e)
		{
			if (current_design != null)
			{
				Misc.PropertyChanged -= Misc_PropertyChanged;
			}
		}

		private void Si538xBaseI2CAddressControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			Update_Bad_Address_Warning();
		}

		private void Load_Address()
		{
			// Positions 2 through 6 of the stored byte map in order to T_A3, T_A2, T_A1, T_A0 and
			// T_Base.
			byte value = Misc.I2C_Base_Address.Value;
			T_A3.IsChecked = VXK.TA(value, 2);
			T_A2.IsChecked = VXK.TA(value, 3);
			T_A1.IsChecked = VXK.TA(value, 4);
			T_A0.IsChecked = VXK.TA(value, 5);
			T_Base.IsChecked = VXK.TA(value, 6);
			Update_Address_Range();
		}

		private void Store_Address()
		{
			// Starting from 0 means positions not covered by a check box are written as cleared.
			byte bits = 0;
			VXK.UA(2, ref bits, T_A3.IsChecked);
			VXK.UA(3, ref bits, T_A2.IsChecked);
			VXK.UA(4, ref bits, T_A1.IsChecked);
			VXK.UA(5, ref bits, T_A0.IsChecked);
			VXK.UA(6, ref bits, T_Base.IsChecked);
			Misc.I2C_Base_Address = bits;
		}

		private void Update_Address_Range()
		{
			T_Base_Addr_Range.Content = Misc.I2C_Address_Range_String;
		}

		private void Update_Bad_Address_Warning()
		{
			// Visibility depends on IsEnabled, which is why IsEnabledChanged also calls this
			// method.
			T_Bad_Address.SetVisible(Misc != null && (Misc.I2C_Base_Address == 0 && base.IsEnabled));
		}
	}
}
