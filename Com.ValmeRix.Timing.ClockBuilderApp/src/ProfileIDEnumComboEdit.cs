/*
 * Gives the PTP profile enum a picker that pairs each listed profile value with the label shown to
 * the user.
 */
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Si538x.PTP;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.ClockBuilderApp
{
    class ProfileIDEnumComboEdit : EnumComboEditControl<PTPProfileID>
    {
        public ProfileIDEnumComboEdit()
        {
            Add(PTPProfileID.Stack, "Generic");
            Add(PTPProfileID.General, "General PTP (SMPTE 2059-2)");
            Add(PTPProfileID.BroadcastAndSync, "Broadcast and Synchronization");
            Add(PTPProfileID.AES67, "AES67");
        }
    }
}
