using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Controls
{
    /// <summary>
    /// The overview document of the free-running manual control window (no content of its own is
    /// named by the window).
    /// </summary>
    public class Si5332OverviewDocumentPanel : DevExpress.Xpf.Docking.DocumentPanel
    {
    }

    /// <summary>
    /// The free-running outputs of the manual control window, in their plainest form: the design's
    /// outputs, listed, for the board the window drives.
    /// </summary>
    public class Si5332FreerunningsControl : ItemsControl
    {
        private Si5332Design Design;
        private Si5332API API;

        public void Bind(Si5332Design design, Si5332API api)
        {
            this.Design = design;
            this.API = api;
            this.ItemsSource = design.Config.Outputs.Items;
        }
    }
}
