using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.IO;



namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls
{
  /// <summary>
  /// Combobox with selection of possible revision IDs for a Si55xx device. Revision indicates the hardware change version.
  /// </summary>
  public class Si55xxDeviceRevisionComboEditControl : EnumComboEditControl<Si55xxDeviceRevision?>
  {
    #region Constructors
    public Si55xxDeviceRevisionComboEditControl()
    {
      // Captions come from the enum value names. The die revision combo does not set this.
      this.Auto_Caption_Source = DisplayLabelAttributeSource.Enum_Value_Name ;

      // The parameterless Add is called before Caption_None is assigned.
      this.Add();

      this.Caption_None = "Unspecified" ;

      return ;
    }
    #endregion
    }
}
