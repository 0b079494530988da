using Com.ValmeRix.Timing.Device.Si533x.Data;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF
{
    /// <summary>
    /// The editor that the output-format popup (PopupClockOutput) opens: the output's mode and I/O voltage,
    /// which is the output mode and voltage panel.
    /// </summary>
    internal class UIClockOutput : A.OutputModeVoltagePanel
    {
        public void Bind(Si533xClockOutputConfig clock)
        {
            Bind_Output(clock);
        }
    }
}
