/*
 * The counterpart of the lock button: a WriteRegisterButton that writes 1 to NVM_LOCK_VALUE_REG
 * under the caption "Unlock NVM". It has no post-write step, so the board's device table is left
 * as it is.
 */
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Si5332Field = C_API.Si5332_Field;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.EngGUI.Controls{ 
  public class UnockNVMBitButton : WriteRegisterButton{

    public UnockNVMBitButton(){
      this.Setting_Name = (C_API.Si5332_Field.NVM_LOCK_VALUE_REG).ToString();   
      this.Description  = "If the LOCKBIT_PROT_OFF is written to 0, then the software must also write the NVM_LOCK_VALUE_REG to 1.  \nWriting the LOCKBIT_PROT_OFF register to 0 will not have any impact on the Si5332 until the NVM_LOCK_VALUE_REG is written to 1.\nPOR or Software Reset will also cause the NVM_LOCK bit to change to 0.";
    }

    /// <summary>
    /// This is a fixed payload; the field name set in the constructor decides where it is written.
    /// </summary>
    public override byte Value{
      get { return 1; }
    }

    public override bool Include_Address{
      get { return false; }
    }

    public override string Custom_Name{
      get { return "Unlock NVM"; }
    }



  }
}
