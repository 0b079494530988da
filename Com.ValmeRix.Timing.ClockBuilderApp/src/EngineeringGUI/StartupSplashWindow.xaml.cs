/*
 * Splash window that shows the running app's program name and icon, both taken from SiApp.Engine.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.ClockBuilderApp.EngineeringGUI
{
    /// <summary>
    /// Interaction logic for StartupSplashWindow.xaml
    /// </summary>
    public partial class StartupSplashWindow : Window
    {
        public StartupSplashWindow()
        {
            InitializeComponent();
            // The label exists only after InitializeComponent has run.
            this.Program_Name_Label.Content = SiApp.Engine.Program_Name;
            this.Icon = SiApp.Engine.Icon;
        }
    }
}
