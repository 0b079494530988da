using System.Threading.Tasks;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;

namespace A
{
    /// <summary>
    /// One regulator row of the EVB power panel: the regulator's name and its last measurement
    /// (voltage, current, power), read from the board on request.
    /// </summary>
    internal class RegulatorControl : StackPanel
    {
        private Si5332API Api;
        private readonly TextBlock Text_Name = new TextBlock() { MinWidth = 80 };
        private readonly TextBlock Text_Measurement = new TextBlock();

        public RegulatorControl()
        {
            this.Orientation = Orientation.Horizontal;
            this.Children.Add(this.Text_Name);
            this.Children.Add(this.Text_Measurement);
        }

        public Si5332CEVB.RegulatorID Regulator_ID { get; set; }

        public void Initialize(Si5332API api)
        {
            this.Api = api;
            this.Text_Name.Text = this.Regulator_ID.ToString();
        }

        public void Shutdown()
        {
            this.Api = null;
        }

        /// <summary>
        /// Measures the regulator on the board and shows the result; null once shut down.
        /// </summary>
        public async Task<RegulatorMeasurement> Read_Measurement(bool show)
        {
            if (this.Api == null)
                return null;
            var id = this.Regulator_ID;
            var cevb = this.Api.CEVB;
            RegulatorMeasurement m = await Task.Run(() => cevb.Measure_Regulator(id));
            if (show && m != null)
                this.Text_Measurement.Text = m.Voltage_Reg + " V, " + m.Current + " A, " + m.Power + " W";
            return m;
        }
    }
}
