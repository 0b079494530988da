using System.Threading;

using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.RegisterButtons
{
    /// <summary>
    /// Interaction logic for RST_REG_Button.xaml
    /// </summary>
    public class RST_REG_Button : WriteRegisterBitButton
    {
        public RST_REG_Button()
        {
           Setting_Name = Si5380Field.RST_REG.ToString();
           Description = "Warm re-sets device, forcing NVM to reload which re-cals/profiles device.";
        }

        protected override void After_Write()
        {
            // Waits 250 ms after the reset write before clearing the register.
            Thread.Sleep(
                250
                );

            // Since there is no bit on si538xx to clear this reset,
            // we just clear the byte
            API.DUT.Write_Register(
                Setting_Info.Start_Addr,
                0
                );
        }
    }

}
