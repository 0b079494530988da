using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using RegulatorID = Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1.RegulatorID;
using RegulatorVoltageID = Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1.RegulatorVoltageID;

using Com.ValmeRix.Timing.Device.WPF;
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// This part of the CommonEEVB1RegulatorUserControl class just has the communication with API code.
    /// </summary>
    internal partial class CommonEEVB1RegulatorUserControl : CommonEEVB1UserControl
    {
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Read the voltage back from the device and select it in the combo box
        /// </summary>
        private async Task SPI_Programs_Read_Voltage_Level_And_Display()
        {
            // The ID is captured on the UI thread, so the worker delegate does not touch the
            // dependency property.
            RegulatorID regulator_id = Regulator_ID;
            RegulatorVoltageID? voltage = null;

            // A failed read is returned as ex and not raised, so voltage stays null.
            Exception ex = await TaskUtils.Run_Exception_Aware("" + regulator_id.ToString(), () => { voltage = EVB.Read_Voltage_Level(regulator_id); });
            // A null voltage, whether from a failed read or a missing level, clears the combo
            // selection rather than leaving the old one showing.
            this.SPI_Programs_Voltage_Level_Combo.Selection = voltage;
        }
    }
}
