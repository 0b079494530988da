/*
 * Gives the engineering GUI a register-bit button bound to the F_INC_REG field, described as
 * stepping the IN0 frequency up by the slew rate.
 */
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.RegisterButtons
{
    /// <summary>
    /// Interaction logic for F_INC_REG_Button.xaml
    /// </summary>
    public class F_INC_REG_Button : WriteRegisterBitButton
    {

        public F_INC_REG_Button()
        {
           Setting_Name = Si5380Field.F_INC_REG.ToString();
           Description = "Increment IN0 frequency by frequency slew rate.";
        }

    }

}
