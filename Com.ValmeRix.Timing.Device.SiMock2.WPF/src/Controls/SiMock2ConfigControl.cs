using System.Windows.Controls;
using System.Windows.Markup;
using Com.ValmeRix.Timing.Device.SiMock2.Data;
using Com.ValmeRix.Timing.Device.SiMock2.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock2.WPF.Controls
{
    /// <summary>
    /// Base of the SiMock2 config editors (SiMock2ClockInputsControl, SiMock2ClockOutputsControl): their markup
    /// binds to the design's config, which Bind sets as the data context.
    /// </summary>
    public class SiMock2ConfigControl : UserControl, ISiMock2DesignBind
    {
        public SiMock2ConfigControl()
        {
            // The markup of the derived editor is loaded here, as the editors have no code-behind.
            IComponentConnector markup = this as IComponentConnector;
            if (markup != null) { markup.InitializeComponent(); }
        }

        public void Bind(SiMock2Design design)
        {
            this.DataContext = design.Config;
        }
    }
}
