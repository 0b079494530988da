/*
 * Combines the inherited format options with the register and settings export options, so one
 * instance can be handed to an export as both its export options and its settings format options.
 * The base constructor sets the format defaults first, and then Reset_Data_Members puts every
 * export option and the name mode back to their type defaults. Is_Online and Is_Offline are worked
 * out from DUT on each read.
 */
using System;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;


namespace Com.ValmeRix.Timing.Device
{
  using My = Com.ValmeRix.Timing.Device;

  /// <summary>
  /// Target, Mode and Settings_Order are kept in the property bag and raise change notifications.
  /// The other options are plain auto-properties.
  /// </summary>
  [Serializable]
  public class ExportSettingsOptions : ExportFormatOptions, IDUTRegistersAndSettingsExportOptions, IExportSettingsFormatOptions
  {
    
    #region:    Private data members:

    /// <summary>
    /// These keys share one bag with the base class's Format, Include_Header and Header_Prefix
    /// keys, so each must differ from those, or two properties would read and write the same value.
    /// </summary>
    public static readonly string Target_Key = "Target";
    public static readonly string Mode_Key   = "Mode"  ;
    public static readonly string Order_Key  = "Order" ;

    /// <summary>
    /// Reset to the enum's zero value, unlike ExportSettingsFormatOptions, which starts at
    /// CustomerAndEngineering; Dump_Settings given an instance of this class resolves that zero
    /// value unless Setting_Name is set.
    /// </summary>
    private SettingNameMode _Setting_Name;

    #endregion:    Private data members:
    #region:    Constructor(s):

    public ExportSettingsOptions()
    {
      // Reset_Data_Members does not touch Format, Include_Header or Comment_Chars, so the defaults
      // the base constructor stored survive.
      this.Reset_Data_Members();
    }

    #endregion:    Constructor(s):
    #region:    Properties:

    public DeviceTarget Target
    {
      get { return this.Get_Property<DeviceTarget>(ExportSettingsOptions.Target_Key); }
      set { bool set_new = this.Set_Property(ExportSettingsOptions.Target_Key, value); }
    }

    public bool Include_Internal
    {
      get;
      set;
    }

    public bool Always_Include_Internal_Baseline_Patch_Writes
    {
      get;
      set;
    }

    public ExportRegistersModeID Mode
    {
      get { return this.Get_Property<ExportRegistersModeID>(ExportSettingsOptions.Mode_Key); }
      set { bool set_new = this.Set_Property(ExportSettingsOptions.Mode_Key, value); }
    }

    public DUTSettingOrder Settings_Order
    {
      get { return this.Get_Property<DUTSettingOrder>(ExportSettingsOptions.Order_Key); }
      set { this.Set_Property(ExportSettingsOptions.Order_Key, value); }
    }

    public bool Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer
    {
      get;
      set;
    }

    public bool Include_Config_Load_Writes
    {
      get;
      set;
    }

    public FrequencyPlanUpdateMode Freq_Plan_Update_Mode
    {
      get;
      set;
    }

    /// <summary>
    /// Left out of XML serialization, so a deserialized instance always starts with DUT null and
    /// offline.
    /// </summary>
    [XmlIgnore]
    public IDUT DUT
    {
      get;
      set;
    }

    public bool For_Design_Report
    {
      get;
      set;
    }

    #endregion:    Properties:
    #region:    Private methods:

    /// <summary>
    /// Every option back to its type's default: offline (no DUT), no optional writes included.
    /// </summary>
    private void Reset_Data_Members()
    {
      // These three go through Set_Property with their keys, so the bag holds an entry for each
      // after construction; the rest are auto-properties or a field.
      this.Target = default(DeviceTarget);
      this.Mode = default(ExportRegistersModeID);
      this.Settings_Order = default(DUTSettingOrder);
      this.Include_Internal = false;
      this.Always_Include_Internal_Baseline_Patch_Writes = false;
      this.Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = false;
      this.Include_Config_Load_Writes = false;
      this.Always_Include_Setting_If_Register_In_Export = false;
      this.Freq_Plan_Update_Mode = default(FrequencyPlanUpdateMode);
      this.DUT = null;
      this.For_Design_Report = false;
      this._Setting_Name = default(SettingNameMode);
    }

    #endregion:    Private methods:
    #region:    IRequestAPIBase members:

    public bool Is_Offline { get { return this.DUT == null; } }

    /// <summary>
    /// Tests the same DUT reference as Is_Offline, so the two always disagree.
    /// </summary>
    public bool Is_Online { get { return this.DUT != null; } }

    #endregion:    IRequestAPIBase members:

    public bool Always_Include_Setting_If_Register_In_Export
    {
      get;
      set;
    }

    /// <summary>
    /// Applicable only to settings format
    /// </summary>
    public SettingNameMode Setting_Name
    {
      get 
      { 
        return this._Setting_Name; 
      }
      set 
      { 
        this._Setting_Name = value;
      }
    }
  }
}
