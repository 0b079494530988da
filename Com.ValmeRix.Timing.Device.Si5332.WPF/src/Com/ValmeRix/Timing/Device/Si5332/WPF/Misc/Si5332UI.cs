/*
 * Static shortcuts for Si5332 UI code: they look up the Si5332 UI service and its preferences,
 * bind clock controls, and build indexer binding paths.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Misc
{
    public static class Si5332UI
    {
        public static Si5332UIService Service
        {
            // The cast assumes the service found for Si5332 is an Si5332UIService; any other type
            // throws InvalidCastException.
            get { return (Si5332UIService)PartFamilyUIServices.Service(PartFamilyID.Si5332); }
        }

        public static Si5332UIPrefs Prefs
        {
            get { return Service.Prefs; }
        }

        public static void Bind_Clock_Controls(Si5332Design design, Panel panel)
        {
            // Binding runs twice on the same panel, once typed as Si5332Design and once as
            // ISingleDeviceDesign.
            TimingUIUtils.Bind_Clock_Controls<Si5332Design>(design, panel);
            TimingUIUtils.Bind_Clock_Controls<ISingleDeviceDesign>((ISingleDeviceDesign)design, panel);
        }

        public static string Indexer_Path(string property_name)
        {
            // For example, "Freq" gives "[Freq]", the form a WPF binding path uses for an indexer.
            return "[" + property_name + "]";
        }
    }
}
