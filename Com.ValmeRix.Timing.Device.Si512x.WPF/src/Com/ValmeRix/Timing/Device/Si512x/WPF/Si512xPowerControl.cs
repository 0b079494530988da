using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si512x.Data;

namespace Com.ValmeRix.Timing.Device.Si512x.WPF
{
    /// <summary>
    /// The supply settings editor of the Si512x wizard's power page: its view binds to the design's
    /// config, which Bind sets as the data context.
    /// </summary>
    public class Si512xPowerControl : UserControl
    {
        public void Bind(Si512xConfig config)
        {
            this.DataContext = config;
        }
    }
}
