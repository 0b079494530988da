using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Device.Si535x.CMU.Output;

namespace Com.ValmeRix.Timing.Device.Si535x.Views
{
    // The parts of the clock output control (Si535xClockOutputControl) under the names its markup uses.

    /// <summary>
    /// The box that names the logical output.
    /// </summary>
    internal class Si535xGroupBox : GroupBox
    {
    }

    /// <summary>
    /// The output's mode choice: the Si535x output mode selector.
    /// </summary>
    internal class Si535xClockConfigModeControl : Si535X.Controls.ClockOutputConfigModeControl
    {
    }

    /// <summary>
    /// The output's divider: the output divider control.
    /// </summary>
    internal class Si535xClockDividerControl : OutputDividerControl
    {
    }

    /// <summary>
    /// The output's driver: the output clock row (mode, drive strength, disabled state, frequency, bias).
    /// </summary>
    internal class Si535xClockDriverControl : OutputClockControl
    {
    }

    /// <summary>
    /// The output's fractional synthesis: Bind keeps the design and the output it names; the code states nothing
    /// that the control shows.
    /// </summary>
    internal class Si535xFracDesignControl : UserControl, IBindClock<Si535xDesign>
    {
        public Si535xDesign Design { get; private set; }
        public Si535xClockOutputConfig Clock_Config { get; private set; }

        public void Bind(Si535xDesign design, string clock_name)
        {
            this.Design = design;
            this.Clock_Config = design.Config.Outputs.Find_By_Name(clock_name);
        }
    }

    /// <summary>
    /// The fractional synthesis of the fixed part grade that has one of its own (shown in the same place).
    /// </summary>
    internal class Si535xFixedFracDesignControl : Si535xFracDesignControl
    {
    }
}
