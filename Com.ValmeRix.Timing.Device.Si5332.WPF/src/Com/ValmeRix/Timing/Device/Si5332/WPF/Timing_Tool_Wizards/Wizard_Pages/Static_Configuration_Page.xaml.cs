/*
 * Wizard page for static settings that displays the design's NVM settings and enables Next only
 * once a crystal package has been chosen. Show subscribes to change events on the misc settings,
 * and Leaving_Page removes that handler, so the check re-runs on edits only while the page is
 * shown.
 */
using Com.ValmeRix.Timing.Device.Wizard.Page;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.WPF.Wizard;
namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Timing_Tool_Wizards.Wizard_Pages
{
    /// <summary>
    /// Interaction logic for Static_Configuration_Page.xaml
    /// </summary>
    internal partial class Static_Configuration_Page : Si5332_Wizard_Page_Control
    {
        public Static_Configuration_Page()
        {
            InitializeComponent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            this.NVM_Settings.Display(Design);
            Update_Finish_Enable();

            this.Config.Misc.PropertyChanged += Misc_PropertyChanged;
        }

        private void Misc_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Update_Finish_Enable();
        }

        protected override void Leaving_Page()
        {
            base.Leaving_Page();
            this.Config.Misc.PropertyChanged -= Misc_PropertyChanged;
        }

        private void Update_Finish_Enable()
        {
            // A Crystal_Package_Selection of 0 keeps Next disabled; any other value enables it.
            Wizard.Set_Button_Enable(WizardButtonID.Next, Config.Misc.Crystal_Package_Selection != 0);
        }
    }
}
