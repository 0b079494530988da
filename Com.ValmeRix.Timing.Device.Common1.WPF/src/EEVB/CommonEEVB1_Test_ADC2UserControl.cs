using static Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
    internal partial class CommonEEVB1_Test_ADC2UserControl : CommonEEVB1UserControl
    {
        /// <summary>
        /// Set by Bind before the first Refresh; reads and writes use whatever location is held
        /// here.
        /// </summary>
        ADCGainOffsetEepromLoc _Eeprom_Loc;
        /// <summary>
        /// Null until a read succeeds; a failed read leaves the previous value in place.
        /// </summary>
        Int16GainOffsetCalibration Last_Known_Gain_Offset;

        public CommonEEVB1_Test_ADC2UserControl()
        {
            InitializeComponent();
            // The spin ranges match Int16, so the casts in Internal_Write cannot overflow.
            Spin_Gain.Minimum = Spin_Offset.Minimum = Int16.MinValue;
            Spin_Gain.Maximum = Spin_Offset.Maximum = Int16.MaxValue;
        }

        public ADCGainOffsetEepromLoc Eeprom_Loc
        {
            get
            {
                return _Eeprom_Loc;
            }
            set
            {
                _Eeprom_Loc = value;
            }
        }

        /// <summary>
        /// Binds this page to the given EVB.
        /// </summary>
        /// <param name="evb">The EVB to bind to.</param>
        /// <param name="loc">The location info</param>
        public void Bind(IEVB evb, ADCGainOffsetEepromLoc loc)
        {
            Bind(evb);
            Eeprom_Loc = loc;
            // The first read after binding stays silent, so an absent or unreachable device shows
            // no error dialog.
            Refresh(false);
        }

        /// <summary>
        /// Reads the eeprom and fills them in on click.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="args">The event args.</param>
        private void Button_Read_Click(object sender, EventArgs args)
        {
            Refresh(true);
        }

        /// <summary>
        /// Writes the values to the device.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event args.</param>
        private void Button_Write_To_EEPROM_Click(object sender, RoutedEventArgs e)
        {
            Exception ex = UIUtils.Run_With_Catch(
                "Write ADC Gain/Offset to EEPROM",
                Internal_Write);
        }

        /// <summary>
        /// Updates when the offset value changes.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event args.</param>
        private void Spin_Offset_ValueUpdated(object sender, DoubleValueUpdatedEventArgs e)
        {
            Fix_Write_Button_Enables();
        }

        /// <summary>
        /// Updates when the gain value changes.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event args.</param>
        private void Spin_Gain_ValueUpdated(object sender, DoubleValueUpdatedEventArgs e)
        {
            Fix_Write_Button_Enables();
        }

        /// <summary>
        /// Reads the gain/offset from the device.
        /// </summary>
        /// <param name="show_error_messages">Whether to show error messages or not</param>
        private void Refresh(bool show_error_messages)
        {
            try
            {
                Last_Known_Gain_Offset = EVB.Read_Eeprom_ADC_Gain_Offset(
                    Eeprom_Loc);

                Spin_Gain.Value = Last_Known_Gain_Offset.Gain;
                Spin_Offset.Value = Last_Known_Gain_Offset.Offset;
            }
            catch (Exception ex)
            {
                if (show_error_messages)
                    Show_Error_Message(
                        ex,
                        "Read ADC Gain/Offset values from EEPROM");
            }

            // Runs even when the read fails, so the buttons reflect whatever is last known.
            Fix_Write_Button_Enables();
        }

        /// <summary>
        /// Updates the read and write button enables.
        /// </summary>
        private void Fix_Write_Button_Enables()
        {
            // Writing is allowed only after a successful read and only when either spin differs
            // from what was read.
            bool write_enable = Last_Known_Gain_Offset != null
                && (Spin_Gain.Value != Last_Known_Gain_Offset.Gain
                || Spin_Offset.Value != Last_Known_Gain_Offset.Offset);

            // Reading stays available before any successful read and while there are unsaved
            // edits; after a clean read it is disabled because the values already match.
            Button_ReadFromEEPROM.IsEnabled = Last_Known_Gain_Offset == null
                || write_enable;
            Button_Write_To_EEPROM.IsEnabled = write_enable;
        }

        /// <summary>
        /// Called to write gain/offset to the device.
        /// </summary>
        private void Internal_Write()
        {
            // The spin values must be non-null here; the write button is enabled only after both
            // are set from a read.
            EVB.Write_Eeprom_ADC_Gain_Offset(
                Eeprom_Loc,
                (short)Spin_Gain.Value.Value,
                (short)Spin_Offset.Value.Value);
            // Reading back after the write makes the stored values the new baseline, which
            // disables writing again.
            Refresh(true);
        }
    }
}
