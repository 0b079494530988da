/*
 * Panel of voltage-measurement channel controls for an Si538x board. Binding shows only the
 * channels that the board's tables report as present, then binds the child controls. The Read All
 * button reads each visible channel in turn.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FC2017;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Misc.GUI;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.CEVB
{
	using VoltageMeasurementChannelControl = Si538xCEVBOneMuxChannelUserControl;

	/// <summary>
	/// Interaction logic for Si538xCEVBVoltageMeasurementControl.xaml
	/// </summary>
	public partial class Si538xCEVBVoltageMeasurementControl : Si538xCEVBUserControl
	{
		public Si538xCEVBVoltageMeasurementControl ()
		{
			InitializeComponent ();
		}

		public Si538xCEVBVoltageMeasurementControl(IEVB evb)
			: this()
		{
			Bind (evb);
		}

		public override void Bind(IEVB evb)
		{
			base.Bind (evb);
		
			// Visibility is set before Bind_Children runs, and it follows the tables of the board
			// just bound.
			foreach (var cntl in this.Find_Logical_Children<VoltageMeasurementChannelControl> ())
				cntl.SetVisible (EVB.Tables.Has_Voltage_Channel (cntl.Channel));

			base.Bind_Children (this, evb);
		}

		async void Button_Read_All_Click(object sender, RoutedEventArgs e)
		{
			// Each read is awaited before the next one starts, so channels are read one after
			// another. Hidden channels, which the board does not have, are skipped.
			foreach (var cntl in this.Find_Logical_Children<VoltageMeasurementChannelControl> ())
				if (cntl.Visibility == Visibility.Visible)
					await cntl.Read_Async ();
		}
	}
}
