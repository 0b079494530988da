using Com.ValmeRix.Timing.Device.Si512x.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.Misc;

namespace Com.ValmeRix.Timing.Device.Si512x.WPF
{
    /// <summary>
    /// The pages of the Si512x part wizard, in page order; PageType names the control of each.
    /// </summary>
    public enum WizardPageID
    {
        [PageType(typeof(Si512xNewDesignPage)), PageTitle("Wizard Overview")]
        Intro,
        [PageType(typeof(Si512xInputPage)), PageTitle("Define Input Clock")]
        Input,
        [PageType(typeof(Si512xOutputPage)), PageTitle("Define Output Clock")]
        Output,
        [PageType(typeof(Si512xPowerPage)), PageTitle("Supply Voltages")]
        Supply,
        [PageType(typeof(Si512xNotesPage)), PageTitle("Design Notes")]
        Notes
    }

    /// <summary>
    /// Common base of the Si512x wizard pages: typed Design, API and page ID.
    /// </summary>
    public class Si512xWizardPage : Com.ValmeRix.Timing.Device.WPF.CBPro.CBProPartWizardPageControl<Si512xDesign, Si512xAPI, WizardPageID>
    {
        public Si512xWizardPage()
        {
        }

        /// <summary>
        /// Shorthand for Design.Config; Design must be set first.
        /// </summary>
        public Si512xConfig Config
        {
            get { return this.Design.Config; }
        }
    }
}
