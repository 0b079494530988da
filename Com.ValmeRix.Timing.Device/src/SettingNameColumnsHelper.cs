/*
 * Decides which setting name columns a table shows and supplies both the header labels and each
 * setting's values for the same mode. The constructor records whether the register map has
 * customer names for the part, then sets Mode and Eng_Name_Is_Used. Column_Labels and
 * Column_Values return arrays of the same length for each mode, one column for DisplayName and two
 * for EngineeringAndCustomer, so a caller can place labels and values side by side.
 */
using System;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using My = Com.ValmeRix.Timing.Device;

namespace Com.ValmeRix.Timing.Device

{
  public class SettingNameColumnsHelper
  {
    public readonly IDUTRegisterMap Reg_Map;

    public readonly bool Regmap_Has_Customer_Names;
    public readonly bool Eng_Name_Is_Used;

    public readonly SettingNameModeSimple Mode;

    public readonly PartID Part_ID;

    public SettingNameColumnsHelper(IDUTRegisterMap reg_map, PartID part_id, bool include_eng_names)
    {
      this.Reg_Map = reg_map;
      this.Part_ID = part_id;

      this.Regmap_Has_Customer_Names = this.Reg_Map.Has_Customer_Name_Map(part_id);
      if (!this.Regmap_Has_Customer_Names)
      {
        this.Mode            = SettingNameModeSimple.DisplayName;
        this.Eng_Name_Is_Used = true;
      }
      // When engineering names are requested, both the engineering name and the map's customer
      // name are shown, and the constructor returns here.
      if (include_eng_names)
      {
        this.Mode            = SettingNameModeSimple.EngineeringAndCustomer;
        this.Eng_Name_Is_Used = true;
        return;
      }


      // Otherwise a single column shows the register map's display name.
      this.Mode = SettingNameModeSimple.DisplayName;
      this.Eng_Name_Is_Used = false;
      return;

    }

    public string[] Column_Labels()
    {
      switch (this.Mode)
      {
        case SettingNameModeSimple.DisplayName:
          return new string[]{TextLocalizerXp.Current.Get_Localized_Text(TextItem.Setting_Name) };
        case SettingNameModeSimple.EngineeringAndCustomer:
          return new string[]{ TextLocalizerXp.Current.Get_Localized_Text(TextItem.Engineering_Name), TextLocalizerXp.Current.Get_Localized_Text(TextItem.LongName)};
        default:
          // Only the two modes the constructor can set are handled; any other value throws.
          throw new NotSupportedException();
      }
    }

    public string[] Column_Values(string setting_id)
    {
      switch (this.Mode)
      {
        case SettingNameModeSimple.DisplayName:
          return new string[] { this.Reg_Map.Customer_Display_Name(this.Part_ID, setting_id) }; 
        case SettingNameModeSimple.EngineeringAndCustomer:
          return new string[] { setting_id, this.Reg_Map.Customer_Name_Real(this.Part_ID, setting_id) }; 
        default:
          throw new NotSupportedException();
      }
    }
  }
}
