/*
 * Shows the network settings of the shared configuration in a property grid without a search box;
 * its description is two fixed resource lines, and unlike sibling pages it sets no Loaded handler
 * or jumper flag.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using DevExpress.Xpf.PropertyGrid;
 

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
  public class NetworkConfigPageControl : PropertyGridPageControl
  {
    public NetworkConfigPageControl() : 
      base()
    {
      ((PropertyGridControl)this.Property_Grid).ShowSearchBox = false;
    }

    protected override object Property_Grid_Data
    {
      get { return Config.Network_Config; }
    }

    protected override string Description()
    {
      var m = new MsgLineList();
      m.WL(IDS.M(21591));
      m.WL(IDS.M(22381));
      return m.ToString();
    } // Description
  } // NetworkConfigPageControl
} // Pages
