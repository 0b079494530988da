/*
 * Gives the engineering GUI a register-bit button bound to the DSPLLA_SOFTRESET field. Its
 * description is fixed in the constructor and is the same for every part.
 */
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.RegisterButtons
{
    /// <summary>
    /// Interaction logic for DSPLLA_SOFTRESET_Button.xaml
    /// </summary>
    public class DSPLLA_SOFTRESET_Button : WriteRegisterBitButton
    {

        public DSPLLA_SOFTRESET_Button()
        {
           Setting_Name = Si5380Field.DSPLLA_SOFTRESET.ToString();
           Description = "Soft-reset DSP_PLLA.";
        }

    }

}
