/*
 * Static shortcuts to the PTP module's registered UI service and its preferences. Each access
 * looks the service up again from the shared registry.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.Misc
{
    public static class PTPModuleUIUtils
    {

        public static PTPModulePartFamilyUIService Service
        {
            get
            {
                // Throws InvalidCastException if the service registered for PTPModule is not a
                // PTPModulePartFamilyUIService.
                return (PTPModulePartFamilyUIService)PartFamilyUIServices.Service(PartFamilyID.PTPModule);
            }
        }


        public static PTPModuleUIPrefs Prefs
        {
            get
            {
                return Service.Prefs;
            }
        }




    }
}
