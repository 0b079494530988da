using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal
{
	/// <summary>
	/// One row of the spare GPIO panel: spare pin 1..8 of the EEVB, its direction (kept in the
	/// panel's user preferences, "INPUT" or "OUTPUT"), its last read state, and Low/High when it
	/// is an output.
	/// </summary>
	internal class CommonEEVB1_SpareGPIOi : StackPanel
	{
		private const string INPUT = "INPUT";
		private const string OUTPUT = "OUTPUT";

		private readonly ICommonEEVBAPI1 API;
		private readonly int Pin_Number;
		private readonly string[] Configurations;
		private readonly ComboBox Combo_Direction = new ComboBox { Width = 90, Margin = new Thickness(4, 2, 4, 2) };
		private readonly TextBlock Text_State = new TextBlock { Text = "?", Width = 60, Margin = new Thickness(4, 2, 4, 2), VerticalAlignment = VerticalAlignment.Center };
		private readonly Button Button_Low = new Button { Content = "Low", MinWidth = 40, Margin = new Thickness(2) };
		private readonly Button Button_High = new Button { Content = "High", MinWidth = 40, Margin = new Thickness(2) };

		public CommonEEVB1_SpareGPIOi(ICommonEEVBAPI1 api, int pin_number, string[] gpio_configurations)
		{
			API = api;
			Pin_Number = pin_number;
			Configurations = gpio_configurations;
			Orientation = Orientation.Horizontal;

			Children.Add(new TextBlock { Text = "Spare GPIO " + pin_number, Width = 90, Margin = new Thickness(0, 2, 4, 2), VerticalAlignment = VerticalAlignment.Center });
			Children.Add(Combo_Direction);
			Children.Add(Text_State);
			Children.Add(Button_Low);
			Children.Add(Button_High);

			Combo_Direction.Items.Add(INPUT);
			Combo_Direction.Items.Add(OUTPUT);
			Combo_Direction.SelectedItem = Configurations[pin_number - 1] == OUTPUT ? OUTPUT : INPUT;
			Update_Buttons();
			Combo_Direction.SelectionChanged += Combo_Direction_SelectionChanged;
			Button_Low.Click += (s, e) => Set(SignalState.Logic0);
			Button_High.Click += (s, e) => Set(SignalState.Logic1);
		}

		private bool Is_Output
		{
			get { return (string)Combo_Direction.SelectedItem == OUTPUT; }
		}

		private void Update_Buttons()
		{
			Button_Low.IsEnabled = Button_High.IsEnabled = Is_Output;
		}

		private void Combo_Direction_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			Configurations[Pin_Number - 1] = (string)Combo_Direction.SelectedItem;
			Update_Buttons();
			UIUtils.Run_With_Catch("Configure Spare GPIO " + Pin_Number, () =>
				API.EEVB.Configure_Spare_GPIO(Pin_Number, Is_Output ? SignalDirection.Output : SignalDirection.Input));
		}

		private void Set(SignalState state)
		{
			UIUtils.Run_With_Catch("Set Spare GPIO " + Pin_Number, () =>
			{
				API.EEVB.Set_Spare_GPIO(Pin_Number, state);
				Text_State.Text = API.EEVB.Read_Spare_GPIO(Pin_Number).ToString();
			});
		}

		/// <summary>
		/// Reads the pin; show_errors false leaves a failed read silent (the state shows "?").
		/// </summary>
		public void Refresh(bool show_errors)
		{
			if (show_errors)
			{
				UIUtils.Run_With_Catch("Read Spare GPIO " + Pin_Number, () => Text_State.Text = API.EEVB.Read_Spare_GPIO(Pin_Number).ToString());
				return;
			}
			try
			{
				Text_State.Text = API.EEVB.Read_Spare_GPIO(Pin_Number).ToString();
			}
			catch (Exception)
			{
				Text_State.Text = "?";
			}
		}
	}
}
