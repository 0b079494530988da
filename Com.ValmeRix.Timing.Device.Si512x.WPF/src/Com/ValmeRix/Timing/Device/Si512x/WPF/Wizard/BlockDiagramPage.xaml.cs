/*
 * When shown, the page gives the current design to its framework control and clears the wizard
 * header. It also enables the Next and Finish buttons.
 */
namespace Com.ValmeRix.Timing.Device.Si512x.WPF.Wizard
{
    /// <summary>
    /// BlockDiagramPage.xaml の相互作用ロジック
    /// </summary>
    public partial class BlockDiagramPage : Base_ucControl
    {
        public BlockDiagramPage()
        {
            InitializeComponent();
        }

        public override void Show(Com.ValmeRix.Timing.WPF.Wizard.WizardShowPageMode mode)
        {
            base.Show(mode);
            this.tmFramework.SetDesign(this.Design);
            this.Wizard.Set_Header("");

            // Both buttons are enabled with no checks, so the user can move on or finish from this
            // page.
            this.Wizard[Com.ValmeRix.Timing.WPF.Wizard.WizardButtonID.Next] = Com.ValmeRix.Timing.WPF.Wizard.WizardButtonState.Enabled;
            this.Wizard[Com.ValmeRix.Timing.WPF.Wizard.WizardButtonID.Finish] = Com.ValmeRix.Timing.WPF.Wizard.WizardButtonState.Enabled;
        }
    }
}
