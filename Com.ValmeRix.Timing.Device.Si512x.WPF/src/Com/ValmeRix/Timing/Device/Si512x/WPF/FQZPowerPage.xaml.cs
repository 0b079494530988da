/*
 * Wizard page for the supply settings. Each Show binds the power control to the design's
 * configuration and enables Next. The binding is redone on every Show, so the control reflects the
 * design as it stands when the page is displayed.
 */
#region Using Directives
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Si512x;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.Si512x.IO;
using Com.ValmeRix.Timing.Device.Si512x.Data;
#endregion

namespace Com.ValmeRix.Timing.Device.Si512x.WPF
{
    /// <summary>
    /// Interaction logic for FQZPowerPage.xaml
    /// </summary>
    public partial class Si512xPowerPage : Si512xWizardPage
    {
        #region Constructor
        public Si512xPowerPage()
        {
            InitializeComponent();
            this.Sizes_To_Parent();
        }
        #endregion

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            // Binds Design.Config rather than the whole design.
            this.PowerControl.Bind(this.Design.Config);
            this.Update_Buttons();
        }
        private void Update_Buttons()
        {
            // Enabled regardless of the values in the bound configuration.
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, true); 
        }
    }
}
