using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Controls
{
    /// <summary>
    /// The mode of a free-running clock: the output config modes, bound to the clock's mode.
    /// </summary>
    public class ClockModeEditControl : Com.ValmeRix.Timing.Device.WPF.Controls.ClockOutputConfigModeControl
    {
        /// <summary>
        /// The property is the clock's mode (ClockConfig.Mode_Key), which the base binds.
        /// </summary>
        public void Bind(IClockConfig clock, string property)
        {
            Bind(clock);
        }
    }

    /// <summary>
    /// The frequency of a free-running clock.
    /// </summary>
    public class ClockFrequencyControl : Com.ValmeRix.Timing.Device.WPF.Controls.ClockFrequencyControl
    {
    }

    /// <summary>
    /// One bank column of the output clock block: an output clock editor per output of the bank.
    /// </summary>
    public class OutputBankBlock : StackPanel
    {
        public void Bind(Si5332Design design, params string[] output_names)
        {
            this.Children.Clear();
            foreach (Si5332ClockOutputConfig clock in design.Config.Outputs.Find_By_Names(output_names))
            {
                OutputClockEditor editor = new OutputClockEditor();
                editor.Bind(clock);
                this.Children.Add(editor);
            }
        }
    }
}
