using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.CEVB
{
	/// <summary>
	/// The CEVB's "Adc" panel: one Si55xxCEVBVoltageMeasureControl per voltage mux channel the board's
	/// tables hold (Off and None are not inputs), and a button that reads them one after another.
	/// </summary>
	public class Si55xxCEVBVoltageMeasurementControl : Si55xxCEVBUserControl
	{
		readonly StackPanel Channels = new StackPanel();

		public Si55xxCEVBVoltageMeasurementControl()
		{
			var read_all = new Button { Content = "Read All", HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 0, 0, 8) };
			read_all.Click += Button_Read_All_Click;

			var panel = new StackPanel();
			panel.Children.Add(read_all);
			panel.Children.Add(Channels);
			Content = panel;
		}

		public Si55xxCEVBVoltageMeasurementControl(IEVB evb)
			: this()
		{
			Bind(evb);
		}

		public override void Bind(IEVB evb)
		{
			base.Bind(evb);

			Channels.Children.Clear();
			foreach (Si55xxCEVB.VoltageMuxChannel channel in Enum.GetValues(typeof(Si55xxCEVB.VoltageMuxChannel)))
			{
				if (channel == Si55xxCEVB.VoltageMuxChannel.Off || channel == Si55xxCEVB.VoltageMuxChannel.None || !EVB.Tables.Has_Voltage_Channel(channel))
					continue;

				var cntl = new Si55xxCEVBVoltageMeasureControl { Channel = channel };
				cntl.Bind(evb);
				Channels.Children.Add(cntl);
			}
		}

		/// <summary>
		/// Channels are awaited one at a time so reads never overlap on the board.
		/// </summary>
		async void Button_Read_All_Click(object sender, RoutedEventArgs e)
		{
			foreach (var cntl in new List<UIElement>(Channels.Children.Cast<UIElement>()))
				await ((Si55xxCEVBVoltageMeasureControl)cntl).Read_Async();
		}
	}
}
