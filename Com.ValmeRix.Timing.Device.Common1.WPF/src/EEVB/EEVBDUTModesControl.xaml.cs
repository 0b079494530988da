/*
 * A WPF user control that shows and edits how the device under test is reached through an
 * ICommonEVB1 board: SPI 3-wire or 4-wire, I2C with A0/A1 select bits and an automatic or manual
 * address, SPI burst writes, and high- or low-level command mode. Bind stores the board and copies
 * its state into the controls while a suppression counter is raised, so the Checked and
 * value-changed handlers do not send that state back to the board. After that, each user change
 * goes to the board, recomputes the shown I2C address where needed, and refreshes which controls
 * are enabled. SPI mode changes run on a thread-pool task.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Misc;
using System.Threading.Tasks;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
	/// <summary>
	/// Interaction logic for DUTModesControl.xaml
	/// </summary>
	public partial class EEVBDUTModesControl : UserControl
	{

		///
		/// Private:
		///

		private ICommonEVB1 EVB = null ;

		// Prevent event processing cascades:
		private int event_Suppression_Count = 0 ;

		//
		// Constructors:
		//

		public EEVBDUTModesControl()
		{
			this.InitializeComponent();
		}
		
		public EEVBDUTModesControl( ICommonEVB1 api )
			: this()
		{
			this.Bind( api );
		}
		

		// Data binding
		public void Bind( ICommonEVB1 evb )
		{
			// Every handler and helper below dereferences EVB, so Bind must have run before the
			// user can change any control.
			this.EVB = evb;

			// While the count is above zero, each handler returns at once, so the IsChecked
			// assignments below only display board state and do not trigger mode changes.
			this.event_Suppression_Count++;

			this.Radio_SPI3_Write_X3_Read.IsChecked = ( EVB.DUT_Communication_Mode == DUTCommunicationMode.SPI3_Write_X3_Read ) ;

			this.Radio_SPI4_Write_X2_Read.IsChecked = ( EVB.DUT_Communication_Mode == DUTCommunicationMode.SPI4_Write_X2_Read ) ;
			this.Check_SPI_Burst.IsChecked = EVB.DUT_Use_SPI_Burst_Write ;

			this.Radio_I2C.IsChecked = ( EVB.DUT_Communication_Mode == DUTCommunicationMode.I2C ) ;

			this.Radio_Command_Mode_High_Level.IsChecked = ( EVB.DUT_Command_Mode == DUTCommandMode.High_Level );
			this.Radio_Command_Mode_Low_Level.IsChecked = ( EVB.DUT_Command_Mode == DUTCommandMode.LowLevelCommands );
			
			if( EVB.Supports_DUT_I2C )
			{
				// Sets the Computer I2C Address from Select Logic Level bits
				this.Update_Edit_Computed_I2C_Address_Read_Only();

	#region this.EVB.Communication_Mode == CommunicationMode.I2C

				// A0/A1 are read back only when the board is already in I2C mode; a failure here
				// is logged and binding carries on with the other controls.
				if( EVB.DUT_Communication_Mode == DUTCommunicationMode.I2C)
				{
					try
					{
						this.Check_A0.IsChecked = ( EVB.DUT_I2C.A0 == SignalState.Logic1 );
						this.Check_A1.IsChecked = ( EVB.DUT_I2C.A1 == SignalState.Logic1 );
					}
					catch(Exception ex_)
					{
						Logger.Error( ex_, "Exception completing bind." ) ;
					}
				}

	#endregion this.EVB.Communication_Mode == CommunicationMode.I2C

				// Runs again after A0/A1 are loaded so that an automatic address reflects the
				// restored select bits.
				this.Update_Edit_Computed_I2C_Address_Read_Only();

			}

			this.Update_Enables() ;

			this.event_Suppression_Count--;
		}

		private void Radio_I2C_Checked( object sender, System.Windows.RoutedEventArgs e )
		{
			if( this.event_Suppression_Count > 0)
				return ;

			this.Assert_DUT_To_Required_Mode();

			this.Update_Enables() ;
		}

		/// <summary>
		/// The suppression check for both SPI radios happens inside Do_Set_DUT_To_SPI_Mode, not
		/// here.
		/// </summary>
		async private void Radio_SPI4_Checked( object sender, System.Windows.RoutedEventArgs e )
		{
			await this.Do_Set_DUT_To_SPI_Mode( SPIMode.SPI4Wire);
		}

		async private void Radio_SPI3_Checked( object sender, System.Windows.RoutedEventArgs e )
		{
			await this.Do_Set_DUT_To_SPI_Mode( SPIMode.SPI3Wire);
		}

		private void Check_SPI_Burst_EditValueChanged( object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e )
		{
			if(this.event_Suppression_Count > 0)
				return ;

			// NOTE:
			//	This option has no instantaneous effect on PLL HW states.
			//		It will apply upon the next GPIO or SPI write operation
			EVB.DUT_Use_SPI_Burst_Write = this.Check_SPI_Burst.GetChecked() ;
		}
		
		/// <summary>
		/// The address is recomputed before the mode is asserted so that the displayed value
		/// matches the new bit when automatic addressing is on.
		/// </summary>
		private void Check_A0_CheckChanged( object sender, EventArgs e )
		{
			if( this.event_Suppression_Count > 0)
				return;

			this.Update_Edit_Computed_I2C_Address_Read_Only();
			this.Assert_DUT_To_Required_Mode();
		}

		private void Check_A1_CheckChanged( object sender, EventArgs e )
		{
			if( this.event_Suppression_Count > 0)
				return;

			this.Update_Edit_Computed_I2C_Address_Read_Only();
			this.Assert_DUT_To_Required_Mode();
		}

		private void Radio_Command_Mode_High_Level_Checked( object sender, System.Windows.RoutedEventArgs e )
		{
			if(this.event_Suppression_Count > 0)
				return ;

			this.EVB.DUT_Command_Mode = DUTCommandMode.High_Level ;
		}

		private void Radio_Command_Mode_Low_Level_Checked( object sender, System.Windows.RoutedEventArgs e )
		{
			if(this.event_Suppression_Count > 0)
				return ;

			this.EVB.DUT_Command_Mode = DUTCommandMode.LowLevelCommands ;
		}

		private void Check_Auto_Set_I2C_Address_EditValueChanged( object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e )
		{
			if( this.event_Suppression_Count > 0 )
				return ;

			this.Update_Enables();
			this.Update_Edit_Computed_I2C_Address_Read_Only();
		}

		/// <summary>
		/// This button has no suppression check; it asserts I2C mode with whatever address is
		/// currently entered.
		/// </summary>
		private void Button_Set_I2C_Address_Manually_Click( object sender, System.Windows.RoutedEventArgs e )
		{
			this.Assert_DUT_To_Required_Mode();
		}

		/// <summary>
		/// I2C controls are enabled only when the board supports I2C and the I2C radio is checked;
		/// the address editor and its button also require automatic addressing to be off. Burst is
		/// enabled whenever either SPI radio is checked.
		/// </summary>
		private void Update_Enables()
		{
			this.Label_I2C_Select_Bits.IsEnabled =
				this.Radio_I2C.IsEnabled = EVB.Supports_DUT_I2C;

			this.Check_A0.IsEnabled = ( this.Radio_I2C.GetChecked() && EVB.Supports_DUT_I2C );
			this.Check_A1.IsEnabled = ( this.Radio_I2C.GetChecked() && EVB.Supports_DUT_I2C ) ;

			this.Check_Auto_Set_I2C_Address.IsEnabled = ( this.Radio_I2C.GetChecked() && EVB.Supports_DUT_I2C ) ;

			this.Control_Computed_I2C_Address.IsEnabled =
			this.Button_Set_I2C_Address_Manually.IsEnabled = (!this.Check_Auto_Set_I2C_Address.GetChecked() && this.Radio_I2C.GetChecked() && EVB.Supports_DUT_I2C ) ;

			this.Check_SPI_Burst.IsEnabled = ( this.Radio_SPI4_Write_X2_Read.GetChecked() || this.Radio_SPI3_Write_X3_Read.GetChecked() );
		}
		
		/// <summary>
		/// In manual mode the entered byte becomes Forced_DUT_I2C_Address, and an empty entry
		/// throws before any board call, so the mode is left unchanged and a dialog is shown. In
		/// automatic mode the forced address is cleared to null. Both paths then set I2C mode with
		/// the A0/A1 bits.
		/// </summary>
		private void  Assert_DUT_To_Required_Mode()
		{
			try
			{
				if( false==this.Check_Auto_Set_I2C_Address.GetChecked() )
				{
					byte? computed_Address = this.Control_Computed_I2C_Address.Byte ;

					if(computed_Address == null)
						throw new Exception( "Invalid I2C Computer Address." ) ;

					// Protect from bad input:
					this.EVB.Forced_DUT_I2C_Address = this.Control_Computed_I2C_Address.Byte ;
				}
				else
				{
					this.EVB.Forced_DUT_I2C_Address = null ;
				}

				this.EVB.Set_DUT_To_I2C_Mode(this.Computer_I2C_Address_BitA0, this.Computer_I2C_Address_BitA1);
			}
			catch(Exception ex_)
			{
				MessageWindow.Do_Show_Ex_Messages_Dialog( "Failed to assert DUT to required mode", ex_, "" ,"Set DUT To ..." ,"");
			}
		}

		/// <summary>
		/// A checked box maps to Logic1 and an unchecked one to Logic0.
		/// </summary>
		private SignalState Computer_I2C_Address_BitA0
		{
			get
			{
				return this.Check_A0.IsChecked ? SignalState.Logic1 : SignalState.Logic0 ;
			}
		}

		private SignalState Computer_I2C_Address_BitA1
		{
			get
			{
				return this.Check_A1.IsChecked ? SignalState.Logic1 : SignalState.Logic0 ;
			}
		}

		async private Task Do_Set_DUT_To_SPI_Mode( SPIMode spiMode )
		{
			if( this.event_Suppression_Count > 0 )
				return ;

			try
			{
				// The board call runs off the UI thread; the continuation returns to the UI
				// context, so Update_Enables can touch the controls.
				await Task.Run( () => {
					this.EVB.Set_DUT_To_SPI_Mode( spiMode );
				});

				this.Update_Enables();
			}
			catch(Exception ex_)
			{
				MessageWindow.Do_Show_Ex_Messages_Dialog( ex_, "Failed to set DUT to SPI mode.", "" ) ;
			}
		}

		/// <summary>
		/// Only in automatic mode is the shown address overwritten, with the board's decoding of
		/// A0/A1; in manual mode the user's entry is kept.
		/// </summary>
		private void Update_Edit_Computed_I2C_Address_Read_Only()
		{
			if( this.Check_Auto_Set_I2C_Address.GetChecked() )
				Control_Computed_I2C_Address.Byte = this.EVB.Decode_I2C_Address( this.Computer_I2C_Address_BitA0 , this.Computer_I2C_Address_BitA1 );
		}


	}


}
