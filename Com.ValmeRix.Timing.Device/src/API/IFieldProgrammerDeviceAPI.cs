/*
 * Adds field-programmer preferences, a register programmer and the Auto_Try_Alternate_SPI_Mode
 * setting.
 */
using Com.ValmeRix.Timing.Device.IO;
namespace Com.ValmeRix.Timing.Device.API;

public interface IFieldProgrammerDeviceAPI: IDUTEVBDeviceAPI
{
  FieldProgrammerInterfacePrefs FP_Prefs {get; set;}
  void Configure_FP_From_Prefs();

  IRegisterProgrammer Programmer {get;}

  int Auto_Try_Alternate_SPI_Mode {get; set;}
}
