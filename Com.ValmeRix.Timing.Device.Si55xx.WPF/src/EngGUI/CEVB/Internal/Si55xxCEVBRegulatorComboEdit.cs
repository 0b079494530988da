using System;
using System.Threading.Tasks;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.CEVB;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.CEVB.Internal
{
	/// <summary>
	/// One regulator of the CEVB in the regulators panel: the panel finds these among its children, binds them
	/// to the board (Bind_Children), and reads each back from the hardware; the last reading is shown.
	/// </summary>
	public class Si55xxCEVBRegulatorComboEdit : Si55xxCEVBUserControl
	{
		private readonly TextBlock Text_Measurement = new TextBlock();

		public Si55xxCEVBRegulatorComboEdit()
		{
			this.Content = this.Text_Measurement;
		}

		/// <summary>Which regulator this is for.</summary>
		public Si55xxCEVB.RegulatorID Regulator_ID { get; set; }

		public Si55xxCEVB.RegulatorInfo Regulator => this.EVB.Tables.Regulators[this.Regulator_ID];

		/// <summary>
		/// Measures the regulator on the board and shows the reading; on a failure the reading is cleared, the
		/// error shown when asked for, and null returned.
		/// </summary>
		public async Task<RegulatorMeasurement> Read_From_Hardware(Boolean show_error)
		{
			var id = this.Regulator_ID; // read on the UI thread
			try
			{
				RegulatorMeasurement meas = await Task.Run(() => this.EVB.Measure_Regulator(id));
				this.Text_Measurement.Text = this.Regulator.Name + ": " + meas;
				return meas;
			}
			catch (Exception ex)
			{
				this.Text_Measurement.Text = this.Regulator.Name + ": ?";
				if (show_error)
					MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Error occured while reading regulator voltage, current, and power.", "");
				return null;
			}
		}
	}
}
