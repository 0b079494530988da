/*
 * Wizard page that passes the current design to the Clock_Config_Port control for display. Showing
 * the page runs the base Show first and then always enables Next, so nothing on this page can
 * block moving forward.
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
    /// Interaction logic for Device_Clock_Configuration_Page.xaml
    /// </summary>
    internal partial class Device_Clock_Configuration_Page : Si5332_Wizard_Page_Control
    {
        public Device_Clock_Configuration_Page()
        {
            InitializeComponent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            Wizard.Set_Button_Enable(WizardButtonID.Next, true);
            this.Clock_Config_Port.Display(Design);
        }
    }
}
