/*
 * Wizard page for output-enable configuration. Show initializes the OE control with the design and
 * enables Next unconditionally. It gives the control the wizard reference only the first time the
 * control has none.
 */
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Si535xCBPro.WizardPages.PR535x
{
    /// <summary>
    /// Interaction logic for OEConfigPage.xaml
    /// </summary>
    public partial class OEConfigPage : PR535xCBProPartWizardPageControl
    {
        public OEConfigPage()
        {
            InitializeComponent();

            this.Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this._oeConfigControl.Init(base.Design);

            this.Update_Ui();

            // Assigned only while the control has no wizard, so later visits keep the first
            // reference.
            if (this._oeConfigControl.Wizard == null)
            {
                this._oeConfigControl.Wizard = base.Wizard;
            }
        }

        public override bool Ready_For_Calculation
        {
            get
            {
                // Readiness here reports the input set's validity, the same test the input pages
                // use.
                return this.Config.Inputs.Is_Valid;
            }
        }

        private void Update_Ui()
        {
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, true);
        }
    }
}
