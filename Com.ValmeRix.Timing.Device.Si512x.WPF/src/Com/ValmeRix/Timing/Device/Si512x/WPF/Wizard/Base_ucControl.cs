/*
 * Shared base for the Si512x wizard pages: it ties the generic page control to this device's
 * design, API and page IDs.
 */
namespace Com.ValmeRix.Timing.Device.Si512x.WPF.Wizard
{
    public class Base_ucControl : Com.ValmeRix.Timing.Device.WPF.CBPro.CBProPartWizardPageControl<Com.ValmeRix.Timing.Device.Si512x.Data.Si512xDesign, Com.ValmeRix.Timing.Device.Si512x.Misc.Si512xAPI, ucControlID>
    {
        public Com.ValmeRix.Timing.Device.Si512x.Data.Si512xConfig Config
        {
            get { return this.Design.Config; }
        }
    }
}
