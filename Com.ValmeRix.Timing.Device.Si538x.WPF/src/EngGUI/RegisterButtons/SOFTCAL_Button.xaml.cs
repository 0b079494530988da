/*
 * Gives the engineering GUI a register-bit button bound to the SOFTCAL field, described as soft
 * calibration.
 */
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.RegisterButtons
{
    /// <summary>
    /// Interaction logic for SOFTCAL_Button.xaml
    /// </summary>
    public class SOFTCAL_Button : WriteRegisterBitButton
    {

        public SOFTCAL_Button()
        {
           Setting_Name = Si5380Field.SOFTCAL.ToString();
           Description = "Soft-Calibration.";
        }

    }

}
