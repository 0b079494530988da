/*
 * Shows the PPS input settings in a property grid without a search box and flagged as having
 * jumper settings; the description is a single resource message.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using DevExpress.Xpf.PropertyGrid;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
  public class PPSInPageControl : PropertyGridPageControl
  {
    public PPSInPageControl() :
      base()
    {
      ((PropertyGridControl)this.Property_Grid).ShowSearchBox = false;

      this.Has_Jumper_Settings = true;
    } // Constructor

    protected override object Property_Grid_Data
    {
      get { return this.Config.PPSInput_Config; }
    }

    protected override string Description()
    {
      MsgLineList hMsgs = new MsgLineList();

      hMsgs.WL(this.IDS.M(17131));

      return hMsgs.ToString(); ;
    } // Description
  } // PPSInPageControl
} // Pages
