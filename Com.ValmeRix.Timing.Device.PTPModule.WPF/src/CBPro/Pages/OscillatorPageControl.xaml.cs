/*
 * Presents the oscillator settings in a property grid marked as having jumper settings, with a
 * two-line description.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using DevExpress.Xpf.PropertyGrid;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
  public class OscillatorPageControl : PropertyGridPageControl
  {
    public OscillatorPageControl()
      : base()
    {
      ((PropertyGridControl)this.Property_Grid).ShowSearchBox = false;
      this.Has_Jumper_Settings = true;
    }

    protected override object Property_Grid_Data
    {
      get { return this.Config.Oscillator_Config; }
    }

    /// <summary>
    /// Just forwards the mode, so showing this page behaves as in the base page.
    /// </summary>
    public override void Show(WizardShowPageMode mode)
    {
      base.Show(mode);
    } // Show


    protected override string Description()
    {
      var m = new MsgLineList();
      var w = Config.Module.Board_Type.ToString();
      m.WL(IDS.M(331));
      // Reuses the opening fragment from the clock page, followed by the board type name and a
      // page-specific ending.
      m.WL(IDS.M(23147) + w + IDS.M(24822));
      return m.ToString();
    } // Description
  } // OscillatorPageControl
} // Pages
