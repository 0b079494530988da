using System.Windows;
using Com.ValmeRix.Timing.Device.PTPModule.Data;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.Windows
{
    /// <summary>
    /// The jumper settings of the module's board for the configuration being edited, opened from a
    /// property-grid page's link; its view shows the configuration it is bound to.
    /// </summary>
    public class PTPModuleJumperSettingsWindow : Window
    {
        public PTPModuleJumperSettingsWindow()
        {
            this.Title = "Jumper Settings";
            this.SizeToContent = SizeToContent.WidthAndHeight;
        }

        public void Bind(PTPModuleConfig config, object page_id)
        {
            this.DataContext = config;
        }
    }
}
