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
  /// Combobox with selection of possible die revision IDs for a Si55xx device.
  /// </summary>
  public class Si55xxDieRevisionComboEditControl : EnumComboEditControl<Si55xxDieRevision?>
  {
    #region Constructors
    public Si55xxDieRevisionComboEditControl()
    {
      // This adds the revision values before the caption for null is set to "Unspecified".
      this.Add();

      this.Caption_None = "Unspecified" ;

      return ;
    }
    #endregion
    }
}
