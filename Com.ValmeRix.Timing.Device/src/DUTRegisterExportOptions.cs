/*
 * Collects the choices for a register and settings export (target, mode, ordering, which optional
 * writes to include, frequency plan handling and an optional device) behind the
 * IDUTRegistersAndSettingsExportOptions interface. Each property passes straight through to its
 * field. The constructor runs Reset_Data_Members, so a new instance is offline with every flag
 * false and every enum at its zero value. Is_Online and Is_Offline hold no state of their own and
 * are worked out from DUT on each read. Among the shown consumers, Dump_Settings reads Mode from
 * these options for its header.
 */
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;

using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;


namespace Com.ValmeRix.Timing.Device
{
  /// <summary>
  /// Register export options kept in plain fields rather than a property bag. Whether the export is
  /// online depends on whether DUT is set.
  /// </summary>
  public class DUTRegisterExportOptions : IDUTRegistersAndSettingsExportOptions
  {
    #region:    Private data members:

    /// <summary>
    /// Each property below reads and writes one of these fields directly, with no validation and no
    /// change notification.
    /// </summary>
    private DeviceTarget _Target;
    /// <summary>
    /// When these options reach a DUTRegistersAndSettingsExport, Dump_Settings writes Mode into its
    /// header as the export options configuration.
    /// </summary>
    private ExportRegistersModeID _Mode;
    private bool _Include_Internal;
    private DUTSettingOrder _Settings_Order;
    private bool _Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer;
    private bool _Include_Config_Load_Writes;
    private bool _Always_Include_Internal_Baseline_Patch_Writes;
    private bool _Always_Include_Setting_If_Register_In_Export;

    /// <summary>
    /// The only state behind Is_Online and Is_Offline; it is null by default, so a new instance is
    /// offline.
    /// </summary>
    private IDUT _DUT;

    private bool _For_Design_Report;

    /// <summary>
    /// Left at the enum's zero value, whereas DesignWriteOptions names
    /// CalculateIfOutOfDateOrNotInDesign explicitly, so the two option types may start with
    /// different update modes.
    /// </summary>
    private FrequencyPlanUpdateMode _Freq_Plan_Update_Mode;

    #endregion:    Private data members:
    #region:    Constructor(s):

    public DUTRegisterExportOptions() : base()
    {
      this.Reset_Data_Members();
    }

    #endregion:    Constructor(s):

    #region:    Properties:

    public DeviceTarget Target
    {
      get
      {
        return this._Target;
      }
      set
      {
        this._Target = value;
      }
    }

    public ExportRegistersModeID Mode
    {
      get
      {
        return this._Mode;
      }
      set
      {
        this._Mode = value;
      }
    }

    public bool Include_Internal
    {
      get
      {
        return this._Include_Internal;
      }
      set
      {
        this._Include_Internal = value;
      }
    }

    public DUTSettingOrder Settings_Order
    {
      get
      {
        return this._Settings_Order;
      }
      set
      {
        this._Settings_Order = value;
      }
    }

    public bool Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer
    {
      get
      {
        return this._Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer;
      }
      set
      {
        this._Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = value;
      }
    }

    public bool Include_Config_Load_Writes
    {
      get
      {
        return this._Include_Config_Load_Writes;
      }
      set
      {
        this._Include_Config_Load_Writes = value;
      }
    }

    public bool Always_Include_Internal_Baseline_Patch_Writes
    {
      get
      {
        return this._Always_Include_Internal_Baseline_Patch_Writes;
      }
      set
      {
        this._Always_Include_Internal_Baseline_Patch_Writes = value;
      }
    }

    public bool Always_Include_Setting_If_Register_In_Export
    {
      get
      {
        return this._Always_Include_Setting_If_Register_In_Export;
      }
      set
      {
        this._Always_Include_Setting_If_Register_In_Export = value;
      }
    }

    public IDUT DUT
    {
      get
      {
        return this._DUT;
      }
      // No check is made, so any non-null IDUT makes the options online and assigning null makes
      // them offline again.
      set
      {
        this._DUT = value;
      }
    }

    public bool For_Design_Report
    {
      get
      {
        return this._For_Design_Report;
      }
      set
      {
        this._For_Design_Report = value;
      }
    }

    public FrequencyPlanUpdateMode Freq_Plan_Update_Mode
    {
      get
      {
        return this._Freq_Plan_Update_Mode;
      }
      set
      {
        this._Freq_Plan_Update_Mode = value;
      }
    }
    #endregion:    Properties:
    #region:    Private methods:

    /// <summary>
    /// Every option back to its type's default: offline (no DUT), no optional writes included.
    /// </summary>
    private void Reset_Data_Members()
    {
      // For an enum, default gives the zero value, which may or may not be a named member.
      this._Target = default(DeviceTarget);
      this._Mode = default(ExportRegistersModeID);
      this._Include_Internal = false;
      this._Settings_Order = default(DUTSettingOrder);
      this._Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = false;
      this._Include_Config_Load_Writes = false;
      this._Always_Include_Internal_Baseline_Patch_Writes = false;
      this._Always_Include_Setting_If_Register_In_Export = false;
      this._DUT = null;
      this._For_Design_Report = false;
      this._Freq_Plan_Update_Mode = default(FrequencyPlanUpdateMode);
    }

    #endregion:    Private methods:
    #region:    IRequestAPIBase members:

    /// <summary>
    /// A null DUT means the export works from the design alone, without a connected device.
    /// </summary>
    public bool Is_Offline { get { return this.DUT == null; } }

    /// <summary>
    /// Tests the same reference as Is_Offline, so exactly one of the two is true at any time.
    /// </summary>
    public bool Is_Online { get { return this.DUT != null; } }

    #endregion:    IRequestAPIBase members:
  }
}
