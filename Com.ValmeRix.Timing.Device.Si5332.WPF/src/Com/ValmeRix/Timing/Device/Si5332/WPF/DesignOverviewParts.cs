using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
    /// <summary>
    /// The design overview's diagram, in its plainest form: the part, then each input and each
    /// output clock with its frequency.
    /// </summary>
    internal class DesignOverviewDiagram : StackPanel
    {
        public void Update(Si5332Design design)
        {
            this.Children.Clear();
            this.Children.Add(new TextBlock() { Text = design.Part_Name, FontWeight = FontWeights.Bold });
            foreach (IClock clock in design.Config.Inputs.Items)
                this.Children.Add(new TextBlock() { Text = clock.Name + ": " + clock.Frequency });
            foreach (IClock clock in design.Config.Outputs.Items)
                this.Children.Add(new TextBlock() { Text = clock.Name + ": " + clock.Frequency });
        }
    }

    /// <summary>
    /// One output bank of the design overview: the outputs it names, each with its frequency; a
    /// bank without outputs in this package is hidden.
    /// </summary>
    internal class DesignOverviewClockBank : StackPanel
    {
        public void Update(Si5332Design design, string[] output_names)
        {
            this.Children.Clear();
            foreach (string name in output_names ?? new string[0])
            {
                Si5332ClockOutputConfig clock = design.Config.Outputs.Find_By_Name(name);
                if (clock != null)
                    this.Children.Add(new TextBlock() { Text = clock.Name + ": " + clock.Frequency, Margin = new Thickness(0, 0, 8, 0) });
            }
            this.Visibility = this.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    /// <summary>
    /// The header of the design overview's output document: the part name.
    /// </summary>
    internal class DesignOverviewOutputHeader : TextBlock
    {
        public void Update(Si5332Design design)
        {
            this.Text = design.Part_Name;
        }
    }
}
