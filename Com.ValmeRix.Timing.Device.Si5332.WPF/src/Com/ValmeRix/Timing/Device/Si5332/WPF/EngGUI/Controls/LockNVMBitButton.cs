/*
 * A one-click engineering control that writes 4 to the NVM_LOCK_VALUE_REG field through the
 * WriteRegisterButton base, captioned "Lock NVM". After the write it changes one I2C device table
 * entry on the evaluation board.
 */
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Si5332Field = C_API.Si5332_Field;
using Com.ValmeRix.Timing.Device.Si5332.IO;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.EngGUI.Controls{ 
  internal class LockNVMBitButton : WriteRegisterButton{

    public LockNVMBitButton(){
      this.Setting_Name = (C_API.Si5332_Field.NVM_LOCK_VALUE_REG).ToString();   
      this.Description  = "If the LOCKBIT_PROT_OFF is written to 1, then the software must also write the NVM_LOCK_VALUE_REG to 4.  \nWriting the LOCKBIT_PROT_OFF register to 1 will not have any impact on the Si5332 until the NVM_LOCK_VALUE_REG is written to 4.";
    }

    public override byte Value{
      get { return 4; }
    }

    public override bool Include_Address{
      get { return false; }
    }

    public override string Custom_Name{
      get { return "Lock NVM"; }
    }

    protected override void After_Write(){
      var cevb = this.API.EVB as Si5332CEVB;
      if(cevb == null){
        return;
      }
      // This runs only when the board is a Si5332CEVB. Any other board keeps its device table
      // unchanged.
      cevb.Tables.Devices[Si5332CEVB.I2CDevice.C2WI2CMux_Reg_1Byte].Address = (byte)0x6A;
    }


  }
}
