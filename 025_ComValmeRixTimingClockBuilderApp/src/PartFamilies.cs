using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.PTPModule.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.CommandLineTools.Core
{
    /// <summary>
    /// The part families and board factories the tools know, registered before a project is read
    /// or a board is looked up, as the application registers them at its start (030's
    /// App.Register_Part_Families). Listed are those that build in Core: the PTP module family
    /// (037) and the field programmer boards (012). The other families' services (Si538x, Si5332,
    /// Si535x, Si55xx, Si512x, Si533x, Si52200, Si5302, SiMock1, SiMock2) join this list as they build.
    /// </summary>
    public static class PartFamilies
    {
        public static void Register_Part_Families()
        {
            PTPModulePartFamilyService.Register();
            FieldProgrammerDeviceAPIFactory.Register();
        }
    }
}
