/*
 * Wizard page for the input pin configuration. Each Show hands the current design's config to the
 * embedded inputs control and then turns Next on. Readiness for calculation is judged separately,
 * by whether the input set is valid.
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

namespace Si535xCBPro.WizardPages.PR535x
{
    /// <summary>
    /// Interaction logic for InputConfigPage.xaml
    /// </summary>
    internal partial class InputConfigPage : PR535xCBProPartWizardPageControl
    {
        public InputConfigPage()
        {
            InitializeComponent();

            this.Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            // Init runs on every Show rather than once in the constructor, so the control picks up
            // the config of whichever design is current when the page appears.
            this.Input_Configs_Control.Init(this.Config);

            this.Update_Ui();
        }
        public override bool Ready_For_Calculation {
            get 
            {
                return this.Config.Inputs.Is_Valid;
            }
        }

        private void Update_Ui()
        {
            // Next is enabled unconditionally here, so the user can move on even while
            // Ready_For_Calculation reports false.
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, true);
            
        }
    }
}
