/*
 * Wizard page for output clock settings that binds the output control to the design and keeps Next
 * in step with the config. Show subscribes to the config's PropertyChanged event and Leaving_Page
 * removes the same handler, so each change refreshes Next only while the page is visible. Next
 * follows Config.Outputs.Is_Freqs_Valid, while Ready_For_Calculation uses Config.Outputs.Is_Valid
 * and the included-output count.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.Si5332.WPF;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device;


namespace Com.ValmeRix.Timing.Device.Si5332.WPF.EditorsPage
{
    /// <summary>
    /// Interaction logic for Si5332OutputClockPage.xaml
    /// </summary>
    public partial class Si5332OutputClockPage : Si5332WizardPage
    {
        public Si5332OutputClockPage()
        {
            
            this.InitializeComponent();

            this.Sizes_To_Parent();
        }



        public override void Show(WizardShowPageMode mode)
        {

            base.Show(mode);


            this.OutputClkControlWPF.Bind(Design);

            ((INotifyPropertyChanged)((Si5332Config)Config)).PropertyChanged += new PropertyChangedEventHandler(Config_PropertyChanged);

            // Sets Next once on entry, since the handler only reacts to later config changes.
            this.update_wizard_buttons();

        }

        /// <summary>
        /// Removing a newly built delegate works because C# delegates with the same target and
        /// method compare equal.
        /// </summary>
        protected override void Leaving_Page()
        {
            base.Leaving_Page();

            ((INotifyPropertyChanged)((Si5332Config)Config)).PropertyChanged -= new PropertyChangedEventHandler(Config_PropertyChanged);
        }

        public override bool Ready_For_Calculation
        {
            get
            {
                // When outputs are invalid, the page is still ready only if no output is in the
                // frequency plan: 0 included gives true, 2 included gives false.
                if (!Config.Outputs.Is_Valid)
                {
                    return (Config.Outputs.Num_Included_In_Freq_Plan == 0);
                }
                else
                {
                    return true;
                }
            }
        }

        void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Marshals the refresh to the UI thread and waits for it, whichever thread raised the
            // event.
            UIUtils.Run_On_UI_Thread_Sync(update_wizard_buttons);
        }

        private void CrosstalkWizardButton_Click(object sender, RoutedEventArgs e)
        {
        }


        private void update_wizard_buttons()
        {
            Wizard.Set_Button_Enable(WizardButtonID.Next, Config.Outputs.Is_Freqs_Valid);
        }




    }// end class Si5332OutputClockPage
}
