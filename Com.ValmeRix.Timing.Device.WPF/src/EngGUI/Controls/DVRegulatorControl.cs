using System.Threading.Tasks;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    /// <summary>
    /// The regulators panel's name for one regulator's row (VoltageRegulatorUserControl), with the
    /// panel's names for binding, reading and the two readouts.
    /// </summary>
    internal class DVRegulatorControl : VoltageRegulatorUserControl
    {
        public void Bind(IVoltageRegulator regulator)
        {
            Setup(regulator);
        }

        public Task Read_Values(bool clear_if_off)
        {
            return Set_Enable(clear_if_off);
        }

        public NumericWithUnitsLabel Voltage_Label => Numeric_Voltage;
        public NumericWithUnitsLabel Current_Label => TextBlock_Current;
    }
}
