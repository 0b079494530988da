using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;
using Com.ValmeRix.Timing.Device.Si52200.Misc;
using Com.ValmeRix.Timing.Device.Si5302.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.CommandLineTools.Core
{
    /// <summary>
    /// The part families and board factories the tools know, registered before a project is read
    /// or a board is looked up, as the application registers them at its start (the ClockBuilderApp's
    /// App.Register_Part_Families). Listed are those that build in Core: the field programmer
    /// boards (Device.Common1) and the Si512x, PTPModule, SiMock1, SiMock2, Si533x, Si52200, Si5302, Si535x and Si538x services. The
    /// other families' services (Si5332, Si55xx) are not registered here.
    /// </summary>
    public static class PartFamilies
    {
        public static void Register_Part_Families()
        {
            Si512xPartFamilyService.Register();
            PTPModulePartFamilyService.Register();
            SiMock1PartFamilyService.Register();
            SiMock2PartFamilyService.Register();
            FieldProgrammerDeviceAPIFactory.Register();
            Si533xPartFamilyService.Register();
            Si52200PartFamilyService.Register();
            Si5302PartFamilyService.Register();
            Si535xPartFamilyService.Register();
            Si538xPartFamilyService.Register();
        }
    }
}
