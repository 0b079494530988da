using System;
using System.Collections.Generic;
using System.Linq;
using A;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.IO {
   /// <summary>
   /// Register and setting metadata for a part family. Settings have an engineering name and may
   /// have a per-part customer name, so most lookups take a PartID.
   /// </summary>
   public interface IDUTRegisterMap {
      // All addresses in this register map
      IEnumerable<uint> Addresses();

      // Returns customer display name (which may include dashes) based on part and engineering name
      string Customer_Display_Name(PartID part_id, string eng_setting_name);

      // Returns customer name based on part and engineering name
      string Customer_Name(PartID part_id, string eng_setting_name);

      // Returns customer name based on part and engineering name without using an underscored version
      string Customer_Name_Real(PartID part_id, string eng_setting_name);

      // Report string with optional padding
      string Customer_Name_Report_For_All_Parts(LineOutputFormat format, bool only_with_cust_name);

      // Returns a list of setting names for a part, ordered by alphabetical order
      IEnumerable<string> Customer_Names_By_Name(PartID part_id);

      // Returns display name based on part and engineering name
      string Display_Name(PartID part_id, string eng_setting_name);

      // Last possible address
      uint End_Address { get; }

      /// <summary>
      /// Address display form for this map. IDUT.Format_Address plays the same role on a connected
      /// device.
      /// </summary>
      string Format_Address(uint addr);

      // Returns engineering setting based on the customer name
      string Engineering_Name(PartID part_id, string customer_setting_name);

      // Returns a list of eng. names, ordered by alphabetical order
      IEnumerable<string> Engineering_Names_By_Name();

      // Exports C-Code defining the settings and tables
      string Export_Customer_C_Code(CustomerCCodeOptions opts); // Just like export_c_code but uses customer names
      void Export_Customer_C_Code(CustomerCCodeOptions opts, string outfile); // Same, but saves to a file

      // Locates a setting by its customer name and Part
      IRegmapSetting Find_By_Customer_Name(PartID part_id, string cust_setting_name);

      // Locates a specific setting given its engineering name
      IRegmapSetting Find_By_Engineering_Name(string eng_setting_name);

      // Returns the value with a hex and a dec prefix
      string Format_Value_As_Hex(string setting_id, ulong value);

      // Tells if there is a customer name map for the given part
      bool Has_Customer_Name_Map(PartID part_id);

      // Seetsif the typical HashSet contains for the specific ID type
      bool Has_Setting(string eng_setting_name);
      /// <summary>
      /// Counterpart of Has_Setting for a register address. Several registers can share one
      /// address, since Registers_For_Address returns a sequence.
      /// </summary>
      bool Has_Register(uint address);

      // Use custom decision framework for whether to include a setting in reports
      bool Include_Setting_In_Reports(PartID part_id, string setting_name);

      // Returns false to indicate a setting should be excluded from the customer export
      bool Include_Setting_In_Customer_Full_DUT_Read(PartID part_id, string setting_id);

      // Returns true to always exclude each setting for this part from the full DUT read
      bool Always_Exclude_Setting_In_Full_DUT_Read(PartID part_id, string setting_id);

      // Returns a location string for the setting that can be used to find the setting in the PDF
      // If one is just not available this will return ""
      string Location(string setting_id);

      // Number of settings in the regmap
      int Num_Settings { get; }

      // Returns the family this Regmaps was generated for
      PartFamily Part_Family { get; }
      /// <summary>
      /// Identifier form of Part_Family.
      /// </summary>
      PartFamilyID Part_Family_ID { get; }

      // Replaces any placeholders AND_SUBENG with the actual engineering mode value based on the part.
      SettingNameMode Real_Settings_Name_Mode(PartID part_id, SettingNameMode name_mode);

      // Returns registers in this regmap at the given address
      IEnumerable<IRegmapRegister> Registers_For_Address(uint address);

      // List of report formats Regmap can generate that will be included in output to a file
      LineOutputFormat[] Report_Formats { get; }

      // Generates a table with all registers and their settings
      string Regmap_Report(LineOutputFormat format, PartID part_id, bool include_eng_setting_names, bool include_hidden_settings);
      /// <summary>
      /// Reports only the settings passed in, unlike the overload above, which picks them using the
      /// hidden and engineering flags.
      /// </summary>
      string Regmap_Report(LineOutputFormat format, PartID part_id, IEnumerable<IRegmapSetting> settings, bool include_eng_setting_names);

      // This is the report based off of customer names, excluding anything that might be considered sensitive
      void Save_Customer_Name_Report(LineOutputFormat format, string output_folder );
      /// <summary>
      /// Saves the customer name reports together. The singular form saves a single format.
      /// </summary>
      void Save_Customer_Name_Reports(string output_folder);

      // Generates a table with all registers and their settings
      void Save_Eng_Regmap_Report(PartID part_id, LineOutputFormat format, string outfile, Func<IRegmapSetting, bool> include_callback = null);
      /// <summary>
      /// Saves reports in one format. The overload below takes no format.
      /// </summary>
      void Save_Regmap_Reports(LineOutputFormat format, string output_folder, bool include_eng_setting_names, bool include_hidden_settings);
      void Save_Regmap_Reports(string output_folder, bool include_eng_setting_names, bool include_hidden_settings);

      /// <summary>
      /// Settings in map order. The methods below return them sorted by address or by name, or only
      /// those at one address.
      /// </summary>
      IEnumerable<IRegmapSetting> Settings { get; }
      IEnumerable<IRegmapSetting> Settings_By_Address();
      IEnumerable<IRegmapSetting> Settings_By_Address( IEnumerable<IRegmapSetting> settings );
      IEnumerable<IRegmapSetting> Settings_By_Name();
      IEnumerable<IRegmapSetting> Settings_For_Address(uint address);

      // This should tell if we should include a given setting when exporting for the 'Money' report
      // (i.e. Should the customer see this setting in the report for exactly what was in a given part)      
      // It should be assumed that ranges like the current tuning frequency range will exist here
      // since ValmeRix consider this to be competitive information.
      bool Show_To_Customer(PartID part_id, string eng_setting_name);
      /// <summary>
      /// Same check narrowed to one bit_index of the setting.
      /// </summary>
      bool Show_To_Customer(PartID part_id, string eng_setting_name, int bit_index);

      // Starting address for this register map
      uint Start_Address { get; }

      // Returns the Regmap setting with the associated index,  or null
      IRegmapSetting this[int setting_index] { get; }

      // Access to the register map settings by name
      IRegmapSetting this[string setting_name] { get; }

      // Tells if the NVM type report should include a setting
      bool Include_NVM_Type_In_Reports(PartID part_id);

      // Provides a regmap report that we used to put into the regmap and which we want in the manufacting data reports.
      string Eng_Regmap_Report(PartID part_id, LineOutputFormat format, Func<IRegmapSetting, bool> include_callback = null);

      /// <summary>
      /// Extra column headers for a DUT dump. DUT_Dump_Extra_Fields should give matching values, in
      /// the same order, for each setting.
      /// </summary>
      IEnumerable<string> DUT_Dump_Extra_Headers(LineOutputFormat format, bool eng_mode);

      IEnumerable<string> DUT_Dump_Extra_Fields(IRegmapSetting setting_info, ulong value, LineOutputFormat format, bool eng_mode);

   }
}
