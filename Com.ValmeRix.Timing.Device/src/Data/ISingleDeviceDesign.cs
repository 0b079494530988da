/*
 * Full contract for one device's design. It covers part and family identity, clock configuration,
 * device metadata, checks, writes, register and setting exports, reports, saving and multiprofile
 * links. The Write overloads push the design to a device or an offline model for a chosen target.
 * The Export_ members give the same data as a returned string or a written file. The Check
 * overloads return a DesignCheckResult, while Check_Result keeps a saved one. The design is
 * disposable, so callers that create one should dispose it.
 */
using A;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using Com.ValmeRix.Timing.Device.Misc;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface ISingleDeviceDesign : IValidatable, IWeakPropertyChanged, INotifyPropertyChanged, ICloneable, IDisposable {
      string Filename { get; set; }

      void Export_For_PTE(string outfile);

      IOfflineDUT Create_Offline_DUT(IDUT dut);

      /// <summary>
      /// A two-argument call with an IDUT and a target binds here, not to the overload with
      /// defaults below, because C# prefers the candidate that needs no default arguments. Only
      /// one-argument calls, or calls that pass a validation mode, reach that other overload.
      /// </summary>
      void Write(IDUT dut, DeviceTarget target);
      void Write(IOfflineDUT edut, DesignWriteOptions opts);

      /// <summary>
      /// Like their Export_Settings and Export_Registers counterparts, these come in pairs: the
      /// Dump form returns text, and the File form writes to outfile and returns nothing.
      /// </summary>
      string Export_Writes_Dump(OfflineDUT.ExportType type, DeviceTarget target, DUTSettingOrder order = DUTSettingOrder.ByOrderDefined);
      void Export_Writes_File(string outfile, OfflineDUT.ExportType type, DeviceTarget target, DUTSettingOrder order = DUTSettingOrder.ByOrderDefined);

      void Write(IOfflineDUT edut, DeviceTarget target);

      void Validate_Ready_For_DUT_Write(DeviceTarget target);

      Part Part { get; }
      PartID Part_ID { get; set; }

      PartFamilyID Family_ID { get; }
      PartFamily Family { get; }
      PartFamilyService Service { get; }

      IDesignMeta Meta { get; }

      /// <summary>
      /// This is the fullest Check overload; the shorter ones below take only the target, or the
      /// target and add_to_check_result.
      /// </summary>
      DesignCheckResult Check(DeviceTarget target, bool ignore_incomplete_data_entry, bool ignore_plan_state, bool add_to_check_result);
      DesignCheckResultSaved Check_Result { get; }

      IDesignConfig Config { get; }

      string Design_ID { get; set; }
      IUserScratchBasedDesignID User_Scratch { get; }

      string Notes { get; set; }
      IEnumerable<DesignReportOverviewExtra> Report_Overview_Extra { get; set; }

      DUTSettingOverrideList Setting_Overrides { get; set; }

      bool Has_OPN { get; }
      string OPN_Part_Code { get; }
      string OPN_Web_Part_Num { get; }
      string OPN_ID { get; set; }
      /// <summary>
      /// The type is a byte, so revisions range from 0 to 255.
      /// </summary>
      byte OPN_Revision { get; set; }
      string OPN { get; }
      string OPN_Short { get; }

      IDUTRegisterMap Reg_Map { get; }
      string Regmap_Revision_For_Write { get; } 

      DeviceTarget Target { get; }

      int Current_Version { get; }

      bool Is_Current_Version { get; }

      List<DUTSetting> Settings { get; set; }

      DesignCheckResult Check(DeviceTarget target, bool add_to_check_result);
      DesignCheckResult Check(DeviceTarget target);

      void Before_Save();
      
      bool Is_Device_Compatible_For_DUT_Write(IDUTEVBDeviceAPI api);
      void Write(IDUT dut, DeviceTarget target = DeviceTarget.EVB, DUTWriteValidationMode validation_mode = DUTWriteValidationMode.None);
      /// <summary>
      /// Unlike the IDUT overload, validation mode comes before target here, so a positional call
      /// that sets only the target must name it.
      /// </summary>
      void Write(IDUTEVBDeviceAPI api, DUTWriteValidationMode validation_mode = DUTWriteValidationMode.None, DeviceTarget target = DeviceTarget.EVB);

      string Export_Settings_Dump(OfflineDUT.ExportType type, DeviceTarget target, DUTSettingOrder order = DUTSettingOrder.ByOrderDefined);
      void Export_Settings_File(string outfile, OfflineDUT.ExportType type, DeviceTarget target, DUTSettingOrder order = DUTSettingOrder.ByOrderDefined);

      string Export_Settings_Dump(ExportSettingsOptions options);
      void Export_Settings_File(ExportSettingsOptions options, string outfile);

      string Export_Registers_Dump(ExportRegistersOptions options);
      /// <summary>
      /// This is the only Export_Registers_Dump overload that takes an output path and returns
      /// nothing; the others return the dump as a string.
      /// </summary>
      void Export_Registers_Dump(ExportRegistersPrefs prefs, string outfile);
      void Export_Registers_File(ExportRegistersOptions options, string outfile);

      DUTBaseline Baseline();
      DUTSinglePartBaselineArchive Baseline_Archive_For_Part();

      string Gen_File_Header(StandardExportID export_id, string file_label, string description, string prefix, bool make_labels_same_width, FileHeaderEntryList extra_headers = null);

      List<RegisterScriptWrite> Registers_For_Setting(string setting_name, ulong value);

      SettingNameMode Real_Settings_Name_Mode(SettingNameMode name_mode);
      
      bool Include_Baseline_Setting(ExportRegistersModeID mode, string setting_id, ulong setting_value);

      string Default_Project_Filename { get; }

      string Description(DescriptionMode mode);

      string Wizard_Pages_Visited { get; set; }
      /// <summary>
      /// The struct constraint admits any value type, enums included, and rejects reference types
      /// at compile time.
      /// </summary>
      IEnumerable<TPageID> Wizard_Page_IDs_Visited<TPageID>() where TPageID : struct;
      bool Wizard_Dashboard_Visited { get; set; }
         
      string Part_Name { get; }
      string Part_Number { get; }
      string Part_Name_Profiled { get; }
      string Part_Name_Ungraded { get; }
      string Part_Name_Graded { get; }
      string Part_Digits { get; }
      string Part_Package_And_Temp { get; }
      DeviceGradeScheme Part_Grading_Scheme { get; }
      string Part_Name_Base { get; }
      string Part_Name_Price_Ref_Material { get; }
      string Part_Name_Web { get; }
      string OPN_Grade_Placeholder { get; }
      string Other_Filename { get; }
      int Version { get; }
      bool Treat_DRC_Errors_As_Warnings { get; set; }

      void Save(string project_file);
      /// <summary>
      /// The second Save overload adds an encrypt flag; To_Unencrypted_XML returns text instead of
      /// writing a file.
      /// </summary>
      void Save(string project_file, bool encrypt);
      string To_Unencrypted_XML();

      string Device_Revision { get; set; }
      string Default_Device_Revision { get; }
      bool Has_Configurable_Device_Revisions { get; }
      string DUT_Device_Revision { get; }
      string Device_Revision_For_Write { get; }
      
      string OPN_Grade { get; set; }
      string OPN_Sample_Grade { get; }
      string Device_Grade { get; }
      /// <summary>
      /// Version here names a type, not the int Version property declared above, because type-name
      /// lookup ignores non-type members and the imported namespaces supply it.
      /// </summary>
      Version CBPro_Version { get; }

      bool Has_Fixed_Grade { get; }
      string Part_Grade_Fixed { get; }
      IEnumerable<string> Part_Grades { get; }
      IEnumerable<string> Part_Grades_All { get; }
      IEnumerable<string> Part_Grades_No_Plan { get; }
      IEnumerable<string> Part_Grades_Supported { get; }

      InternetDocumentList Documents { get; }

      string ToDetailedString(DeviceTarget target = DeviceTarget.CustomerVolatile);
      string ToDetailedString(DesignTextReportOpts opts);
      string ToFactoryReportString(DeviceTarget target = DeviceTarget.CustomerVolatile);

      /// <summary>
      /// Both report savers default to the CustomerVolatile target, as the report string methods
      /// above do, while the Write overloads default to EVB.
      /// </summary>
      void Save_Report(string text_filename, DeviceTarget target = DeviceTarget.CustomerVolatile);
      void Save_Factory_Report(string text_filename, DeviceTarget target = DeviceTarget.CustomerVolatile);

      string Export_Registers_C_Code_Dump(ExportRegistersOptions options);
      void Export_Registers_C_Code_File(ExportRegistersOptions options, string outfile);

      string Export_Registers_Dump(ExportRegistersPrefs prefs);
      string Export_Settings_Dump(ExportSettingsPrefs prefs);

      DUTRegistersAndSettingsExport Export_Registers_And_Settings_For_Customer_Design_Report();

      DUTRegistersAndSettingsExport Export_Registers_And_Settings(IDUTRegistersAndSettingsExportOptions opts);

      void Sync_EVB_To_Design(IDUTEVBDeviceAPI api);

      void Before_DUT_Write(IDUTEVBDeviceAPI api);
      void After_DUT_Write(IDUTEVBDeviceAPI api);

      bool Include_NVM_Type_Column_In_Setting_Dumps { get; }

      /// <summary>
      /// Both task builders take the offline model and return a RegisterScript, one for before the
      /// project write and one for after it.
      /// </summary>
      RegisterScript Create_Pre_Project_Write_Tasks(IOfflineDUT odut);
      RegisterScript Create_Post_Project_Write_Tasks(IOfflineDUT odut);

      IEnumerable<PartID> OPN_Only_Derivative_Part_IDs();
      ISingleDeviceDesign Create_OPN_Only_Derivative_Design(PartID part_id);
      bool Is_OPN_Only_Derivative_Part { get; }

      bool Include_Settings_In_CBPro_Design_Report(DesignReportUse use);

      FieldProgrammerDeviceFamilyID Field_Programmer_Family_ID { get; }

      string Last_Saved_Design_ID { get; set; }

      PhaseNoiseEstimatePrefs Phase_Noise_Estimate { get; }
      PhaseNoiseSimulator.Result Compute_Phase_Noise(PhaseNoiseSimulator.SimConfig config);

      string Imported_From { get; set; }

      /// <summary>
      /// Multiprofile_Parent, Is_Profile, Is_Master and Profile together describe where this design
      /// sits in a multiprofile set.
      /// </summary>
      ISingleDeviceDesign Multiprofile_Parent { get; }

      bool Is_Profile { get; }
      bool Is_Master { get; }
         
      bool Is_Master_And_Outputs_In_Profile { get; }

      /// <summary>
      /// Returns the typed interface, whereas Clone from ICloneable returns object and needs a
      /// cast.
      /// </summary>
      ISingleDeviceDesign Create_Non_Multiprofile_Clone();

      IDesignProfile Profile { get; }

      void Clear_Multiprofile_From_Profile_Design();

      string OPN_Grade_For_API_Test { get; }
   }
}
