/*
 * Defines a write-register-bit button whose setting name is the CLKRST_RST_REGS_NONPINMUX field's
 * enum name.
 */
namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.RegisterButtons
{
  public class CLKRST_RST_REGS_NONPINMUX_Button : Device.WPF.EngGUI.Controls.WriteRegisterBitButton
  {
    public CLKRST_RST_REGS_NONPINMUX_Button() {
      Setting_Name = Si5500Field.CLKRST_RST_REGS_NONPINMUX.ToString();
      Description = Strings.Z9SHMdkAJyLc;
    }
  }
}
