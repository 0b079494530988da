/*
 * Defines a register-bit button for the SOFTRESET_G field whose description is chosen in Bind from
 * the connected part's architecture. The description is always set before base.Bind is called.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;

using Com.ValmeRix.Timing.Device.Si538x.Misc;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.RegisterButtons
{
    /// <summary>
    /// Interaction logic for SOFTRESET_G_Button.xaml
    /// </summary>
    public class SOFTRESET_G_Button : WriteRegisterBitButton
    {

        public SOFTRESET_G_Button()
        {
           Setting_Name = Si5380Field.SOFTRESET_G.ToString();
        }

        public override void Bind(IDUTEVBDeviceAPI api)
        {
            Si538xPart part = Si538xUtils.Part(api.DUT.Part_ID);

            // Only a known part with the GCE architecture gets a real label, built from its PLL
            // count. For example, Num_PLLs of 4 gives "Soft-reset IN/OUT 4 PLLs.". Any other
            // architecture or an unknown part ID shows "NA".
            if (
                part != null
                &&
                part.Arch_ID == Si538xArchID.GCE
                )
            {
                Description = "Soft-reset IN/OUT " + part.Num_PLLs + " PLLs.";
            }
            else
            {
                Description = "NA";
            }

            base.Bind(api);
        }

    }

}
