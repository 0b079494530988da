/*
 * Wizard page that, each time it is shown, binds PARGenControl to the current design and then
 * enables Next.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Si5332;
using Com.ValmeRix.Timing.Device.Si5332.WPF;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.EditorsPage
{
    /// <summary>
    /// Interaction logic for Si5332TestPARGenPage.xaml
    /// </summary>
    internal partial class Si5332TestPARGenPage : Si5332WizardPage
    {
        public Si5332TestPARGenPage()
        {
            InitializeComponent();
        }


        public override void Show(WizardShowPageMode mode)
        {


            base.Show(mode);

            

            this.PARGenControl.Bind(Design);

            this.update_wizard_buttons();
        }

        private void update_wizard_buttons()
        {
            // Always true here, so this page never holds the user back from the next step.
            Wizard.Set_Button_Enable(WizardButtonID.Next, true);
        }
    }
}
