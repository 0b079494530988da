/*
 * Adds board, DUT and EVB access, the part ID with fallback forms, and register and status maps.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
namespace Com.ValmeRix.Timing.Device.API;

public interface IDUTEVBDeviceAPI: IDeviceAPI
{
  IBoard Board {get;}
  IDUT DUT {get;}
  IEVB EVB {get;}
  PartID Part_ID {get;}
  IDUTRegisterMap Reg_Map {get;}
  IStatusMap Status_Map {get;}

  PartID Part_ID_Or_Fallback {get;}
  Part Part_Or_Fallback {get;}

}
