using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si512x.Data;

namespace Com.ValmeRix.Timing.Device.Si512x.WPF
{
    /// <summary>
    /// The input clock editor of the Si512x wizard's input page: its view binds to the design's inputs,
    /// which Bind sets as the data context.
    /// </summary>
    public class Si512xInputControl : UserControl
    {
        public void Bind(Si512xDesign design)
        {
            this.DataContext = design.Config.Inputs;
        }
    }
}
