/*
 * A WPF combo box lists a voltage regulator's supported levels and selects the one matching the
 * regulator's current reading. Bind stores the regulator and loads its levels as items, and
 * Refresh reads the level and selects the matching item or none.
 */
using System.Linq;
using System.Windows;

using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;



namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
  public class VoltageRegulatorVoltageLevelEnumComboEdit : ComboEditControl <ISupportedRegulatorVoltage>
  {
    private IVoltageRegulator Regulator;

    
    public VoltageRegulatorVoltageLevelEnumComboEdit()
    {
      base.Loaded += Handle_Loaded;
    }

    public void Bind (IVoltageRegulator regulator)
    {
      Regulator = regulator;
      // Refresh reads Regulator, so Bind must run before any Refresh call.
      base.Init(regulator.Supported_Levels, false, false, null);
      Refresh();
    }

    public void Refresh()
    {
      double? level = Regulator.Read_Level();
      
      // A null reading clears the selection.
      if (!level.HasValue)
      {
        Select(null);
        return;
      }

      // The match needs exact double equality, so a reading of 3.29 against listed levels 1.8 and
      // 3.3 finds nothing and selects none.
      ISupportedRegulatorVoltage match = Regulator.Supported_Levels.FirstOrDefault(_ => _.Value == level);
      Select(match);
    }
    private void Handle_Loaded(object sender, RoutedEventArgs e)
    {
      if (UIUtils.Is_Design_Time (this)) { return; }
    }
    protected override string Caption_For_None (ComboEditCaptionMode mode) { return "== NOT SELECTED ==";  }
    protected override string Caption_For_Empty (ComboEditCaptionMode mode) { return "< no supported voltage levels>"; }
    /// <summary>
    /// Each listed level shows its own Label as its caption.
    /// </summary>
    protected override string Caption_Fixed (ComboEditCaptionMode mode, ISupportedRegulatorVoltage item) { return item.Label; }

    
  }
}
