/*
 * Mode editor for output clocks that offers synthesized, divided and unused-pin choices. Each
 * choice has a short label and a longer description.
 */
using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public class ClockOutputConfigModeControl : ClockConfigModeControl
    {

        public ClockOutputConfigModeControl():base()
        {
        }
        /// <summary>
        /// The yield order is the order in which the choices are listed. Used_As_Reference and
        /// Unknown are not offered.
        /// </summary>
        protected override IEnumerable<Device.Data.ClockConfigMode> Values()
        {
            yield return Device.Data.ClockConfigMode.Synthesized;
            yield return Device.Data.ClockConfigMode.Divided;
            yield return Device.Data.ClockConfigMode.Disabled;
        }

        /// <summary>
        /// Unknown gets a label although Values never offers it. Used_As_Reference and any other
        /// mode outside these four throw NotSupportedException.
        /// </summary>
        protected override string Value_Label1(Device.Data.ClockConfigMode mode)
        {
            switch (mode)
            {
                case Device.Data.ClockConfigMode.Synthesized:
                    return "File, Simple, or Advanced";
                case Device.Data.ClockConfigMode.Divided:
                    return "Based on an Existing Clock";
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
                case Device.Data.ClockConfigMode.Synthesized:
                    return "Use the clock synthesizer to generate any frequency from the base source.";
                case Device.Data.ClockConfigMode.Divided:
                    return "Derive the output frequenqy by dividing some other pin's output clock by an integer ratio.";
                case Device.Data.ClockConfigMode.Disabled:
                    return "The output pin will not drive anything and will simply float.";
                case Device.Data.ClockConfigMode.Unknown:
                    return "The configuration of the output pin is not known.";
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
