/*
 * Wizard page that sizes itself to its parent and, each time it is shown, refreshes its navigation
 * and its design binding.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si533x.Data;


namespace A
{
    public partial class SpreadSpectrumPage : Si533xWizardPageControl
    {
        public SpreadSpectrumPage()
        {

            InitializeComponent();


            this.Sizes_To_Parent();

        }


        public override void Show(WizardShowPageMode mode)
        {

            base.Show(mode);

            // Previous stays disabled while the configured output frequencies are invalid; this is
            // checked again on every Show.
            Wizard.Set_Button_Enable(WizardButtonID.Previous, Config.Outputs.Is_Freqs_Valid);

            Design_View.Bind_Design(Design);

        }
    }
}
