/*
 * Extends the inherited format options with the setting-name mode, which Dump_Settings resolves
 * through the design to pick its name columns.
 */
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Misc;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;


namespace Com.ValmeRix.Timing.Device
{
  /// <summary>
  /// Settings format options. The name mode defaults to CustomerAndEngineering.
  /// </summary>
  public class ExportSettingsFormatOptions : ExportFormatOptions, IExportSettingsFormatOptions
  {
    #region:    Private data members:

    /// <summary>
    /// Held in a plain field rather than the inherited property bag, so changing it raises no
    /// property-changed notification.
    /// </summary>
    private SettingNameMode _Setting_Name;

    #endregion:    Private data members:
    #region:    Constructor(s):

    public ExportSettingsFormatOptions()
    {
      this.Setting_Name = SettingNameMode.CustomerAndEngineering;
    }

    #endregion:    Constructor(s):

    #region:    Properties:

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

    #endregion:    Properties:
  }
}
