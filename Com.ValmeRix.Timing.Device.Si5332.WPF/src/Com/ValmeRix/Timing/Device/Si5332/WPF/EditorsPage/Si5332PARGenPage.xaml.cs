/*
 * Wizard page that, each time it is shown, binds the PAR_Gen_Control to the current design and
 * enables Next.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si5332.WPF;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.EditorsPage
{
    /// <summary>
    /// Interaction logic for Si5332PARGenPage.xaml
    /// </summary>
    internal partial class Si5332PARGenPage : Si5332WizardPage
    {
        public Si5332PARGenPage()
        {
            InitializeComponent();
        }



        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this.PAR_Gen_Control.Bind(Design);

            this.update_wizard_buttons();
        }

        private void update_wizard_buttons()
        {
            // Next is enabled unconditionally, so nothing on this page stops the user from going
            // forward.
            Wizard.Set_Button_Enable(WizardButtonID.Next, true);
        }

    }// end class Si5332PARGenPage
}
