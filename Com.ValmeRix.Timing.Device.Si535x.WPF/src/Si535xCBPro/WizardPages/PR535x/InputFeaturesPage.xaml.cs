/*
 * Wizard page where inputs and their features are defined; it keeps Next in step with input
 * validity. Show initializes the input control with the design and subscribes to the config's
 * PropertyChanged. Each change re-evaluates Ready_For_Calculation and enables or disables Next to
 * match, and Leaving_Page removes the subscription.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.Data;
using System.Windows;

namespace Si535xCBPro.WizardPages.PR535x
{
    /// <summary>
    /// Interaction logic for InputFeaturesPage.xaml
    /// </summary>
    public partial class InputFeaturesPage : PR535xCBProPartWizardPageControl
    {
        public InputFeaturesPage()
        {
            InitializeComponent();

            this.Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this.Input_Control.Init(base.Design);
            // Paired with the unsubscribe in Leaving_Page; without that, every visit would add one
            // more handler to the same config.
            this.Config.PropertyChanged += this.Config_PropertyChanged;

            this.Update_Ui();
        }

        protected override void Leaving_Page()
        {
            base.Leaving_Page();

            this.Config.PropertyChanged -= this.Config_PropertyChanged;
        }

        public override Boolean Ready_For_Calculation { 
            get 
            {
                return this.Config.Inputs.Is_Valid;
            }
        }


        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Button state is updated through the UI-thread helper, so a change raised off that
            // thread still reaches the wizard safely.
            UIUtils.Run_On_UI_Thread_Sync(this.Update_Ui);
        }


        private void Update_Ui()
        {
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, this.Ready_For_Calculation);
        }

    }
}
