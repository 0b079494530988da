/*
 * Mode editor for input clocks that offers two choices, use as reference source or unused pin.
 * Each choice has a short label and a longer description.
 */
using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public class ClockInputConfigModeControl : ClockConfigModeControl
    {

        public ClockInputConfigModeControl():base()
        {
        }
        /// <summary>
        /// The yield order is the order in which the choices are listed. Unknown is not offered
        /// here.
        /// </summary>
        protected override IEnumerable<Device.Data.ClockConfigMode> Values()
        {
            yield return Device.Data.ClockConfigMode.Used_As_Reference;
            yield return Device.Data.ClockConfigMode.Disabled;
        }
        /// <summary>
        /// Unknown is handled even though Values never offers it. Any mode other than these three,
        /// such as Synthesized, throws NotSupportedException.
        /// </summary>
        protected override string Value_Label1(Device.Data.ClockConfigMode mode)
        {
            switch (mode)
            {
                case Device.Data.ClockConfigMode.Used_As_Reference:
                    return "Use As Reference Source";
                case Device.Data.ClockConfigMode.Disabled:
                    return "Unused Pin";
                case Device.Data.ClockConfigMode.Unknown:
                    return "Unknown";
                default:
                    throw new NotSupportedException();
            }
        }

        protected override string Value_Label2(Device.Data.ClockConfigMode mode)
        {
            // Same cases as Value_Label1, so both label methods accept and reject the same modes.
            switch (mode)
            {
                case Device.Data.ClockConfigMode.Used_As_Reference:
                    return "The input may be configured as the reference source in the project settings window";
                case Device.Data.ClockConfigMode.Disabled:
                    return "The input pin will not used by the device.";
                case Device.Data.ClockConfigMode.Unknown:
                    return "The configuration of the input pin is not known.";
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
