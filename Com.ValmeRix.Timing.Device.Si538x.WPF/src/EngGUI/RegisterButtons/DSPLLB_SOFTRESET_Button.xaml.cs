/*
 * Defines a register-bit button for the DSPLLB_SOFTRESET field whose description is chosen when
 * the button is bound to a device. Bind looks up the part from its ID, sets the description, then
 * calls the base Bind.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;

using Com.ValmeRix.Timing.Device.Si538x.Misc;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.RegisterButtons
{
    /// <summary>
    /// Interaction logic for DSPLLB_SOFTRESET_Button.xaml
    /// </summary>
    public class DSPLLB_SOFTRESET_Button : WriteRegisterBitButton
    {

        public DSPLLB_SOFTRESET_Button()
        {
           Setting_Name = Si5380Field.DSPLLB_SOFTRESET.ToString();
        }

        public override void Bind(IDUTEVBDeviceAPI api)
        {
            Si538xPart part = Si538xUtils.Part(api.DUT.Part_ID);

            // Only a known part with two or more PLLs gets the DSP_PLLB label; a null lookup or a
            // single-PLL part shows "NA".
            if ( part != null && part.Num_PLLs > 1 )
            {
                Description = "Soft-reset DSP_PLLB.";
            }
            else
            {
                Description = "NA";
            }

            base.Bind(api);
        }

    }

}
