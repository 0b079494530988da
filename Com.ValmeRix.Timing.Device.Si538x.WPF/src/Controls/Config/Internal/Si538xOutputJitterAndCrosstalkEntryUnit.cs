using Com.ValmeRix.Timing.Device.Si538x.Data;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    /// <summary>
    /// One PLL's entry in the output jitter and crosstalk module: the PLL it stands for, under a
    /// caption on the first entry.
    /// </summary>
    internal class Si538xOutputJitterAndCrosstalkEntryUnit : UserControl
    {
        private readonly TextBlock caption = new TextBlock { FontWeight = FontWeights.Bold, Visibility = Visibility.Collapsed };
        private readonly TextBlock pll_name = new TextBlock();
        private Si538xPLLConfig pll;

        public Si538xOutputJitterAndCrosstalkEntryUnit()
        {
            var panel = new StackPanel();
            panel.Children.Add(caption);
            panel.Children.Add(pll_name);
            Content = panel;
        }

        public void Bind(Si538xPLLConfig pll_config, bool is_first)
        {
            pll = pll_config;
            caption.Text = "PLL";
            caption.Visibility = is_first ? Visibility.Visible : Visibility.Collapsed;
            Refresh();
        }

        public void Refresh()
        {
            pll_name.Text = pll?.Name ?? "";
        }
    }
}
