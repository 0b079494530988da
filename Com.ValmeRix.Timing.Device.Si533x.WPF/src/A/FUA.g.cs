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

		public RegulatorSummaryControl(Si533xAPI api) : this() {
			Regulator_1.UQ(api);
			Regulator_2.UQ(api);
			Regulator_3.UQ(api);
			Regulator_4.UQ(api);
			Regulator_5.UQ(api);
		}

		private async void Button_Read_All_Click(object sender, RoutedEventArgs e) {
			await Read_All();
		}

		public async Task Read_All() {
			try {
				RegulatorMeasurement registrarDeco = await Regulator_1.HS(false);
				RegulatorMeasurement registrarTel = await Regulator_2.HS(false);
				RegulatorMeasurement registrarSD = await Regulator_3.HS(false);
				RegulatorMeasurement registrarSL = await Regulator_4.HS(false);
				RegulatorMeasurement registrarCLK = await Regulator_5.HS(false);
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
