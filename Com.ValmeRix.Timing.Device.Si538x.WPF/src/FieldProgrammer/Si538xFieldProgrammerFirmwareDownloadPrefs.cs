/*
 * Holds serializable preferences for the Si538x firmware download: a mode choosing project,
 * firmware or boot record, the programmer interface settings, three file paths and a fixed
 * bootloader I2C address flag. Each property gets and sets its value under one of the string keys
 * through helpers of the base class.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;
using System;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.FieldProgrammer {

  [Serializable()]
  public class Si538xFieldProgrammerFirmwareDownloadPrefs : NotifyPropertyChanged {
    /// <summary>
    /// Each key is the name under which the matching property below stores and reads its value.
    /// </summary>
    public static string Mode_Key = "Mode";
    public static string Interface_Key = "Interface";
    public static string Project_File_Key = "Project_File";
    public static string Firmware_File_Key = "Firmware_File";
    public static string Bootrecord_File_Key = "Bootrecord_File";
    public static string Has_Fixed_Bootloader_I2C_Address_Key = "Has_Fixed_Bootloader_I2C_Address";

    /// <summary>
    /// New preferences start on I2C at address 0x6C, with no fixed bootloader address.
    /// </summary>
    public Si538xFieldProgrammerFirmwareDownloadPrefs() {
      Interface = new FieldProgrammerInterfacePrefs() { Comms_Mode = FieldProgrammerCommMode.I2C, I2C_Address = 0x6C };
      Has_Fixed_Bootloader_I2C_Address = false;
    }

    public ModeID Mode { get => SLZ<ModeID>(Mode_Key); set => TLZ(Mode_Key, value); }

    public FieldProgrammerInterfacePrefs Interface { get => SLZ<FieldProgrammerInterfacePrefs>(Interface_Key); set => OLZ(Interface_Key, value); }

    public string Project_File { get => SLZ<string>(Project_File_Key); set => TLZ(Project_File_Key, value); }

    public string Firmware_File { get => SLZ<string>(Firmware_File_Key); set => TLZ(Firmware_File_Key, value); }

    public string Bootrecord_File { get => SLZ<string>(Bootrecord_File_Key); set => TLZ(Bootrecord_File_Key, value); }

    public bool Has_Fixed_Bootloader_I2C_Address { get => SLZ<bool>(Has_Fixed_Bootloader_I2C_Address_Key); set => TLZ(Has_Fixed_Bootloader_I2C_Address_Key, value); }

    /// <summary>
    /// XmlType gives this nested enum its own XML type name, so XML serialization keeps it apart
    /// from other enums named ModeID.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlType("Si538xFieldProgrammerFirmwareDownloadPrefsModeID")]
    public enum ModeID { Project, Firmware, BootRecord };

  }
}
