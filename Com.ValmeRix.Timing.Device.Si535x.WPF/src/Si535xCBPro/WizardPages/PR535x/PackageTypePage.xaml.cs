/*
 * Wizard page for choosing the package type: Show initializes the package control with the design,
 * then enables Next unconditionally.
 */
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Si535xCBPro.WizardPages.PR535x
{
    /// <summary>
    /// Interaction logic for PackageTypePage.xaml
    /// </summary>
    internal partial class PackageTypePage : PR535xCBProPartWizardPageControl
    {
        public PackageTypePage()
        {
            InitializeComponent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            // Initialized on every Show, so the control reflects the design that is current at
            // that visit.
            this._packageControl.Init(base.Design);

            this.Update_Ui();
        }

        private void Update_Ui()
        {
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, true);
        }
    }
}
