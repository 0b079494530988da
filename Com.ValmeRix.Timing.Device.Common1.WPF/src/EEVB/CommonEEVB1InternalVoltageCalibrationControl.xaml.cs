/*
 * Wraps an internal-voltage gain/offset editor in the shared EEVB user control base. Construction
 * only builds the XAML. Bind then passes the board first to the base class and afterwards to the
 * editor, pointing the editor at the internal-voltage ADC gain/offset EEPROM location.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;

// ********* ********* ********* ********* ********* ********* ********* *********
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB {
    /// <summary>
    /// Interaction logic for CommonEEVB1InternalVoltageCalibrationControl.xaml
    /// </summary>
    public partial class CommonEEVB1InternalVoltageCalibrationControl : CommonEEVB1UserControl {
        #region ---------- constructors/destructors ----------
        /// <summary>
        /// The constructor is parameterless so XAML can create the control; the board arrives later
        /// through Bind.
        /// </summary>
        public CommonEEVB1InternalVoltageCalibrationControl() : base() {
            InitializeComponent();
        } // ctor()
        #endregion // ---------- constructors/destructors ----------



        #region ---------- public/internal methods ----------
        public override void Bind(IEVB evb) {
            base.Bind(evb);
            // The same board given to the base is paired here with a fixed EEPROM location, so
            // this editor always targets the internal-voltage entry.
            internalVoltageGainOffsetEditor.Bind(evb, CommonEEVB1.ADCGainOffsetEepromLoc.InternalVoltage);
        } // Bind()
        #endregion // ---------- public/internal methods ----------


    } // class
} // namespace
