namespace A
{
    /// <summary>
    /// The EVB GUI's name for the field programmer's NVM burn control (same constructor).
    /// </summary>
    internal class QYK : Com.ValmeRix.Timing.Device.WPF.FieldProgrammer.Control_FP_NVM_Burn
    {
        public QYK(System.Windows.Window parent_window, Com.ValmeRix.Timing.Device.Common1.IO.FieldProgrammerDeviceAPI api, Com.ValmeRix.Timing.Device.IO.FieldProgrammerDeviceFamily dev_family)
            : base(parent_window, api, dev_family) { }
    }
}
