using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;
using A;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.QA;

namespace Com.ValmeRix.Timing.Device.IO {

   /// <summary>
   /// How a write is checked afterwards: no readback, a readback of part of what was written, or a
   /// readback of all of it.
   /// </summary>
   public enum DUTWriteValidationMode {
      None,
      PartialReadback,
      FullReadback,
      // Members that callers name, with values of their own.
      Bench = 3,
      FailWithInvalidWrite,
      Full,
      Independent,
      Optional_Warn,
      Quick,
      Spot_Check

   }

   /// <summary>
   /// Serializable with implicit values in declaration order, SPI3Wire = 0 through None = 9. None
   /// is last, not 0, and inserting a member renumbers those after it.
   /// </summary>
   [System.Serializable]
   public enum DUTCommunicationMode {
      SPI3Wire,
      SPI4Wire,
      I2C,
      I2CBridged,
      SPIBridged,
      C1,
      C2OverI2C,
      MCU_SPI,
      MCU_I2C,
      None,
      // Members that callers name, with values of their own.
      Burst_Read_Write = 10,
      C1M2,
      Comm_Only,
      I2CWithOneBytePage,
      I2C_4LINE,
      I2C_CLIP,
      IO,
      NVMUnit8BitI2C,
      ODC,
      RAW,
      SPI,
      SPI3_Write_X3_Read,
      SPI4_Write_X2_Read,
      SPI_MCU_ThreeWire,
      UART,
      Unconfigured,
      VALMERIX_USB_DEVICE,

   }
   public enum C1Target {
      Data,
      Address
   }

   public enum DummyDUTRegmapRevision {
      None
   }

   /// <summary>
   /// Device under test. Register, setting and identity access all go through this interface.
   /// </summary>
   public interface IDUT : IRequestAPIBase {
      event EventHandler<DUTRegisterReadEventArgs> RegisterRead;
      event EventHandler<DUTSettingEventArgs> SettingRead;
      event EventHandler<DUTSettingEventArgs> SettingWritten;

      // Provides simple read/write of register data
      IRegisterProgrammer Programmer { get; }

      // Provides register read/writes that might be longer than 8 bits
      IRegisterProgrammerMultiByte Programmer_Multibyte { get; }

      // Tells the burst read routines the max difference between two burst read registers. This is <= 32 bytes on some chips, and super long on others.
      int Burst_Read_Address_Breakup_Gap { get; }

      // Provides metadata on the registers available in the device, how to down/upload a design
      IDUTRegisterMap Reg_Map { get; }

      // Provides information on the status register
      IStatusMap Status_Map { get; }

      // The string describing the chip type, like "Si5340A". This is the
      // part family, with a suffix of the grade character if the grade is other than 'A'
      string Chip_Type { get; }

      // The part family, like Si5340 or Si5345
      PartFamily Part_Family { get; }

      // This the read out part ID and grade, like 5341C. It is expensive, so we keep a copy in the interface
      PartID Part_ID { get; }

      // This is the read out grade, e.g. "A"
      string Device_Grade { get; }

      /// <summary>
      /// Clears the cached identity behind Part_ID, which is kept because reading it out is
      /// expensive. Call it when the fitted part may have changed.
      /// </summary>
      void Clear_ID();
      // This should be locked by the firmware
      NamedMutex Mutex { get; }

      // write project and assign to external port
      void Write_Settings_File(string script_file_name, bool soft_reset_on_success, bool validate = false);
      /// <summary>
      /// Same as Write_Settings_File, but the settings script is already in memory.
      /// </summary>
      void Write_Settings(SettingsScript script, bool soft_reset_on_success, bool validate = false);
      /// <summary>
      /// Same as Write_Registers, but the registers are read from a file.
      /// </summary>
      void Write_Registers_File(string filename, bool soft_reset_on_success, bool validate = false);
      /// <summary>
      /// soft_reset_on_success defaults to false here, unlike the file and settings forms above,
      /// where it must be given.
      /// </summary>
      void Write_Registers(IEnumerable<RegisterScriptWrite> registers , bool soft_reset_on_success = false, bool validate = false);
      void Write_Script(IEnumerable<RegisterScriptItem> script, bool soft_reset_on_success = false, bool validate = false);

      void Soft_Reset();

      /// <summary>
      /// Accesses a single byte at a 32-bit address. Use Programmer_Multibyte for values wider than
      /// 8 bits.
      /// </summary>
      byte Read_Register(UInt32 address);
      void Write_Register(UInt32 address, byte data);

      void Process_Register_Script_Item(RegisterScriptItem item);

      /// <summary>
      /// Reads a setting by engineering name as an unsigned value of up to 64 bits.
      /// Read_Setting_Bytes returns the raw bytes instead.
      /// </summary>
      UInt64 Read_Setting(string setting_eng_name);
      byte[] Read_Setting_Bytes(string setting_eng_name);

      void Write_Setting(string setting_eng_name, UInt64 setting_value);
      /// <summary>
      /// Stores a signed value in two's complement, so -1 in a 4-bit field is written as 1111.
      /// </summary>
      void Write_Setting_Twos_Complement(string setting_eng_name, Int64 setting_value);

      Int64 Read_Setting_Twos_Complement(string setting_eng_name);
      void Write_Setting_Binary(string setting_eng_name, string binary_value);

      string Format_Address(UInt32 address);
      PartAndGradeInfo Read_Part_And_Grade();

      void Clear_Flags();

      int Status_Register_Polling_Interval { get; }

      /// <summary>
      /// Creates the registers-only IOfflineDUT that the design Write overloads also accept.
      /// </summary>
      IOfflineDUT Create_Offline_DUT();
   }

   /// <summary>
   /// Flags enum: Both is Program | Config = 3, so test single bits with HasFlag or a mask rather
   /// than with equality.
   /// </summary>
   [System.Serializable]
   [Flags]
   public enum FlashContents {
      None    = 0,
      Program = 1,
      Config  = 2,
      Both    = Program | Config,
      // Members that callers name, with values of their own.
      FROM_DESIGN,
      FROM_DEVICE,
      Regs_Only,
      Regs_Then_Input_Clocks,

   }

   [System.Serializable]
   public enum GPOMode {
      OpenDrain,
      PushPull,
      // Members that callers name, with values of their own.
      CMOS = 2,
      Open_Drain_Pull_Low,
      QuasiBidirectional,
      Totem_Pole,

   }

   public enum I2CBus {
      Peripheral,
      DUT,
      // Members that callers name, with the same value where only the spelling differs.
      Bit_Bang,
      Bridge,
      Bus1,
      Bus_0,
      C0,
      Daughter,
      EEPROM,
      Extended,
      External,
      FX2_EVB,
      Fixed,
      I2C,
      I2C_0,
      I2C_1,
      MCU_I2C,
      Main,
      Primary,
      SMBus,
      MAIN = Main

   }

   /// <summary>
   /// Raw byte exchange with the board firmware. The limits below bound the tx_data length and
   /// num_bytes_returned.
   /// </summary>
   public interface IBasicFirmwareAPI {
      // Sends the given bytes to the firmware and returns the requested number of reply bytes
      byte[] Invoke(IList<byte> tx_data, int num_bytes_returned);

      int Max_Num_Tx_Bytes { get; }
      int Max_Num_Rx_Bytes { get; }
   }

   [System.Serializable]
   public enum FieldProgrammerTarget {
      Socket,
      Wire,
      Auto_Detect,
      // Members that callers name, with values of their own.
      NVM = 3,
      OP_V2,
      Readonly,
      Si538x,
      Si538xEclipseCapBank,
      UI,
      Undetermined,

   }

   [System.Serializable]
   public enum FieldProgrammerUse {
      EVB_GUI,
      CBPro_Dashboard,
      NVM_Burn_Tool,
      DUT_Tester,
      CLI_Read_Write,
      // Members that callers name, with values of their own.
      Command_Line,
      Device_Selection,
      Engineering,
      Firmware_NVM_Burn,
      General,
      NVM_Burn,
      NVM_Burner,
      NVM_Programming,
      Non_EVB,
      Programmer,
      READ_AND_WRITE,
      Standard_Usage

   }

   [System.Serializable]
   public enum FieldProgrammerCommMode {
      Unknown,
      SPI3Wire,
      SPI4Wire,
      I2C,
      // Members that callers name, with values of their own.
      Direct,
      FROM_EEPROM,
      Full_Indirect_Decorator_I2C,
      Hardware,
      I2C_En_GPIO1__0_UART_Rctl__RFEE_Tctl__RFEF,
      Manual,
      Normal,
      REG_SPI,
      RawPages,
      Redirected_By_ValmeRix_EVB_SPI,
      SPI,
      SPI_BRIDGE,
      UART_En_GPIO1__0_UART_Rctl__RFEE_Tctl__RFEF,
      Undefined

   }

   /// <summary>
   /// Flags enum with one bit per board type, Customer = 1 up to Instrument = 32. A mask such as
   /// Customer | Engineering = 3 names several types at once.
   /// </summary>
   [Flags]
   public enum BoardTypeID {
      Customer          = 1 << 0,
      Engineering       = 1 << 1,
      ClockStick        = 1 << 2,
      Programming       = 1 << 3,
      Legacy_Programming= 1 << 4,
      Instrument        = 1 << 5,
      // Members that callers name; none of them is combined with another, so they
      // number on from the first free bit.
      AOX = 1 << 6,
      Architect,
      AutoDetect,
      BGA6_ONLINE_PROGRAMMING,
      C,
      C8051F5xx_USBXpress_EVB,
      CEVB1,
      CEVB2,
      Clock_Control_Module,
      Compact_1v2,
      Device_On_Target_Board,
      E,
      EEPROM_Primary,
      EVB,
      EVB1_OR_2_OR_4,
      EVB_No_Control,
      EVB_Si5380_C__EVB_Si5383_C,
      Evaluation,
      IMPLICIT_BOARD_EVB,
      IMPLICIT_BOARD_EVB_20,
      IMPLICIT_BOARD_PROG,
      IMPLICIT_BOARD_PROG_EXT,
      IMPLICIT_BOARD_SPECIAL,
      ISA,
      NetworkAdapter,
      OTPSAMPLE,
      Oscar_ext,
      Oscar_int,
      PlanB,
      Reference_Board,
      S5348B_BOARD,
      SLAB_EVB,
      SLAB_TEST_BOARD,
      Si5318_PE,
      Si5332,
      Si5332_EEVB,
      Si5332_EVB,
      Si5338gen,
      Si533x_AUTO_EVB,
      Si535x_EVB,
      Si538xEVB,
      Si538xRevD_RD324K,
      Solo,
      Target_Driver,
      Target_Primary,
      Target_Secondary,
      Target_Unknown,
      TimingCardOrEVB,
      USBiO_1a,
   }

   /// <summary>
   /// Serializable with implicit values in declaration order, so inserting a member renumbers those
   /// after it.
   /// </summary>
   [System.Serializable]
   public enum FieldProgrammerInterfacePropertyID {
      Protocol,
      IO_Voltage,
      I2C_Address,

      I2C_Bus_Speed,
      SPI_Bus_Speed,
      // Members that callers name, with values of their own.
      Comms_Mode,
      Family_Edit,
      I2C,
      I2CSideAddress,
      I2C_Stretch_Time,
      SPI,
      VDD_Selection

   }

   [System.Serializable]
   public enum FieldProgrammerRegulatorVoltageID {
      Unknown,
      V1P80,
      V2P50,
      V3P30,
      // Members that callers name, with values of their own.
      NONE,
      UP3,
      Undefined,

   }

   [System.Serializable]
   public enum FieldProgrammerDeviceFamilyID {
      None,
      Si538xStandard,

      /// <summary>
      /// XML serialization reads and writes this member under the name given in XmlEnum. Changing
      /// that Name makes earlier saved files unreadable, while the member name itself can change
      /// freely.
      /// </summary>
      [System.Xml.Serialization.XmlEnum(Name="Si538xFirmware")]
      Si5383Firmware,

      Si5388Firmware,
      Si5332,
      Si533x,
      Si535x,
      Si55xx,
      // Members that callers name, with values of their own.
      Auto,
      Fixed_BSPI_Only,
      GENERIC_WITH_I2C_SCAN,
      I2C,
      SI50x,
      SI510,
      Si5380_Series,

   }

   /// <summary>
   /// Evaluation board identity: Board_ID is the board itself, and Part_ID is the DUT fitted to it.
   /// </summary>
   public interface IBoard : IEVB, IRequestAPIBase {
      // Which board is this
      PartID Board_ID { get; }

      // Part ID of the DUT inserted into the MCU/EVB
      PartID Part_ID { get; }
      PartID Part_ID_Or_Fallback { get; }
      PartFamilyID Part_Family_ID { get; }

      Version MCU_Firmware_Version { get; }
      string MCU_Board_Serial_Number { get; }
   }

   public interface IEVBWithOutputRegulators : IEVB, IRequestAPIBase {
      void Set_Output_Regulator_Level(int output_index, double voltage, bool enable_after_set = true, bool pause_for_settle_time = false);
      void Set_Output_Regulator_Enable(int output_index, bool enabled, bool pause_for_settle_time = false);
   }

   public interface IBridgedRegisterProgrammer {
      /// <summary>
      /// count is a byte, so at most 255 bytes per call. The register address is 16 bits.
      /// </summary>
      byte[] Read_DUT_Bytes_Indirect_I2C(byte i2c_address, ushort reg_address, byte count); 
      void Write_DUT_Bytes_Indirect_I2C(byte i2c_address, ushort reg_address, byte write_mode, params byte[] data);
   }

   public interface IEVBMeasureAndComparePower {
      // Measures all output frequencies and compares to design's expected vales. Outputs GRADE (perfect, failing, etc.) and reason
      string Measure_And_Compare_Power(ISingleDeviceDesignWithPlan design);
      string Measure_And_Compare_Power(ISingleDeviceDesignWithPlan design, MeasureAndComparePowerOptions opts);
      SiTable Measure_Power(ISingleDeviceDesign design);
   }

   [System.Serializable]
   public enum ExportRegistersMode {
      CSV,
      CCode,
      NVM_Export,
      // Members that callers name, with values of their own.
      C_Header,
      Defaults_OFF,
      Field_Programming_File,
      RAM_Header_File,
      RegPack,
      Script,
      Settings_And_Reg_Writes_Structs,
      SkyeUI,
      SkyeUI_Scripting

   }

   /// <summary>
   /// SettingBySetting is obsolete, so any reference to it raises a compiler warning. AllRegisters
   /// is the mode without one.
   /// </summary>
   public enum DesignWriteMode {
      AllRegisters,
      [System.Obsolete]
      SettingBySetting,
      // Members that callers name, with values of their own.
      NVM_ONLY,
      Partial,
      Safe

   }

   [System.Serializable]
   public enum F32xGPIOMode {
      InputOrOpenDrainOutput,
      PushPullOutput
   }

   [System.Serializable]
   public enum FirmwareExportType {
      StandAloneFirmware,
      BootRecord,
      // Members that callers name, with values of their own.
      FLASH = 2,
      Firmware,
      Firmware_And_Boot_Record,
      Intel,
      RAM,
      SREC_Paging,
      SREC_Updates,
      VALMERIX_DEVICE_SETTING_ARRAY,
      VALMERIX_DEVICE_SETTING_HEADER,
      Valmerix_Boot_Record,
      Valmerix_Hex,

   }

   public enum DUTCommandMode {
      RegisterCommands,
      LowLevelCommands,
      // Members that callers name, with values of their own.
      API,
      Basic,
      Hardware_Command,
      High_Level,
      MCU,
      NeedsHighBytePriorToLowByte,
      SPEC,
      Using_I2C_API,
      ViaRegisterPageCommand,

   }

   [System.Serializable]
   public enum DUTSettingOrder {
      ByOrderDefined,
      ByAddress,
      BySettingName,
      // Members that callers name, with values of their own.
      Adhere_To_Usage,
      ByDutOrder,
      INTERNAL_ORDER,
      Ordered,
      Register,
      SORTED

   }

   [System.Serializable]
   public enum DUTSettingOverrideTarget {
      Customer,
      EVB,
      Both,
      // Members that callers name, with values of their own.
      Device_Part_Select,
      MCH,
      Output_Overrides,
      Require_CBPro_Starting_Design,
      VALUE,
      WRITE_ALL_PAGES

   }

   public interface IEmbeddedDUTDriver {

      // Note that all of the emebedded DUT drivers should have the same DUT methods/properties, so we're standardizing this here ...
      IDUT DUT { get; }

      // All of the ways you can write a new design ...
      void Write_Project(string project_file);
      void Write_Design(ISingleDeviceDesign design);
   }

   // NVM specific enums -- do not import to ISi538xNVM as detour to prevent circular dependency
   [System.Serializable]
   public enum DeviceTarget {
      EVB,
      CustomerVolatile,
      CustomerNonVolatile,
      CustomerFlash,
      // Members that callers name, with the same value where only the spelling differs.
      A10_Or_B,
      ALL,
      Autoprogrammer,
      BOOT,
      BURN,
      Burn_NVM_And_Registers,
      C0_Single,
      CBPro,
      CROSSOVER,
      ClockEstimation,
      Configuration,
      Current,
      Default,
      DefaultNVM,
      Device,
      Device_RAM_Only,
      EEPROMBurn,
      EVB_or_LITE,
      EasyBuildHardware,
      FACTORY_VIRTUAL_MODE,
      Factory,
      File,
      Final,
      Firestarter,
      GUI,
      Hardware,
      MCH,
      MCU,
      MEM,
      MII,
      Make,
      Master,
      Merged,
      NVM,
      NonVolatile,
      None,
      OFFLINE,
      OPN,
      OPN_Literal,
      Online,
      Order,
      PN,
      PTE4,
      Physical,
      PostConfiguration,
      Production,
      ProductionRelease,
      Prog_Sender,
      RAM,
      Registers_Full_Write,
      Registers_Ram_Only,
      Si5332,
      Si5332_Clock_Conditioner,
      Simulation,
      StandAlone,
      TBD,
      User_Space,
      VALMERIX_INTERNAL,
      Version_A10,
      Volatile,
      HARDWARE = Hardware

   }

   public interface IExportDeviceTargetPrefs {
      bool Include_Pre_Production_Baseline_Patch { get; set; }
   }

   [System.Serializable]
   public enum ExportRegistersModeID {
      AllUserRegisters,
      AllNonSpecialUserRegisters,
      DesignManagedOnly,
      // Members that callers name, with values of their own.
      All,
      AllRegistersRequiredAndNeeded,
      CEVB_Ctrl,
      Compare,
      Compile,
      Design_Only,
      Detailed_Paging_Safe_Ordered,
      Device_Dump_Byte_Pairs,
      Export_Registers_All_User_Settings,
      Export_Registers_Only_Existing_Register_Default_Values,
      Full,
      Full_Export,
      GUI_To_round_trip,
      Registers,
      Settings_Only,
      SkyeConfig

   }

   /// <summary>
   /// Controls which registers and settings an export includes and in what form. Is_Offline and
   /// Is_Online are read-only and say whether the source DUT is offline or online.
   /// </summary>
   public interface IDUTRegistersAndSettingsExportOptions {

      // Addresses and settings that are in the set of registers that will be written
      ExportRegistersModeID Mode { get; set; }

      // Using the device specific settings and so on, when we're computing the register values to write ...
      DeviceTarget Target { get; set; }

      // Exclude ENG and SUBENG settings from export ...
      bool Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer { get; set; }

      // Include internal registers in export -- not supported in C Code
      bool Include_Internal { get; set; }

      // Order of settings in export
      DUTSettingOrder Settings_Order { get; set; }

      // When exporting project for writing please indicate if you want to add config load (e.g. xa_start = 7) writes
      bool Include_Config_Load_Writes { get; set; }

      // When exporting project for writing please indicate if you want to add internal baseline patch writes that ValmeRix recommends
      // be included in all projects added to a device. You can also turn this off as a system setting but for backwards compatibility
      // we expect the starting point for the behavior of this to be libValmeRixTimingDevice.Always_Include_Internal_Baseline_Patch_Writes_By_Default
      // and for the user UI to read/write this property and for the export logic to write the registers seen here reguardless of libValmeRixTimingDevice.Always_Include_Internal_Baseline_Patch_Writes_By_Default
      bool Always_Include_Internal_Baseline_Patch_Writes { get; set; }

      // Generates a fake write of every register to every setting in order to update HEX_VALUE and BIT_ORDER codes
      bool Always_Include_Setting_If_Register_In_Export { get; set; }

      // Indicates if the table is generated from an offline or online DUT.
      bool Is_Offline { get; }
      bool Is_Online  { get; }

      // Do you want to update the frequency plan to the latest version when exporting
      FrequencyPlanUpdateMode Freq_Plan_Update_Mode { get; set; }

      // The DUT to generate the table from
      IDUT DUT { get; set; }

      // Writes output that is meant to just be for design reports.
      bool For_Design_Report { get; set; }
   }
}
