/*
 * Shows the clock settings part of the shared configuration in a property grid with the search box
 * hidden, and builds an HTML-help page description from message resources.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using DevExpress.Xpf.PropertyGrid;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
  public class ClockSettingsPageControl : PropertyGridPageControl
  {
    public ClockSettingsPageControl() : 
      base()
    {
      this.Loaded += ClockPageControl_Loaded;
      ((PropertyGridControl)this.Property_Grid).ShowSearchBox = false;
    }

    protected override object Property_Grid_Data
    {
      get { return Config.Clock_Config; }
    }

    protected override HelpMode Help_Mode => HelpMode.HTML;

    void ClockPageControl_Loaded(object sender, RoutedEventArgs e)
    {

    } // ClockPageControl_Loaded



    protected override string Description()
    {
      var m = new MsgLineList();
      var w = Config.Module.Board_Type.ToString();
      // The board type's enum name is spliced between two resource fragments to form the first
      // line; the other two lines are fixed text.
      m.WL(IDS.M(23147) + w + IDS.M(23164));
      m.WL(IDS.M(24096));
      m.WL(IDS.M(24608));
      return m.ToString();
    } // Description
  } // ClockSettingsPageControl
} // Pages
