/*
 * Wizard page for output skews: each time it is shown, it enables the wizard's Next button and
 * then loads the current design into the skew editor control.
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
    /// Interaction logic for OutputSkewsPage.xaml
    /// </summary>
    internal partial class OutputSkewsPage : PR535xCBProPartWizardPageControl
    {
        public OutputSkewsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Next is always enabled, because output skews never block moving on.
        /// </summary>
        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            // The button state is set first; it does not depend on anything the skew control
            // loads.
            this.Update_Ui();

            // Init runs on every visit with the current design, not once in the constructor.
            this._outputSkewsControl.Init(base.Design);
        }

        private void Update_Ui()
        {
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, true);
        }

    }
}
