/*
 * Wizard page that, each time it is shown, binds its General_Info control to the current design
 * and then turns Next on.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.WPF.Wizard;
using Free.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.EditorsPage
{
    /// <summary>
    /// Interaction logic for Si5332DeviceIDPage.xaml
    /// </summary>
    internal partial class Si5332DesignIDPage : Si5332WizardPage
    {
        public Si5332DesignIDPage()
        {
            InitializeComponent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this.General_Info.Bind(this.Design);

            this.Enable_Disable_Wizard_Buttons();
        }

        private void Enable_Disable_Wizard_Buttons()
        {
            // Next is enabled whatever the design holds, so this page never blocks moving forward.
            Wizard.Set_Button_Enable(WizardButtonID.Next, true);
        }
    }
}
