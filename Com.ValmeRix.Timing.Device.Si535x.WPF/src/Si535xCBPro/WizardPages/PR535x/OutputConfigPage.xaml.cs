/*
 * Wizard page for output frequencies. Show loads the design into the outputs control and listens
 * to the config's PropertyChanged until Leaving_Page, and every change re-runs Update_Ui on the UI
 * thread. Next follows Is_Freqs_Valid, while Ready_For_Calculation also passes when no output is
 * in the frequency plan.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Com.ValmeRix.Timing.USBXp;

namespace Si535xCBPro.WizardPages.PR535x
{
    /// <summary>
    /// Interaction logic for OutputConfigPage.xaml
    /// </summary>
    public partial class OutputConfigPage : PR535xCBProPartWizardPageControl
    {
        public OutputConfigPage()
        {
            InitializeComponent();

            this.Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this.Outputs_Control.Init(base.Design);

            // Removed again in Leaving_Page, so each visit holds exactly one handler on the
            // config.
            base.Config.PropertyChanged += this.Config_PropertyChanged;

            this.Update_Ui();
        }

        protected override void Leaving_Page()
        {
            base.Leaving_Page();

            this.Config.PropertyChanged -= this.Config_PropertyChanged;
        }

        public override bool Ready_For_Calculation 
        {
            get 
            {
                // Passes when the outputs are valid, or when none is included in the frequency
                // plan. Invalid outputs with a count of 0 give true; the same outputs with a count
                // of 1 give false.
                if (this.Config.Outputs.Is_Valid || this.Config.Outputs.Num_Included_In_Freq_Plan == 0)
                    return true;
                else
                    return false;
            }
        }


        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UIUtils.Run_On_UI_Thread_Sync(this.Update_Ui);
        }

        private void CrosstalkWizardButton_Click(object sender, RoutedEventArgs e)
        {
        }


        private void Update_Ui()
        {
            // Only frequency validity gates Next here, not the full Is_Valid test used for
            // calculation.
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, this.Config.Outputs.Is_Freqs_Valid);
        }
    }
}
