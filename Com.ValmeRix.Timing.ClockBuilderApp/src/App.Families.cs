// The registrations of Si538x (its device and WPF libraries) and of the family UIs, kept apart from App.cs.
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si512x.WPF;
using Com.ValmeRix.Timing.Device.Si533x.WPF;
using Com.ValmeRix.Timing.Device.Si535x.WPF;
using Com.ValmeRix.Timing.Device.SiMock2.WPF.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp
{
    public partial class App
    {
        static partial void Register_Si538x()
        {
            Si538xPartFamilyService.Register();
            PartFamilyUIServices.Register<Si538xPartFamilyUIService>();
        }

        static partial void Register_Family_UIs()
        {
            PartFamilyUIServices.Register<Si55xxPartFamilyUIService>();
            PartFamilyUIServices.Register<PTPModulePartFamilyUIService>();
            PartFamilyUIServices.Register<Si512xUIService>();
            PartFamilyUIServices.Register<Si533xUIService>();
            PartFamilyUIServices.Register<Si535xUIService>();
            PartFamilyUIServices.Register<SiMock2UIService>();
        }
    }
}
