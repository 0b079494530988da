/*
 * Calibration panel that binds five ADC voltage divider rows to the board, giving each its EEPROM
 * location, a range label and a per-row number. The three EEVB rail rows use the divide-by-two mux
 * locations and the -5 to 5V range. The two output rows use the divide-by-three and external
 * divide-by-five locations with wider ranges.
 */
using System.Windows;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Common1;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
    /// <summary>
    /// Interaction logic for CommonEEVB1VoltageDividersCalibrationControl.xaml
    /// </summary>
    public partial class CommonEEVB1VoltageDividersCalibrationControl : CommonEEVB1UserControl
    {
        public CommonEEVB1VoltageDividersCalibrationControl()
        {
            InitializeComponent();
        }

        public override void Bind(IEVB evb)
        {
            // The base call runs first, so EVB is cast and set before the rows are bound. Each row
            // receives the same evb.
            base.Bind(evb);

            ADC1_EEVB_25.Bind(evb, CommonEEVB1.ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux1, "-5 to 5V (EEVB 2.5V)", 3);
            ADC1_EEVB_33.Bind(evb, CommonEEVB1.ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux2, "-5 to 5V (EEVB 3.3V)", 3);
            ADC1_EEVB_50.Bind(evb, CommonEEVB1.ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux3, "-5 to 5V (EEVB 5.0V)", 3);
            ADC1_OUT_1.Bind(evb, CommonEEVB1.ADCVoltageDividerEepromLoc.InternalVoltageDivideByThree, "-15 to 15V ", 4);
            ADC1_OUT_2.Bind(evb, CommonEEVB1.ADCVoltageDividerEepromLoc.ExternalVoltageDivideByFive, "-50 to 50V ", 6);

        }
    }
}
