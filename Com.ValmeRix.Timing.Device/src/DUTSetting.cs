/*
 * Holds one device setting as an engineering name and a 64-bit value, with an optional
 * customer-facing name looked up from a register map when a design or device is passed in. The
 * name properties choose between the two names in different ways for display. The class is
 * serializable, and its parameterless constructor leaves both names null and the value zero.
 */
using System;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;


using LN = Com.ValmeRix.Timing.Device.LN_1;

namespace Com.ValmeRix.Timing.Device
{
  [Serializable]
  public class DUTSetting
  {
    #region:    Constructor(s):

    public DUTSetting()
    {
    }

    public DUTSetting(string eng_name, UInt64 value)
    {
      this.Name = eng_name;
      this.Value = value;
    }

    public DUTSetting(ISingleDeviceDesign design, string eng_name, UInt64 value) : this(eng_name, value)
    {
      this.Customer_Name = design.Reg_Map.Customer_Name(design.Part_ID, eng_name);
    }

    public DUTSetting(IDUT dut, string eng_name, UInt64 value) : this(eng_name, value)
    {
      this.Customer_Name = dut.Reg_Map.Customer_Name(dut.Part_ID, eng_name);
    }

    #endregion:    Constructor(s):
    #region:    Properties:

    public string Name
    {
      get;
      set;
    }

    public string Customer_Name
    {
      get;
      set;
    }

    public string Customer_Or_Engineering_Name
    {
      get
      {
        // Falls back to the engineering name, with no prefix, when the customer name is null or
        // empty.
        return this.Customer_Name.Is_Not_Null_And_Not_Empty() ? this.Customer_Name : this.Name;
      }
    }

    public virtual string Display_Name
    {
      get
      {
        // A global switch overrides customer names and shows the bare engineering name.
        if (ScgText.Force_Engineering_Setting_Names_Visible)  
        {
          return this.Name;
        }
        if (this.Customer_Name.Is_Not_Null_And_Not_Empty())
        {
          return this.Customer_Name;
        }
        // Without a customer name, the engineering name gets an Eng prefix so it can be told apart
        // from customer names.
        return LN._("Eng: ") + this.Name;
      }
    }

    public string Customer_Display_Name
    {
      get
      {
        if (this.Customer_Name.Is_Null_Or_Empty())
        {
          return LN._("Eng: ") + this.Name;
        }
        return this.Customer_Name;
      }
    }

    public UInt64 Value
    {
      get;
      set;
    }

    #endregion:    Properties:

    #region:    Object override functions:

    public override string ToString()
    {
      return this.Name + LN._(" = ") + this.Value.ToString();
    }

    #endregion:    Object override functions:
  }
}
