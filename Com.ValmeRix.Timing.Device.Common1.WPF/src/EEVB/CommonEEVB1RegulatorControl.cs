using System.Threading.Tasks;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
    /// <summary>
    /// One regulator row of the regulators panel: the regulator user control, with its voltage and
    /// current readbacks and a read of both.
    /// </summary>
    internal class CommonEEVB1RegulatorControl : CommonEEVB1RegulatorUserControl
    {
        public NumericWithUnitsLabel Voltage     => spiPrograms_Voltage_Level_Voltage;
        public NumericWithUnitsLabel Measured_mA => spiPrograms_Voltage_Level_Current;

        public async Task Read()
        {
            await Update_Voltage_Readback();
            await Update_Current_Readback();
        }
    }
}
