/*
 * Gives the PTP network-type enum a picker with a readable label for each of its two listed
 * values.
 */
using Com.ValmeRix.Timing.Device.Si538x.PTP;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.ClockBuilderApp
{
    class NetworkTypeEnumComboEdit : EnumComboEditControl<PTPNetworkType>
    {
        public NetworkTypeEnumComboEdit()
        {
            Add(PTPNetworkType.UDP, "UDP");
            Add(PTPNetworkType.L2, "Layer 2");
        }
    }
}
