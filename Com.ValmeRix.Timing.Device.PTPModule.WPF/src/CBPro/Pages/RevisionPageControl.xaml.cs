/*
 * Shows the device revision settings in a property grid with the search box hidden and gives a
 * one-message description; it involves no load handling or jumper flag.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using DevExpress.Xpf.PropertyGrid;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
  public class RevisionPageControl : PropertyGridPageControl
  {
    public RevisionPageControl() : 
      base()
    {
      ((PropertyGridControl)this.Property_Grid).ShowSearchBox = false;
    }


    protected override object Property_Grid_Data
    {
      get { return this.Config.Device_Revision_Config; }
    }

    protected override string Description()
    {
      MsgLineList hMsgs = new MsgLineList();

      hMsgs.WL(this.IDS.M(17739));

      return hMsgs.ToString();
    } // Description
  } // RevisionPageControl
} // Pages
