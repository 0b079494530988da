using System;
using System.Windows;
using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using Com.ValmeRix.Timing.ClockBuilderApp.EngineeringGUI;

namespace Com.ValmeRix.Timing.ClockBuilderApp
{
    /// <summary>
    /// The app's start. The WPF Application comes first, because the engine reads Application.Current.
    /// A second start hands its arguments to the running instance's launcher and ends.
    /// </summary>
    public class App : Application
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

            var splash = new StartupSplashWindow();
            splash.Show();

            MyApp.Run(launcher, splash);
            app.Run();
        }
    }
}
