using System;
using System.Windows;
using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using Com.ValmeRix.Timing.ClockBuilderApp.EngineeringGUI;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.PTPModule.Misc;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.Si52200.Misc;
using Com.ValmeRix.Timing.Device.Si5302.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp
{
    /// <summary>
    /// The app's start. The WPF Application comes first, because the engine reads Application.Current.
    /// A second start hands its arguments to the running instance's launcher and ends.
    /// </summary>
    public partial class App : Application
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var app = new App();

            bool first;
            var launcher = ClockBuilderAppLauncher.Get(GlobalStrings.Application_Name_Base, out first);
            if (!first)
            {
                launcher.Run(args);
                return;
            }

            Register_Part_Families();

            var splash = new StartupSplashWindow();
            splash.Show();

            MyApp.Run(launcher, splash);
            app.Run();
        }

        /// <summary>
        /// The part families and their UIs, registered before the engine loads the preferences
        /// (which read each family's UI prefs) and before the wizard lists the families, and the
        /// field programmer boards. Si5332's service and UI service join this list once its
        /// registration builds its tables (keyed by blank hidden literals, it throws).
        /// </summary>
        static void Register_Part_Families()
        {
            Register_Si538x();
            Si535xPartFamilyService.Register();
            Si55xxPartFamilyService.Register();
            Si512xPartFamilyService.Register();
            Si533xPartFamilyService.Register();
            Si52200PartFamilyService.Register();
            Si5302PartFamilyService.Register();
            PTPModulePartFamilyService.Register();
            SiMock1PartFamilyService.Register();
            SiMock2PartFamilyService.Register();
            FieldProgrammerDeviceAPIFactory.Register();

            Register_Family_UIs();
        }

        /// <summary>Si538x's service and UI service, from App.Families.cs.</summary>
        static partial void Register_Si538x();

        /// <summary>The other families' UI services, from App.Families.cs.</summary>
        static partial void Register_Family_UIs();
    }
}
