using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.Si5332.WPF.EditorsPage;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
    /// <summary>
    /// The pages of the Si5332 part wizard, in the wizard helper's page order (Si5332WizardHelper
    /// gives each its caption and multiprofile function: OZ/SZ inputs, GZ/JZ/BZ output
    /// frequencies, RZ output drivers, YZ output skew, IZ output enable, DZ host interface; SZ and
    /// JZ are the clock-buffer forms).
    /// PageControl names the control of a page whose page class builds: the input, output
    /// frequency and skew pages by their functions; the other members name no page.
    /// </summary>
    public enum Si5332WizardPageID
    {
        [PageControl(typeof(Si5332IntroPage))]
        AZ,
        FZ,
        KZ,
        QZ,
        ZZ,
        [PageControl(typeof(Si5332MetaPage))]
        LZ,
        DZ,
        [PageControl(typeof(Si5332InputClockPage))]
        OZ,
        [PageControl(typeof(Si5332InputClockPage))]
        SZ,
        [PageControl(typeof(Si5332OutputClockPage))]
        GZ,
        [PageControl(typeof(Si5332OutputClockPage))]
        JZ,
        BZ,
        RZ,
        [PageControl(typeof(Si5332SkewPage))]
        YZ,
        IZ,
        WZ
    }

    /// <summary>
    /// Common base of the Si5332 editor pages: typed Design, API and page ID.
    /// </summary>
    public class Si5332WizardPage : Com.ValmeRix.Timing.Device.WPF.CBPro.CBProPartWizardPageControl<Si5332Design, Si5332API, Si5332WizardPageID>
    {
        public Si5332WizardPage()
        {
        }

        /// <summary>
        /// Shorthand for Design.Config; Design must be set first.
        /// </summary>
        public Si5332Config Config
        {
            get { return this.Design.Config; }
        }
    }
}
