/*
 * Wizard page that, each time it is shown, binds the design summary control to the current design
 * and enables both Next and CustomLeft3.
 */
using System.Windows;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Free.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.EditorsPage
{
    internal partial class Si5332SummaryPage : Si5332WizardPage
    {
        public Si5332SummaryPage()
        {
            this.InitializeComponent();
        }



        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this.Design_Summary.Bind(Design);

            Wizard.Set_Button_Enable(WizardButtonID.Next, true);
            // CustomLeft3 is enabled here alongside Next, so both buttons are available once the
            // summary is bound.
            Wizard.Set_Button_Enable(WizardButtonID.CustomLeft3, true);
        }

    }// end class
}
