using System.Linq;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si5332.Data;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
    /// <summary>
    /// The output style grid of the overviews: each output's name with its format.
    /// </summary>
    public class Si5332OutputStyleGrid : ItemsControl
    {
        public void Attach(Si5332Design design)
        {
            this.ItemsSource = design.Config.Outputs.Items.Select(output => output.User_Name + ": " + output.Format.To_Full_String()).ToList();
        }
    }

    /// <summary>
    /// The check panel of the settings overview: the design check's errors and warnings.
    /// </summary>
    public class Si5332CheckForErrorsPanel : TextBlock
    {
        public void Attach(Si5332Design design)
        {
            var result = design.Config.Check(true);
            this.Text = string.Join("\n", result.Errors().Concat(result.Warnings()));
        }
    }
}
