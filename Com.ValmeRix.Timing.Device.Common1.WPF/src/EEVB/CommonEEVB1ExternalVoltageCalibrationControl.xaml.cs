/*
 * Shows calibration parameters for the external voltage input. Binding to a board passes it to the
 * base control first, then points the parameter table at the ADC gain and offset EEPROM location
 * for external voltage.
 */
using System.Windows;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.WPF.Calibration;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
    /// <summary>
    /// Interaction logic for CommonEEVB1ExternalVoltageCalibrationControl.xaml
    /// </summary>
    public partial class CommonEEVB1ExternalVoltageCalibrationControl : CommonEEVB1UserControl {

        public CommonEEVB1ExternalVoltageCalibrationControl() {
            InitializeComponent();
        }

        public override void Bind(Com.ValmeRix.Timing.Device.IO.IEVB evb) {
            base.Bind(evb);
            CalibrationParameterTable.Bind(evb,CommonEEVB1.ADCGainOffsetEepromLoc.ExternalVoltage);
        }
    }
}
