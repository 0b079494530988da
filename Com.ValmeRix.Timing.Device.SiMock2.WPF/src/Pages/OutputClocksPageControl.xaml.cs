/*
 * A wizard page for output clocks. Show binds the outputs control and subscribes to
 * Config.PropertyChanged, so Next tracks Outputs.Is_Freqs_Valid as the configuration changes.
 * Leaving_Page removes that subscription, so the handler stops driving the button once the page is
 * left.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.SiMock2.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.SiMock2.WPF.CBPro.Pages
{
    /// <summary>
    /// Interaction logic for OutputClocksPageControl.xaml
    /// </summary>
    public partial class OutputClocksPageControl : SiMock2WizardPageControl
    {
        public OutputClocksPageControl()
        {
            InitializeComponent();
            this.Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            SiMock2ClockOutputsControl siMock2ClockOutputsControl = (SiMock2ClockOutputsControl)ClockOutputsBox;
            siMock2ClockOutputsControl.Bind(this.Design);

            this.Config.PropertyChanged += Config_PropertyChanged;

            this.Normal_Enable_State();
        }

        protected override void Leaving_Page()
        {
            base.Leaving_Page();

            // Undoes the subscription made in Show, so Config changes no longer toggle Next for a
            // page that is not shown.
            this.Config.PropertyChanged -= Config_PropertyChanged;
        }

        public override bool Ready_For_Calculation
        {
            get
            {
                // Valid outputs pass. Otherwise the page still counts as ready when no output is
                // included in the frequency plan: for example, invalid outputs with
                // Num_Included_In_Freq_Plan == 0 return true.
                if (this.Config.Outputs.Is_Valid) { return (true); }
                return (this.Config.Outputs.Num_Included_In_Freq_Plan == 0);
            }
        }

        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // WPF controls may only be changed from their owning thread, so the button update goes
            // through the UI-thread helper.
            UIUtils.Run_On_UI_Thread_Sync(new System.Action(() =>
            {
                this.Normal_Enable_State();
            }));
        }

        private void CrosstalkWizardButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Normal_Enable_State()
        {
            // Next depends on Is_Freqs_Valid, a different check from the Is_Valid used by
            // Ready_For_Calculation.
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, this.Config.Outputs.Is_Freqs_Valid);
        }
    }
}
