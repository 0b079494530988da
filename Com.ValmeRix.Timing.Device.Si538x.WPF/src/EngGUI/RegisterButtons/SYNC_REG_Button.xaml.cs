/*
 * Gives the engineering GUI a register-bit button bound to the SYNC_REG field, described as
 * triggering clock output synchronization. Apart from setting these two values in the constructor,
 * it relies entirely on the base button class.
 */
using U = Com.ValmeRix.Timing.WPF.Misc.UIUtils;

using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;

using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.WPF.Misc;

using DL = Com.ValmeRix.Timing.Device.Logging.TimingLogger;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.RegisterButtons
{
    /// <summary>
    /// Interaction logic for SYNC_REG_Button.xaml
    /// </summary>
    public class SYNC_REG_Button : WriteRegisterBitButton
    {

        public SYNC_REG_Button()
        {
           Setting_Name = Si5380Field.SYNC_REG.ToString();
           Description = "Trigger clock output synchronization.";
        }

    }

}
