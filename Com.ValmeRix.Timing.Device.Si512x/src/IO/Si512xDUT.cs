/*
 * Ties the Si512x family to the generic DUT base with its own register map, revision, field and
 * setting types. The constructor copies the part ID from the evaluation board, and Reg_Map uses
 * that ID to fetch the map from Si512xGlobals each time it is read. The device revision is fixed
 * at A and is never read from hardware, and soft reset does nothing.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si512x.Misc;

namespace Com.ValmeRix.Timing.Device.Si512x.IO
{
  public class Si512xDUT : DUT <Si512xRegisterMap, Si512xRegmapRevision, Si512xDeviceRevision, Si512xField, 
                                   StandardRegmapSetting, StandardRegmapRegister>
  {
    #region " -- Constructors -- "

    public Si512xDUT (ICommonEVB1 evb)
      : base (PartFamilyID.Si512xx, evb)
    {
      // Reg_Map depends on Part_ID, so it must be set before the map is used.
      Part_ID = evb.Part_ID_Or_Fallback;
    }
    #endregion

    #region " -- Instance Properties -- "

    public override string Chip_Type { get { return ""; } }

    public override Si512xRegisterMap Reg_Map 
    { 
      get 
      { 
        return Si512xGlobals.Reg_Map (Part_ID);
      } 
    }

    public override Si512xDeviceRevision Device_Revision
    { 
      get
      {
        return Si512xDeviceRevision.A; 
      }
    }
    #endregion

    #region " -- Instance Methods -- "

    /// <summary>
    /// Left empty, so a reset request has no effect on this family.
    /// </summary>
    public override void Soft_Reset ()
    {
    }

    /// <summary>
    /// Returns the same constant as Device_Revision without touching the device.
    /// </summary>
    public override Si512xDeviceRevision Read_Device_Revision ()
    {
      return Si512xDeviceRevision.A;
    }
    #endregion
  }
}
