using Com.ValmeRix.Timing.Device.Si533x.IO;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF.EngGUI.Test.Supply
{
    /// <summary>
    /// The supply row's voltage combo (A.VoltageComboEditControl under the name the row uses): filled for a
    /// board, its selection read and set as a voltage (null when nothing is chosen).
    /// </summary>
    internal class VoltageComboControl : A.VoltageComboEditControl
    {
        public void Fill_Items(Si533xCEVB evb, bool show_vcap)
        {
            Set_EVB(evb, show_vcap);
        }

        public new Si533xCEVB.VoltageType? Selection
        {
            get { return base.Selection.Has_Selection ? base.Selection.Item : (Si533xCEVB.VoltageType?)null; }
            set { if (value.HasValue) base.Selection = value.Value; }
        }
    }
}
