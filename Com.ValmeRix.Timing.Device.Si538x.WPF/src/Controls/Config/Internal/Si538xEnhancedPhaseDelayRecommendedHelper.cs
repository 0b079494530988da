using Com.ValmeRix.Timing.Device.Si538x.Data;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    /// <summary>
    /// The enhanced phase delay control's helper area: it shows the design's enhanced phase delay
    /// settings it is bound to (the recommended values' text is not carried with the code).
    /// </summary>
    public class Si538xEnhancedPhaseDelayRecommendedHelper : UserControl
    {
        public void Bind(Si538xDesign design)
        {
            DataContext = design.Config.Enhanced_Phase_Delay;
        }
    }
}
