using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Si535x.Data;

namespace A
{
    /// <summary>
    /// The settings view of the Si535x settings page: the pin-enable settings of the design.
    /// </summary>
    public class Si535xSettingsView : UserControl
    {
        private readonly PinEnableControl Pin_Enables = new PinEnableControl();

        public Si535xSettingsView()
        {
            this.Content = this.Pin_Enables;
        }

        public void Bind_Design(Si535xDesign design)
        {
            this.Pin_Enables.Bind_Design(design);
        }
    }
}
