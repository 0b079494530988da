/*
 * Wizard page that hands the design to the frequency plan control and re-enables that control each
 * time the page is shown. Next is always enabled here. Readiness for calculation depends only on
 * the input configuration being valid.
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
    /// Interaction logic for Frequency_Plan_Page.xaml
    /// </summary>
    public partial class Frequency_Plan_Page : Si5332_Wizard_Page_Control
    {
        public Frequency_Plan_Page()
        {
            InitializeComponent();
            Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            this.FrequencyPlanControl.IsEnabled = true; 
            this.FrequencyPlanControl.Display(Design);
            Update_Finish_Enable();
        }

        /// <summary>
        /// Returns true only when the config's inputs are valid. Outputs are not considered here.
        /// </summary>
        public override bool Ready_For_Calculation
        {
            get
            {
                return Design.Config.Inputs.Is_Valid;
            }
        }

        private void Update_Finish_Enable()
        {
            // Always true, so this page never blocks Next.
            Wizard.Set_Button_Enable(WizardButtonID.Next, true);
        }
    }
}
