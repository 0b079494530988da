/*
 * Works out read-only facts about an Si535x design from its part ID, package type and
 * configuration. Every property reads the design again on each access and caches nothing, so
 * results follow later configuration edits. The pin-controlled properties test bits of one flag
 * set. Limits that depend on part or package return values only for the cases they list and throw
 * for any other.
 */
#region

using System;
using System.Linq;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Misc;

#endregion

namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
  public class Si535xDesignMeta : DesignMeta<Si535xDesign, Si535xConfig, Si535xClockInputConfig, Si535xClockOutputConfig, FixedPLLID, DummyDesignProfiles>
  {
    #region Constructors

    public Si535xDesignMeta(Si535xDesign design)
      : base(design)
    {
    }

    #endregion

    #region Public properties.

    public Boolean Is_Spread_Spectrum_Feature_Assigned
    {
      get
      {
        // An empty output list yields false, since Any finds nothing to check.
        return Design.Config.Outputs.Items.Any(Si535xUtils.Check_Output_For_Spread_Spectrum);
      }
    }

    public Int32 Max_Num_N_Dividers
    {
      get
      {
        // The zero is never returned: the only path that reaches the return sets it first.
        var maximumNDividerCount = 0;
        var partID = Design.Part_ID;

        // Only the two QFN-20 prototyping parts are handled; any other part ID, QFN-16 or MSOP-10
        // included, throws.
        if (partID == PartID.si535x_QFN_20_Prototyping || partID == PartID.si535x_QFN_20_Prototyping_Special_Request)
        {
          maximumNDividerCount = 8;
        }
        else
        {
          throw new Exception("Unhandled value of parameter 'partID'.");
        }

        return maximumNDividerCount;
      }
    }

    public Int32 Maximum_Pin_Index
    {
      get
      {
        // Unlike Maximum_Output_Index, the result depends on the part ID as well as the package
        // type.
        if
        (
          	Design.Part_ID == PartID.si535x_QFN_16_Prototyping
          	&&
          	Design.Config.Package_Type == 0
        )
        {
          return 4;
        }
        else if
        (
          Design.Config.Package_Type == Si535xPackageType.MSOP_10
        )
        {
          // For example, an MSOP-10 package with the QFN-16 prototyping part gives 1, and with an
          // MSOP-10 part gives 0.
          return Design.Part_ID != PartID.si535x_QFN_16_Prototyping ? 0 : 1;
        }
        else
        {
          return 3;
        }
      }
    }

    public Int32 Maximum_Output_Index
    {
      get
      {
        // Only the package type matters here; a package type outside these three cases throws.
        switch (Design.Config.Package_Type)
        {
          case Si535xPackageType.QFN_20:
            return 7;
          case Si535xPackageType.MSOP_10:
            return 2;
          case Si535xPackageType.QFN_16:
            return 3;
          default:
            throw new Exception("Unhandled value of design's 'Package_Type' property.");
        }
      }
    }

    public Boolean Is_SS_Enabled
    {
      get
      {
        // Equivalent to an OR of the two settings: an enabled spread spectrum pin counts as
        // enabled even when the configuration's spread spectrum setting is off.
        return this.Is_SS_Pin_Enabled
          ?  true
          : Design.Config.Spread_Spectrum_Feature_Enabled;
      }
    }

    public Boolean Is_SS_Pin_Enabled
    {
      get
      {
        return Design.Config.Pin_Controlled_Functions.HasFlag
        (
          PinControlledFunction.Enable_Spread_Spectrum
        );
      }
    }

    public Boolean Is_FSel_Enabled
    {
      get
      {
        // True if either frequency-select bit is set; the next two properties test each bit alone.
        return Design.Config.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Frequency_Select_0)
               || Design.Config.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Frequency_Select_1);
      }
    }

    public Boolean Is_FSel0_Enabled
    {
      get
      {
        return Design.Config.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Frequency_Select_0);
      }
    }

    public Boolean Is_FSel1_Enabled
    {
      get
      {
        return Design.Config.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Frequency_Select_1);
      }
    }

    public Boolean Is_OE_Enabled
    {
      get
      {
        // True if any of the three output-enable bits is set; the three properties below test each
        // bit alone.
        return
          Design.Config.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Output_Enable_0) ||
          Design.Config.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Output_Enable_1)
          || Design.Config.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Output_Enable_2);
      }
    }

    public Boolean Is_PDN_Enabled
    {
      get
      {
        return Design.Config.Pin_Controlled_Functions.HasFlag(PinControlledFunction.PDN);
      }
    }

    public Boolean Is_OE2_Enabled
    {
      get
      {
        return Design.Config.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Output_Enable_2);
      }
    }

    public Boolean Is_OE1_Enabled
    {
      get
      {
        return Design.Config.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Output_Enable_1);
      }
    }

    public Boolean Is_OE0_Enabled
    {
      get
      {
        return Design.Config.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Output_Enable_0);
      }
    }

    public String Part_Suffix
    {
      get
      {
        // Each prototyping part and its special-request variant share one suffix; any other part
        // ID throws rather than returning a suffix.
        if (Design.Part_ID == PartID.si535x_QFN_16_Prototyping
            || Design.Part_ID == PartID.si535x_QFN_16_Prototyping_Special_Request)
        {
          return "-PROTO-QFN-16";
        }
        else if (Design.Part_ID == PartID.si535x_MSOP_10_Prototyping
                 || Design.Part_ID == PartID.si535x_MSOP_10_Prototyping_Special_Request)
        {
          return "-PROTO-MSOP-10";
        }
        else if (Design.Part_ID == PartID.si535x_QFN_20_Prototyping
                 || Design.Part_ID == PartID.si535x_QFN_20_Prototyping_Special_Request)
        {
          return "-PROTO-QFN-20";
        }

        throw new InvalidOperationException("Unhandled value of design's 'Part_ID' property.");
      }
    }

    #endregion

    #region Public methods

    public String Input_Name(Si535xClockInputConfig input)
    {
      // Only indices 0 and 1 get names; any other index throws.
      if (input.Index == 0)
      {
        return "CLK0";
      }
      if (input.Index == 1)
      {
        return "CLK1";
      }

      throw new Exception("Unhandled value of parameter 'input'.");
    }

    #endregion
  }
}
