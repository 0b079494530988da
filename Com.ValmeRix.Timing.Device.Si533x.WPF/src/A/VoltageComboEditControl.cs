/*
 * Combo box for picking an Si533xCEVB voltage. Set_EVB stores the board and whether VCAP may be
 * offered, then fills the list with an N/A entry followed by P3V3, P2V5, P1V8 and optionally VCAP.
 * Each voltage is labelled by Si533xUtils.
 */
using System.Windows;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
namespace A
{
    public class VoltageComboEditControl : EnumComboEditControl<Si533xCEVB.VoltageType>
    {
        private Si533xCEVB _evb;
        private bool _showVcap;
        public VoltageComboEditControl()
        {
            this.Loaded += new RoutedEventHandler(Handle_Loaded);
        }
        public void Set_EVB(Si533xCEVB evb, bool showVcap)
        {
            _evb = evb;
            _showVcap = showVcap;
            Add_Voltages();
        }
        public void Clear_Voltages()
        {
            Clear_Items();
        }
        private void Handle_Loaded(object sender, RoutedEventArgs e)
        {
            // Only in the designer is a sample P2V5 entry added and selected, so the control has
            // something to preview. At run time the Loaded handler changes nothing.
            if (UIUtils.Is_Design_Time(this))
            {
                Add(Si533xCEVB.VoltageType.P2V5, nameof(e));
                Selection = Si533xCEVB.VoltageType.P2V5;
            }
        }
        public void Add_Voltages()
        {
            this.Add_None(Si533xCEVB.VoltageType.None, "N/A");
            var e = new[]
            {
                Si533xCEVB.VoltageType.P3V3,
                Si533xCEVB.VoltageType.P2V5,
                Si533xCEVB.VoltageType.P1V8,
                Si533xCEVB.VoltageType.VCAP
            };
            foreach (var m in e)
            {
                // VCAP is the last candidate and is skipped unless Set_EVB received showVcap true.
                // This leaves three or four voltages after N/A.
                var t = m == Si533xCEVB.VoltageType.VCAP;
                if (t && !_showVcap)
                {
                    continue;
                }
                Add(m, Si533xUtils.Get_Voltage_String(m));
            }
            this.Finished_Adding();
        }
    }
}
