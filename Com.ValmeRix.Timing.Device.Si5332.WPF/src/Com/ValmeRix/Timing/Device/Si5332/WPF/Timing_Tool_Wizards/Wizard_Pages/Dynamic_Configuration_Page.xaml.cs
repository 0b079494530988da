/*
 * Wizard page that displays the design's configuration profiles and keeps the Next button in step
 * with whether those profiles pass their check. Show displays the design, subscribes once to
 * change events on the config and its profiles, and then sets Next. Each later change re-runs the
 * same check.
 */
using Com.ValmeRix.Timing.Device.Wizard.Page;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Misc;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Timing_Tool_Wizards.Wizard_Pages
{
    /// <summary>
    /// Interaction logic for Dynamic_Configuration_Page.xaml
    /// </summary>
    internal partial class Dynamic_Configuration_Page : Si5332_Wizard_Page_Control
    {

        public Dynamic_Configuration_Page()
        {
            InitializeComponent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            this.Profiles.Display(Design);
            // Subscribes only on the first showing, so returning to the page does not add
            // duplicate handlers. This page never removes them.
            if (mode == WizardShowPageMode.FirstTime)
            {
                Config.PropertyChanged += Config_PropertyChanged;
                Config.Profiles.PropertyChanged += Config_PropertyChanged;
            }
            Update_Finish_Enable();
        }

        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_Finish_Enable();
        }

        private void Update_Finish_Enable()
        {
            // Next is enabled only when the profile check reports zero errors.
            Wizard.Set_Button_Enable(WizardButtonID.Next, Design.Config.Profiles.Check(false).Num_Errors == 0);
        }
    }
}
