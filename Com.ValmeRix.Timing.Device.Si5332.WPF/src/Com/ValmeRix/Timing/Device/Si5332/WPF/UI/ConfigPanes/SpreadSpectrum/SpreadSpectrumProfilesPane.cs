using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.UI.ConfigPanes.SpreadSpectrum
{
    /// <summary>
    /// The profiles of one divider's spread spectrum configuration: a profile pane for each.
    /// </summary>
    class SpreadSpectrumProfilesPane : StackPanel
    {
        public void Bind(Si5332SpreadSpectrumConfig config)
        {
            this.Children.Clear();
            foreach (Si5332SpreadSpectrumProfile profile in new[] { config.Profile1, config.Profile2 })
            {
                ProfilePane pane = new ProfilePane();
                pane.Bind(profile);
                this.Children.Add(pane);
            }
        }
    }
}
