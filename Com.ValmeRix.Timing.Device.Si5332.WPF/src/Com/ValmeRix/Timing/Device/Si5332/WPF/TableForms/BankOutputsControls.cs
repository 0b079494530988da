using System.Linq;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.UI;

namespace Com.ValmeRix.Timing.Device.Si5332.Model
{
    /// <summary>
    /// A view of a design that is brought up to date with it.
    /// </summary>
    public interface IDesignView
    {
        void Update_Design(Si5332Design design);
    }
}

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.TableForms
{
    /// <summary>
    /// One bank's row of the bank outputs page: the bank's outputs (ClockOutputBankControl).
    /// </summary>
    internal class BankOutputRow : ClockOutputBankControl
    {
        public void Update_Design(Si5332Design design, int index, params string[] output_names)
        {
            Bind(design, index, output_names);
        }
    }

    /// <summary>
    /// The messages of the bank outputs page: the design check's errors and warnings.
    /// </summary>
    public class MessageWriterControl : TextBlock
    {
        public void Update_Design(Si5332Design design)
        {
            var result = design.Config.Check(true);
            this.Text = string.Join("\n", result.Errors().Concat(result.Warnings()));
        }
    }
}
