/*
 * Defines a button that writes the fixed value 2 to the LOCKBIT_OVERWRITE_REG field, leaving the
 * write itself to the WriteRegisterButton base class.
 */
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Si5332Field = C_API.Si5332_Field;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.EngGUI.Controls{ 
  /// <summary>
  /// Writes 2 to LOCKBIT_OVERWRITE_REG, which the description says changes the reported part type
  /// to 5332.
  /// </summary>
  public class PartForceUpdateButton : WriteRegisterButton{

    public PartForceUpdateButton(){
      // The field is named by the enum member's string form, so renaming that member changes which
      // setting is targeted.
      this.Setting_Name = (C_API.Si5332_Field.LOCKBIT_OVERWRITE_REG).ToString();   
      this.Description  = "This Command programs the clock generator in two steps.Writing LOCKBIT_PN to 0765 will mark the part as 5332A/B/C/D and writing 0 to this register will change the part type to 5338A.Si5332A/B/C/D -Replates NVM Bit7 of Reg DEVICE_CODE and Bit5 of PAGE0 Reg0.";
    }

    public override byte Value{
      // Fixed value, and no After_Write override follows the write.
      get { return 2; }
    }

    public override bool Include_Address{
      get { return false; }
    }

    public override string Custom_Name{
      get { return "Part ID to 5332"; }
    }


  }
}
