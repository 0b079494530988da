using Com.ValmeRix.Timing.Device.PTPModule.Device;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.WPF.CBPro;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
    ///<summary>
    ///PTPModuleWizardPageControl is the base class that wizard pages using PTPModule data derive from.
    ///It provides access to the design's configuration via the Config property.
    /// </summary>
    public class PTPModuleWizardPageControl : CBProPartWizardPageControl<PTPModuleDesign, ICommonDeviceAPI1, PTPModuleWizardPageID>
    {
        /// <summary>
        /// This reads through to the current Design each time, so a replaced design is seen without
        /// rebinding.
        /// </summary>
        public PTPModuleConfig Config
        { get { return Design.Config; } }

    }
}
