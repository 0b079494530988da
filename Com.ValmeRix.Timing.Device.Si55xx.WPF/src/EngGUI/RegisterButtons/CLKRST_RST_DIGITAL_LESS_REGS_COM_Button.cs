/*
 * Defines a write-register-bit button whose setting name is the CLKRST_RST_DIGITAL_LESS_REGS_COM
 * field's enum name.
 */
namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.RegisterButtons
{
  public class CLKRST_RST_DIGITAL_LESS_REGS_COM_Button : Device.WPF.EngGUI.Controls.WriteRegisterBitButton
  {
    public CLKRST_RST_DIGITAL_LESS_REGS_COM_Button() {
      Setting_Name = Si5500Field.CLKRST_RST_DIGITAL_LESS_REGS_COM.ToString();
      Description = Strings.Z_5HE__lNmWI;
    }
  }
}
