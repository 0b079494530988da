/*
 * Wizard page that, each time it is shown, binds the register editor control to the current design
 * and then enables Next.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.EditorsPage
{
    /// <summary>
    /// Interaction logic for Si533xRegisterEditorPage.xaml
    /// </summary>
    internal partial class Si533xRegisterEditorPage : Si5332WizardPage
    {
        public Si533xRegisterEditorPage()
        {
            InitializeComponent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            // Bind runs on every show, so the editor reflects the design as it stands when the
            // page opens.
            this.Register_Editor_Control.Bind(Design);

            this.update_wizard_buttons();
        }

        private void update_wizard_buttons()
        {
            // Next is enabled without checking the registers.
            Wizard.Set_Button_Enable(WizardButtonID.Next, true);
        }
    }

}
