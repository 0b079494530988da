/*
 * Wizard page for output clocks that shows the output configuration control and enables Next only
 * while the output frequencies are valid. Show subscribes to config changes and Leaving_Page
 * unsubscribes, so the Next state tracks edits only while the page is visible.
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
    /// Interaction logic for Output_Clock_Config_Page.xaml
    /// </summary>
    public partial class Output_Clock_Config_Page : Si5332_Wizard_Page_Control
    {
        public Output_Clock_Config_Page()
        {
            InitializeComponent();
            Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            this.OutputClockConfigControl.Display(Design);

            // Subscribes on every show, and Leaving_Page removes the handler again.
            Config.PropertyChanged += Config_PropertyChanged;
            Update_Finish_Enable();
        }

        protected override void Leaving_Page()
        {
            base.Leaving_Page();
            Config.PropertyChanged -= Config_PropertyChanged;
        }

        public override bool Ready_For_Calculation
        {
            get
            {
                // Invalid outputs still count as ready when none are included in the frequency
                // plan; for example, zero included outputs returns true.
                if (!Design.Config.Outputs.Is_Valid)
                    return Design.Config.Outputs.Num_Included_In_Freq_Plan == 0;
                return true;

            }
        }

        private void Config_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The button update runs through Run_On_UI_Thread_Sync, so the wizard is touched on
            // the UI thread whichever thread raised the event.
            UIUtils.Run_On_UI_Thread_Sync(() => { Update_Finish_Enable(); });
        }

        private void CrosstalkWizardButton_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Update_Finish_Enable()
        {
            // Uses Is_Freqs_Valid, a narrower check than the Is_Valid used by
            // Ready_For_Calculation.
            Wizard.Set_Button_Enable(WizardButtonID.Next, Config.Outputs.Is_Freqs_Valid);
        }
    }
}
