/*
 * Wizard page that, each time it is shown, binds the pin configuration control to the current
 * design and then enables Next without any check.
 */
using System.Windows;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.EditorsPage
{
    /// <summary>
    /// Interaction logic for Si5332PinConfigPage.xaml
    /// </summary>
    internal partial class Si5332PinConfigPage : Si5332WizardPage
    {
        public Si5332PinConfigPage()
        {
            InitializeComponent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this.Pin_Config_Control.Bind(Design);

            this.update_wizard_buttons();
        }

        private void update_wizard_buttons()
        {
            Wizard.Set_Button_Enable(WizardButtonID.Next, true);
        }
    }
}
