/*
 * Lets a user read one ADC voltage-divider value from EVB EEPROM, edit it in a spin box and write
 * it back. Bind stores the EEPROM location, sets the label and spin limit, then does a silent
 * first read. Capture keeps each value it reads as a baseline, and Update_Enables compares the
 * spin box with that baseline to decide which buttons are enabled.
 */
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal
{
    using System;
    using ValmeRix.Timing.WPF.Controls;
    using System.Windows.Controls;

    public partial class CommonEEVB1VoltageDividerCalibrationControl
    {
        public Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1.ADCVoltageDividerEepromLoc Eeprom_Loc { get; set; }

        public void Bind(Com.ValmeRix.Timing.Device.IO.IEVB evb, IO.CommonEEVB1.ADCVoltageDividerEepromLoc eeprom_loc, string label, double max_value)
        {
            this.Bind(evb);
            this.Eeprom_Loc         = eeprom_loc;
            this.label_name.Content = label;
            this.spin_true.Maximum  = max_value;
            Capture(false);
        }

        /// <summary>
        /// Last value read from EEPROM; it stays null until a read succeeds, and while it is null
        /// Write is disabled and Read is enabled.
        /// </summary>
        float? captured_adc_divide = null;

        void Button_Read_Click (object sender, System.Windows.RoutedEventArgs e)
        {
            Capture(true);
        }

        void Button_Write_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // After a successful write the value is read back, so the baseline matches what is
            // stored and both buttons settle to disabled.
            var ex = Com.ValmeRix.Timing.WPF.Misc.UIUtils.Run_With_Catch("Unable to write ADC divide",
                () =>
                {
                    EVB.Write_Eeprom_ADC_Divide(this.Eeprom_Loc, (float)spin_true.Value.Value);
                    Capture(true);
                });    
        }


        void Spin_ValueUpdated(object sender, DoubleValueUpdatedEventArgs e)
        {
            Update_Enables();
        }

        /// <summary>
        /// When show_error_if_caught is false a failed read is silent; either way a failed read
        /// leaves the previous baseline unchanged, and the buttons are recomputed.
        /// </summary>
        void Capture(bool show_error_if_caught)
        {
            try
            { 
                captured_adc_divide     = EVB.Read_Eeprom_ADC_Divide(this.Eeprom_Loc);
                spin_true.Value         = captured_adc_divide;
            }
            catch (Exception ex)
            {
                if (show_error_if_caught) Show_Error_Message(ex, "Unable to read ADC divide");
            } 
            Update_Enables();
        }

        void Update_Enables()
        {
            // An edit counts only once a baseline exists: with baseline 2.0, a spin value of 2.5
            // enables both buttons, while a spin value of 2.0 disables both.
            var user_edit = (this.captured_adc_divide.HasValue)
                            && (((float)spin_true.Value.Value) != this.captured_adc_divide.GetValueOrDefault());

            button_read.IsEnabled = (this.captured_adc_divide.HasValue == false) || (user_edit);
            button_write.IsEnabled = user_edit;
        }

    }
}
