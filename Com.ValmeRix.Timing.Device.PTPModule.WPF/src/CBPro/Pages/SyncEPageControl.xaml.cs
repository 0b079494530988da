/*
 * Shows the SyncE settings in a property grid without a search box, flagged as having jumper
 * settings, with a four-line description.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using DevExpress.Xpf.PropertyGrid;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
  public class SyncEPageControl : PropertyGridPageControl
  {
    public SyncEPageControl() : 
      base()
    {
      ((PropertyGridControl)this.Property_Grid).ShowSearchBox = false;
      this.Has_Jumper_Settings = true;
    }

    protected override object Property_Grid_Data
    {
      get { return this.Config.SyncE_Config; }
    }

    protected override string Description()
    {
      MsgLineList hMsgs = new MsgLineList();
      // 08292 and 09265 are ordinary decimal integer literals; a leading zero does not make a
      // literal octal in C#.
      hMsgs.WL(IDS.M(08292));
      hMsgs.WL(IDS.M(17993));
      hMsgs.WL(IDS.M(18781));
      hMsgs.WL(IDS.M(09265));

      return hMsgs.ToString();
    } // Description
  } // SyncEPageControl
} // Pages
