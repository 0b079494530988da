using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Controls.Config.HostInterface
{

	public partial class BaseI2CAddressControl
		{

			public BaseI2CAddressControl()
				{
					InitializeComponent();

					IsEnabledChanged += Si55xxBaseI2CAddressControl_IsEnabledChanged;

					Image_Info.SetVisible(true);

					Addr_Bit0_Flex.SetVisible(false);
					Addr_Bit0_ADDR_Pin.SetVisible(true);
					Addr_Bit1_Flex.SetVisible(true);
					Addr_Bit1_CSB_Pin.SetVisible(false);
				}

			/// <summary>
			/// A counter, not a flag, so nested Refresh and Load calls only re-enable events once
			/// all have returned.
			/// </summary>
			private int Suppress_Events;
			private NotifyPropertyChangedObjectHelper Helper_For_Object;
			private ControlHelper Control_Helper;

			public void Bind(object obj, string property, ControlHelper helper)
			{
				if (Helper_For_Object != null)
				{
					Helper_For_Object.Dispose();
				}

				Helper_For_Object = new NotifyPropertyChangedObjectHelper(obj, property, Data_PropertyChanged);

				Control_Helper = helper;

				Refresh();
			}

			public void Refresh()
			{
				// Loading sets the checkboxes, which would fire CheckChanged and save back while
				// the bits are only half loaded.
				Suppress_Events++;

				Show_Error();
				Load();

				Suppress_Events--;
			}

			/// <summary>
			/// Events raised by this control's own Save are ignored while suppression is active.
			/// </summary>
			private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				// this is to avoid a problem when the user updates the 
				// address bits in this control and this control then
				// updates the binded propety, which results in a change
				// event which calls load (which again updates the property and this control)
				if (Suppress_Events > 0)
				{
					return;
				}

				Suppress_Events++;

				Load();

				Show_Error();

				Suppress_Events--;
			}

			/// <summary>
			/// User edits write straight to the bound property and refresh the range labels.
			/// </summary>
			private void Check_Addr_CheckChanged(object sender, EventArgs e)
			{

				if (Suppress_Events > 0)
				{
					return;
				}

				Save();
				Set_Address_Range_Labels();
			}


			/// <summary>
			/// This is needed when the device may not be ready yet to configure.
			/// For example, a function may bind itself prematurely (before it has been initialized).
			/// So we add an is enabled property to this control so that the bindings begin working when is is enabled, such as the function initialized
			/// </summary>
			private void Si55xxBaseI2CAddressControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
			{
				Show_Error();
			}

			// Loads the data (addresses) from the bound data object into the GUI
			private void Load()
			{
				// The bound value must be readable as a byte; bit 7 is not shown.
				var addr = (byte)Helper_For_Object.Get_Value<byte>();

				// Bit0
				Addr_Bit0_Flex.IsChecked = ((uint)addr).HasBit(0);
				// A pin-controlled bit hides its checkbox and shows the pin name instead, but the
				// checkbox still keeps the loaded bit.
				Addr_Bit0_Flex.SetVisible(!Control_Helper.Is_Bit_Pin_Controlled(0));
				Addr_Bit0_ADDR_Pin.SetVisible(Control_Helper.Is_Bit_Pin_Controlled(0));

				// Bit1
				Addr_Bit1_Flex.IsChecked = ((uint)addr).HasBit(1);
				Addr_Bit1_Flex.SetVisible(!Control_Helper.Is_Bit_Pin_Controlled(1));
				Addr_Bit1_CSB_Pin.SetVisible(Control_Helper.Is_Bit_Pin_Controlled(1));

				// Bit2-6
				Addr_Bit2.IsChecked = ((uint)addr).HasBit(2);
				Addr_Bit3.IsChecked = ((uint)addr).HasBit(3);
				Addr_Bit4.IsChecked = ((uint)addr).HasBit(4);
				Addr_Bit5.IsChecked = ((uint)addr).HasBit(5);
				Addr_Bit6.IsChecked = ((uint)addr).HasBit(6);

				// Saving right after loading writes back the normalised address, with
				// pin-controlled bits and bit 7 cleared. Example: 0xD3 with bits 0 and 1 pin
				// controlled saves as 0x50.
				Save();

				// set the label text
				Set_Address_Range_Labels();
			}

			// saves the data (bits) of the user control into the bound addresses
			private void Save()
			{
				// The address is rebuilt from zero, so any bit not set below is cleared in the
				// bound value.
				byte addr_new = 0;

				// this is Bit0			
				BitUtils.Set_Bit(0, ref addr_new, Addr_Bit0_Flex.IsChecked && !Control_Helper.Is_Bit_Pin_Controlled(0));
				BitUtils.Set_Bit(1, ref addr_new, Addr_Bit1_Flex.IsChecked && !Control_Helper.Is_Bit_Pin_Controlled(1));

				// Bits 2-7
				BitUtils.Set_Bit(2, ref addr_new, Addr_Bit2.IsChecked);
				BitUtils.Set_Bit(3, ref addr_new, Addr_Bit3.IsChecked);
				BitUtils.Set_Bit(4, ref addr_new, Addr_Bit4.IsChecked);
				BitUtils.Set_Bit(5, ref addr_new, Addr_Bit5.IsChecked);
				BitUtils.Set_Bit(6, ref addr_new, Addr_Bit6.IsChecked);
				// Keeps the value within the 7-bit I2C address range of 0 to 127.
				BitUtils.Set_Bit(7, ref addr_new, false); // 7th bit must be off!

				// Fix issue where updating an address that contains another property would not update the property.  
				// For example, CS, ADDR property that also contains a device number (like reference clock) which we would like to update
				Helper_For_Object.Set_With_Catch(addr_new);
			}

			private void Set_Address_Range_Labels()
			{
				Lbl_Addr_Range_Caption.Text = Control_Helper.Address_Range_Caption();

				Lbl_Addr_Range_Configured.Text = Control_Helper.Address_Range_Configured();

				// The configured text is indented only when a caption precedes it.
				Lbl_Addr_Range_Configured.SetMarginLeft(string.IsNullOrEmpty(Lbl_Addr_Range_Caption.Text) ? 0 : 10);
			}

			/// <summary>
			/// Does nothing until a helper is bound; the error icon shows only while the control is
			/// enabled.
			/// </summary>
			private void Show_Error()
			{
				if (Control_Helper == null)
					return;

				var err = Control_Helper.Error((byte)Helper_For_Object.Get_Value<byte>());

				Image_Info.SetVisible(!string.IsNullOrEmpty(err) && this.IsEnabled);

				Image_Info.ToolTip = err;
			}

			/// <summary>
			/// Presents an abstract way of describing and querying the control based on the 
			/// device it is addressing.
			/// For example, this helper indicates that the control can address a maximum of four devices
			/// </summary>
			public abstract class ControlHelper
				{
					/// <summary>
					/// Indicates if the address bit will be configured by the corresponding pin (ADDR/CS) (e.g., the pin state) or by i2c
					/// </summary>
					public virtual bool Is_Bit_Pin_Controlled(int bit_i)
						{
							// By default every bit is treated as pin controlled, so both low bits
							// save as zero unless a subclass overrides this.
							return true;
						}
			
					/// <summary>
					/// A help string which describes the bits and relation to the address range. 
					/// Example bit0 is controlled by the ADDR pin, bit1 is controlled by the CSB pin, then:
					/// the address range caption is "1101 00xy (Dh-10h)
					/// </summary>
					public virtual string Address_Range_Caption()
						{
							// Returns the first caption as soon as any bit 0 to 6 is pin
							// controlled.
							for (int i = 0; i <= 6; i++)
								{
									if (Is_Bit_Pin_Controlled(i))
										{
											return "0101 00xy (Ah-0h)";
										}
								}
			
							return "0101 0010 (52h only)";
						}
			
					/// <summary>
					/// Shows what address this control is configured for in plain english.  For example "2A (43)
					/// </summary>
					public abstract string Address_Range_Configured();
			
					/// <summary>
					/// Allows a device to report if there is an error/conflict with the selected address
					/// </summary>
					public virtual string Error(byte address)
						{
							// Zero is the only address rejected by default; an empty string means
							// no error.
							if (address == 0)
								{
									return "You cannot set the address to zero, please update";
								}
			
							return "";
						}
		}
		}
}
