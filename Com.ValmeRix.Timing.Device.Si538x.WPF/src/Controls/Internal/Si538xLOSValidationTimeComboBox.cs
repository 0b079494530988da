/*
 * Combo box that lists the loss-of-signal validation times allowed for one LOS clock input. Its
 * selection is bound to that input's Validation_Time_Key. Bind clears and rebuilds the items on
 * every call before binding, so the list matches the input's current frequency and threshold.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using DevExpress.Xpf.Editors;
using System.Linq;
using static Com.ValmeRix.Timing.WPF.DepProp.DepProp_EnumHelper;
using static Com.ValmeRix.Timing.WPF.DepProp.DepProp_EnumHelper<Com.ValmeRix.Timing.Device.Si538x.Data.Si538xLOSValidationTime>;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public class Si538xLOSValidationTimeComboBox : Com.ValmeRix.Timing.WPF.Controls.EnumComboEditControl<Si538xLOSValidationTime>
    {
        public Si538xLOSValidationTimeComboBox() : base()
        {
        }

        public void Bind(Si538xLOSClockConfig los_input)
        {
            // Si5380 designs always get the 100 Hz option. Other designs get it only when the
            // clock is a Si538xClockInputConfig and none of its assigned PLLs uses hitless
            // switching. Any other clock type leaves it out.
            var has_100Hz = (los_input.Design.Arch_ID == Si538xArchID.Si5380) ? true : ((los_input.Clock as Si538xClockInputConfig) is Si538xClockInputConfig c) && !c.PLLs_Assigned_To().Any(pll => pll.Is_Hitless_Switching_Used);

            Clear_Items();
            if (has_100Hz) Add_If_Valid(los_input, Si538xLOSValidationTime.Seconds_Is_100Hz);
            Add_If_Valid(los_input, Si538xLOSValidationTime.Seconds2);
            Add_If_Valid(los_input, Si538xLOSValidationTime.Seconds13);
            Add_If_Valid(los_input, Si538xLOSValidationTime.Seconds100);

            Bind(los_input, Si538xLOSClockConfig.Validation_Time_Key);
        }

        private void Add_If_Valid(Si538xLOSClockConfig los_input, Si538xLOSValidationTime time)
        {
            // A time is kept when the input frequency equals 1, or when its length in seconds is
            // strictly above the clear threshold. For example, with a threshold of 2 and a
            // frequency other than 1, a 2-second time is dropped.
            if (los_input.Clock.Frequency.IsSameNumericValueAs(RationalFraction.FromInt32(1)) || los_input.Validation_Time_In_Seconds(time) > los_input.Clear_Threshold)
            {
                Add(time, los_input.Validation_Time_String(time));
            }
        }
    }
}
