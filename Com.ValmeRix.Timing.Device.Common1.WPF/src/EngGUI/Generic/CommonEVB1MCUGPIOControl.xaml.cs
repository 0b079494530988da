using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.Generic
{
	/// <summary>
	/// The board's MCU GPIO panel: one row per DUT signal the MCU drives or reads (the DUT link's
	/// own pins left out), with its direction, its last read state, and Low/High for the pins the
	/// MCU drives.
	/// </summary>
	public partial class CommonEVB1MCUGPIOControl : UserControl
	{
		/// <summary>
		/// How a pin's direction is explained: as the MCU port's direction, or as the direction of
		/// the programmable I/O expander between the MCU and the DUT.
		/// </summary>
		public enum DirectionExplainScheme
		{
			MCU_PORT,
			PROGRAMMABLE_IO_EXPANDER,
		}

		private ICommonEVB1 EVB;
		private readonly List<KeyValuePair<IDUTSignal, TextBlock>> States = new List<KeyValuePair<IDUTSignal, TextBlock>>();

		public CommonEVB1MCUGPIOControl()
		{
			InitializeComponent();
		}

		public DirectionExplainScheme Direction_Explain_Scheme { get; set; }

		/// <summary>
		/// Set by boards whose GPIO directions are configured when a project is written.
		/// </summary>
		public bool Supports_GPIO_Configure_On_Project_Write { get; set; }

		public void Bind(ICommonEVB1WithTables evb)
		{
			Bind(evb, evb.Tables.DUT_Signals);
		}

		public void Bind(ICommonEVB1 evb, IEnumerable<IDUTSignal> pins)
		{
			EVB = evb;
			States.Clear();
			Grid_Pins.Children.Clear();
			Grid_Pins.RowDefinitions.Clear();
			foreach (var pin in pins.Where(p => !(p is ICommonDUTSignal1 s && s.Is_Comm_Pin)))
			{
				int row = Grid_Pins.RowDefinitions.Count;
				Grid_Pins.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				var state = new TextBlock { Text = "?", Margin = new Thickness(6, 2, 6, 2), VerticalAlignment = VerticalAlignment.Center };
				Add(row, 0, new TextBlock { Text = pin.GUI_Label, Margin = new Thickness(0, 2, 6, 2), VerticalAlignment = VerticalAlignment.Center });
				Add(row, 1, new TextBlock { Text = Direction_Text(pin), Margin = new Thickness(6, 2, 6, 2), VerticalAlignment = VerticalAlignment.Center });
				Add(row, 2, state);
				States.Add(new KeyValuePair<IDUTSignal, TextBlock>(pin, state));
				if (pin.MCU_Direction != SignalDirection.Input && !pin.Unavailable)
				{
					Add(row, 3, Set_Button(pin, state, SignalState.Logic0, "Low"));
					Add(row, 4, Set_Button(pin, state, SignalState.Logic1, "High"));
				}
			}
		}

		private string Direction_Text(IDUTSignal pin)
		{
			if (pin.Unavailable)
				return pin.Type_Label;
			return Direction_Explain_Scheme == DirectionExplainScheme.PROGRAMMABLE_IO_EXPANDER
				? "Expander " + pin.MCU_Direction
				: pin.MCU_Direction.ToString();
		}

		private void Add(int row, int column, UIElement element)
		{
			Grid.SetRow(element, row);
			Grid.SetColumn(element, column);
			Grid_Pins.Children.Add(element);
		}

		private Button Set_Button(IDUTSignal pin, TextBlock state, SignalState value, string caption)
		{
			var button = new Button { Content = caption, Margin = new Thickness(2), MinWidth = 40 };
			button.Click += (s, e) => UIUtils.Run_With_Catch("Set " + pin.GUI_Label, () =>
			{
				EVB.Set_DUT_Signal(pin, value);
				state.Text = EVB.Read_DUT_Signal(pin).ToString();
			});
			return button;
		}

		private void Button_Read_All_Click(object sender, RoutedEventArgs e)
		{
			UIUtils.Run_With_Catch("Read GPIO", () =>
			{
				foreach (var item in States.Where(i => !i.Key.Unavailable))
					item.Value.Text = EVB.Read_DUT_Signal(item.Key).ToString();
			});
		}
	}
}
