/*
 * Shows the design's user-scratch design ID on a wizard page. Each show sets the "Design ID"
 * header, fills the page's text macros from that ID, binds the ID control to the same object, and
 * then disables both Next and Previous, whatever the show mode.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.WPF.OPN.WizardPages
{
  /// <summary>
  /// Interaction logic for DesignIDPageControl.xaml
  /// </summary>
  public partial class DesignIDPageControl : OPNWizardPageControl
  {
      public DesignIDPageControl()
      {
          InitializeComponent();
      }

      public override void Show(WizardShowPageMode mode)
      {

          base.Show(mode);

          Wizard.Set_Header(
                "Design ID",
                null
                );

          IUserScratchBasedDesignID design_id = Wizard2.Design.User_Scratch;
          
          // Macros are replaced across the whole page, using the same design ID object that the
          // control is bound to on the next line.
          TimingUIUtils.Replace_Design_ID_Text_Macros(this, design_id);
          
          this.Control_ID.Bind(design_id);

          Wizard[WizardButtonID.Next] = WizardButtonState.Disabled;
          Wizard[WizardButtonID.Previous] = WizardButtonState.Disabled;
      }
    }
}
