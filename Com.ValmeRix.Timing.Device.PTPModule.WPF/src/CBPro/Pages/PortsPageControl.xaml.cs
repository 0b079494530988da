/*
 * Shows the configuration's port list in a property grid with the search box hidden, and describes
 * the page with one fixed resource message.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using DevExpress.Xpf.PropertyGrid;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
  public class PortsPageControl : PropertyGridPageControl
  {
    public PortsPageControl() : 
      base()
    {
      ((PropertyGridControl)this.Property_Grid).ShowSearchBox = false;
    }

    protected override object Property_Grid_Data
    {
      get { return this.Config.Ports; }
    }
    protected override string Description()
    {
      var m = new MsgLineList();
      m.WL(IDS.M(19033));
      return m.ToString();
    } // Description
  } // PortsPageControl 
} // Pages
