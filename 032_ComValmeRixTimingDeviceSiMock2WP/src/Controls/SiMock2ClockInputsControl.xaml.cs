using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.SiMock2.Data;
using Com.ValmeRix.Timing.Device.SiMock2.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock2.WPF.Controls
{
    /// <summary>
    /// Editor of the design's clock inputs: one row per configured clock input.
    /// </summary>
    public partial class SiMock2ClockInputsControl : UserControl, ISiMock2DesignBind
    {
        public SiMock2ClockInputsControl()
        {
            InitializeComponent();
        }

        public void Bind(SiMock2Design design)
        {
            this.DataContext = design.Config;
            this.ItemsBox.ItemsSource = design.Config.Inputs;
        }
    }
}
