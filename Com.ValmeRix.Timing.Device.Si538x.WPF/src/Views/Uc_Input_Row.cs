/*
 * Builds one input's row as a five-column grid holding the input's name and frequency as text.
 * When the design's part supports gapped clocks, the row also holds a check box bound to that
 * input's gapped-clock setting. The constructor builds the row once, so the name and frequency
 * text do not follow later changes.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Views
{
    /// <summary>
    /// One input's row under Uc_Outputs_With_Inputs' header: the input's name and frequency, and in the
    /// fourth column its gapped-clock option (shown where the part supports gapped clocks).
    /// </summary>
    internal class Uc_Input_Row : UserControl
    {
        public Uc_Input_Row(string input_name, Si538xDesign design)
        {
            var input = design.Config.Inputs[input_name];
            var grid = new Grid();
            // Columns 0 to 2 size to their content, and nothing is placed in column 2. Column 3 is
            // fixed at 100 units for the check box, and the star column takes the leftover width.
            foreach (var width in new[] { GridLength.Auto, GridLength.Auto, GridLength.Auto, new GridLength(100), new GridLength(1, GridUnitType.Star) })
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = width });

            var name = new TextBlock { Text = input.Name, Margin = new Thickness(0, 0, 8, 0) };
            var frequency = new TextBlock { Text = input.Frequency == null ? "" : input.Frequency.ToString(), Margin = new Thickness(0, 0, 8, 0) };
            Grid.SetColumn(frequency, 1);
            grid.Children.Add(name);
            grid.Children.Add(frequency);

            if (design.Meta.Supports_Gapped_Clock)
            {
                var gapped = new SiCheckEdit();
                gapped.Bind(input, Si538xClockInputConfig.Gapped_Clock_Key);
                Grid.SetColumn(gapped, 3);
                grid.Children.Add(gapped);
            }
            Content = grid;
        }
    }
}
