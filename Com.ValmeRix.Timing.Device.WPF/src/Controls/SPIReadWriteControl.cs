/*
 * Provides a WPF panel that runs SPI operations through an ISPIDriver: setting an address, writing
 * a byte with or without increment, reading a byte with or without increment, and burst writing.
 * The nested UserPrefs holds the input values, each stored under its own string key through
 * GetValue/SetValue. Bind stores the driver and prefs and hooks each input element to its key, so
 * it must run, directly or through the two-argument constructor, before any click, because the
 * handlers dereference both driver and Prefs. Each click wraps its driver call in an Action, hands
 * it to Run_Task_With_Catch and awaits it; the read handlers then copy the captured byte into a
 * display element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
	/// <summary>
	/// SPI Read/Write Control. Each control has a user prefs object attached to it.
	/// You may use a different user prefs object if you wish to control the underlying value.
	/// </summary>
	public partial class SPIReadWriteControl : EngGUI.Controls.EVBUserControl
	{
		/// <summary>
		/// Gives the serialized XML type the name SPIReadWriteControlUserPrefs instead of the bare
		/// nested-class name UserPrefs.
		/// </summary>
		[System.Xml.Serialization.XmlType("SPIReadWriteControlUserPrefs")]
		public class UserPrefs : NotifyPropertyChanged
		{
			/// <summary>
			/// Seeds each key with zero; Burst_Write_Bytes starts as a one-element array holding 0
			/// rather than null.
			/// </summary>
			public UserPrefs()
			{
				Write_Address = 0;
				Write_Byte = 0;
				Write_Byte_And_Increment = 0;
				Burst_Write_Address = 0;
				Burst_Write_Bytes = new byte[1];
			}

			/// <summary>
			/// Each key string is used both by its property accessors and by Bind in the outer
			/// control, so renaming only one side breaks the link between input and value.
			/// </summary>
			public static readonly String Write_Address_Key = "Write_Address";

			public byte Write_Address
			{
				get => GetValue<byte>(Write_Address_Key);
				set => SetValue(Write_Address_Key, value);
			}

			public static readonly String Write_Byte_Key = "Write_Byte";

			public byte Write_Byte
			{
				get => GetValue<byte>(Write_Byte_Key);
				set => _ = SetValue(Write_Byte_Key, value);
			}

			public static readonly String Write_Byte_And_Increment_Key = "Write_Byte_And_Increment";

			public byte Write_Byte_And_Increment
			{
				get => GetValue<byte>(Write_Byte_And_Increment_Key);
				set => _ = SetValue(Write_Byte_And_Increment_Key, value);
			}

			public static readonly String Burst_Write_Address_Key = "Burst_Write_Address";

			public byte Burst_Write_Address
			{
				get => GetValue<byte>(Burst_Write_Address_Key);
				set => SetValue(Burst_Write_Address_Key, value);
			}

			public static readonly String Burst_Write_Bytes_Key = "Burst_Write_Bytes";

			public byte[] Burst_Write_Bytes
			{
				get => GetValue<byte[]>(Burst_Write_Bytes_Key);
				set => SetValue(Burst_Write_Bytes_Key, value);
			}
		}

		public SPIReadWriteControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Chains to this() first because Bind touches named elements that InitializeComponent
		/// creates.
		/// </summary>
		public SPIReadWriteControl(ISPIDriver driver, UserPrefs prefs) : this()
		{
			Bind(driver, prefs);
		}

		private UserPrefs prefs;

		public UserPrefs Prefs
		{
			get { return prefs; }
			private set { prefs = value; }
		}

		private ISPIDriver driver;

		/// <summary>
		/// Binds with a fresh UserPrefs, so every input starts at zero.
		/// </summary>
		public void Bind(ISPIDriver driver)
		{
			Bind(driver, new UserPrefs());
		}

		/// <summary>
		/// Pass an existing UserPrefs here to read or set the edited values from outside; the
		/// handlers read from Prefs, not from the input elements.
		/// </summary>
		public void Bind(ISPIDriver driver, UserPrefs prefs)
		{
			this.driver = driver;
			Prefs = prefs;
			this.Write_Address.Bind(prefs, UserPrefs.Write_Address_Key);
			this.Write_Byte.Bind(prefs, UserPrefs.Write_Byte_Key);
			this.Burst_Write_Bytes.Bind(prefs, UserPrefs.Burst_Write_Bytes_Key);
			this.Burst_Write_Address.Bind(prefs, UserPrefs.Burst_Write_Address_Key);
			this.Write_Byte_And_Increment.Bind(prefs, UserPrefs.Write_Byte_And_Increment_Key);
		}

		/// <summary>
		/// Besides the handler name, this call passes the extra label "Setting Address" to
		/// Run_Task_With_Catch.
		/// </summary>
		private async void Button_Set_Address_Click(object sender, RoutedEventArgs e)
		{
			await Run_Task_With_Catch(nameof(Button_Set_Address_Click), "Setting Address", new Action(() =>
			{
				driver.SPI_Set_Address(Prefs.Write_Address);
			}));
		}

		private async void Button_Write_Click(object sender, RoutedEventArgs e)
		{
			await Run_Task_With_Catch(nameof(Button_Write_Click), new Action(() =>
			{
				driver.SPI_Write_Byte(Prefs.Write_Byte);
			}));
		}

		private async void Button_Write_And_Increment_Click(object sender, RoutedEventArgs e)
		{
			await Run_Task_With_Catch(nameof(Button_Write_Click), new Action(() =>
			{
				driver.SPI_Write_Byte_And_Increment(Prefs.Write_Byte_And_Increment);
			}));
		}

		private async void Button_Read_Click(object sender, RoutedEventArgs e)
		{
			// read stays null unless SPI_Read_Byte returns inside the action, in which case the
			// display receives null.
			Byte? read = null;
			await Run_Task_With_Catch(nameof(Button_Read_Click), new Action(() =>
			{
				read = driver.SPI_Read_Byte();
			}));
			// Runs after the await in the click handler, so the display is updated outside the
			// action.
			Byte_To_Read.Byte = read;
		}

		private async void Button_Read_And_Increment_Click(object sender, RoutedEventArgs e)
		{
			Byte? read = null;
			await Run_Task_With_Catch(nameof(Button_Read_And_Increment_Click), new Action(() =>
			{
				read = driver.SPI_Read_Byte_And_Increment();
			}));
			Byte_To_Read_And_Increment.Byte = read;
		}

		/// <summary>
		/// Sends the whole Burst_Write_Bytes array, starting at Burst_Write_Address, in one driver
		/// call.
		/// </summary>
		private async void Button_Burst_Write_Click(object sender, RoutedEventArgs e)
		{
			await Run_Task_With_Catch(nameof(Button_Burst_Write_Click), new Action(() =>
			{
				driver.SPI_Burst_Write(Prefs.Burst_Write_Address, Prefs.Burst_Write_Bytes);
			}));
		}
	}
}
