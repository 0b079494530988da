// ================================================================================
// Crosstalk_Wizard_Engine_Page_Approve
// ================================================================================
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Inline;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Crosstalk;
using A;

namespace Com.ValmeRix.Timing.Device.WPF.Crosstalk
  {
  internal partial class CrosstalkApprovePage: WizardPageControl
    {
    // ■■■■■
    public CrosstalkApprovePage()
      {
      // Shows the crosstalk-refined outputs for approval, rebuilding the list from the wizard
      // engine's Refined_Outputs each time the page is shown, with Previous and Finish hidden.
      InitializeComponent ( );
      // Clears only at run time, so the designer still shows its sample rows.
      if (UIUtils.Is_Run_Time (this))    List_Outputs.Items.Clear ( );
      }
    // ■■■■■
    public override void Show (WizardShowPageMode mode)
      {
      base.Show (mode);

      Wizard.Set_Header ("Crosstalk compensations", null);
      Wizard [WizardButtonID.Previous]  = WizardButtonState.Hidden;
      Wizard [WizardButtonID.Finish]    = WizardButtonState.Hidden;

      List_Outputs.Items.Clear ( );
      // The list view is set up with a data-less prototype row before real rows are added; false
      // marks every row as not relocatable, so nothing on this page can be reordered.
      PelsaRelViewItem <IDesignCrosstalkativeClockOutputConfig>.Initialize_ListView (List_Outputs, new CrosstalkOutputListViewItem (null, null, null, false));

      // If the hosting wizard is not a CrosstalkWizardEngine, the list stays empty.
      CrosstalkWizardEngine engine = Wizard as CrosstalkWizardEngine;
      if (engine != null)
        {
        foreach (IDesignCrosstalkativeClockOutputConfig deIn in engine.Refined_Outputs) List_Outputs.Items.Add (new CrosstalkOutputListViewItem (List_Outputs, engine.Design, deIn, false));
        }
      }
    // ■■■■■
    }
  }
