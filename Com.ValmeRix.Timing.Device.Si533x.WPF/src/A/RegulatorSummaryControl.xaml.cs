/*
 * Shows one summary of five regulator readings. The API constructor gives each regulator control
 * the same API object. Read_All then reads each one in turn, adds up current and power, and shows
 * the totals. Any error brings up a dialog instead.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace A {
	internal partial class RegulatorSummaryControl : UserControl {
		public RegulatorSummaryControl() {
			InitializeComponent();
		}

		/// <summary>
		/// Chains to the parameterless constructor so the XAML-defined regulator controls exist
		/// before Setup runs on them.
		/// </summary>
		public RegulatorSummaryControl(Si533xAPI api) : this() {
			Regulator_1.Setup(api);
			Regulator_2.Setup(api);
			Regulator_3.Setup(api);
			Regulator_4.Setup(api);
			Regulator_5.Setup(api);
		}

		private async void Button_Read_All_Click(object sender, RoutedEventArgs e) {
			await Read_All();
		}

		public async Task Read_All() {
			try {
				// Reads run one after another; if any read throws, neither total label is updated.
				RegulatorMeasurement registrarDeco = await Regulator_1.Update_Measurement(false);
				RegulatorMeasurement registrarTel = await Regulator_2.Update_Measurement(false);
				RegulatorMeasurement registrarSD = await Regulator_3.Update_Measurement(false);
				RegulatorMeasurement registrarSL = await Regulator_4.Update_Measurement(false);
				RegulatorMeasurement registrarCLK = await Regulator_5.Update_Measurement(false);
				// For example, currents 0.10, 0.05, 0.02, 0.03 and 0.30 sum to 0.50.
				double singleCurrentA = registrarDeco.Current + registrarTel.Current + registrarSD.Current + registrarSL.Current + registrarCLK.Current;
				double singlePowerW = registrarDeco.Power + registrarTel.Power + registrarSD.Power + registrarSL.Power + registrarCLK.Power;
				Label_Total_Current.Value_Double = singleCurrentA;
				Label_Total_Power.Value_Double = singlePowerW;
			} catch (Exception exception) {
				MessageWindow.Do_Show_Ex_Messages_Dialog(exception, QUA.ZZ(17191), "");
			}
		}
	}
}
