/*
 * Shows the PPS output settings in a property grid without a search box, with a single-message
 * description; unlike the PPS input page, it sets no jumper flag.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using DevExpress.Xpf.PropertyGrid;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
  public class PPSOutPageControl : PropertyGridPageControl
  {
    public PPSOutPageControl() :
      base()
    {
      ((PropertyGridControl)this.Property_Grid).ShowSearchBox = false;
    } // Constructor

    protected override object Property_Grid_Data
    {
      get { return this.Config.PPSOut_Config; }
    }


    protected override string Description()
    {
      MsgLineList hMsgs = new MsgLineList();

      hMsgs.WL(this.IDS.M(16533));

      return hMsgs.ToString();
    } // Description
  } // PPSOutPageControl
} // Pages
