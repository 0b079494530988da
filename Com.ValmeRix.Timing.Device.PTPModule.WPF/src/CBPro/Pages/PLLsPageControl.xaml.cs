/*
 * Shows the configuration's PLL settings in a property grid with its search box hidden, and
 * describes the page with one fixed resource message; no Loaded handler or jumper flag is set.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using DevExpress.Xpf.PropertyGrid;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
  public class PLLsPageControl : PropertyGridPageControl
  {
    public PLLsPageControl() : base()
    {
      ((PropertyGridControl)this.Property_Grid).ShowSearchBox = false;
    }

    protected override object Property_Grid_Data => this.Config.PLLs;


    protected override string Description()
    {
      var m = new MsgLineList();
      m.WL(IDS.M(14024));
      return m.ToString();
    } // Description
  } // PLLsPageControl
} // Pages
