using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.WPF.OPN.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.OPN.WizardPages
{
  /// <summary>
  /// Interaction logic for ClassificationPageControl.xaml
  /// </summary>
  public partial class ClassificationPageControl : OPNWizardPageControl
  {
      public ClassificationPageControl()
      {
          InitializeComponent();
      }
        //-----------------------------------------------------------------------------------------------------------------

        /// <summary>
        /// This function is called whenever the page is shown and gives each page a chance to initialize its UI elements.
        /// </summary>
        /// <param name="mode"></param>
        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            Wizard.Set_Header(string.Empty, null);

            // Next is only enabled when the classification feature is on, so with it off the user
            // cannot move past this page.
            Wizard.Set_Button_Enable(WizardButtonID.Next, OPNFeatures.Is_Enabled(OPNFeature.Classification));
            // Prev stays disabled here, so this page cannot be left backwards.
            Wizard[WizardButtonID.Previous] = WizardButtonState.Disabled;

            // Binds after the buttons are set, so the control always starts from the current
            // preferences each time the page is shown.
            this.Control_Classification.Bind(Prefs);
        }
    }
    //=====================================================================================================================
}
