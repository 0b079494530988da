/*
 * An output mode selector that offers Disabled and Normal. It adds Fixed only for a bound design
 * whose meta supports I2C. Bind stores the clock's design before calling the base Bind, so that
 * Values sees it.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using System.Collections.Generic;

namespace A
{
    public class Si533xOutputConfigModeControl : ClockOutputConfigModeControl
    {
        public Si533xOutputConfigModeControl()
        {
        }

        /// <summary>
        /// The cast fails if Design is a design of another type.
        /// </summary>
        Si533xDesign Design2 => (Si533xDesign)Design;

        protected override IEnumerable<ClockConfigMode> Values()
        {
            {
                yield return ClockConfigMode.Disabled;
                yield return ClockConfigMode.Normal;
                if (Design != null && Design2.Meta.Supports_I2C)
                {
                    yield return ClockConfigMode.Fixed;
                }
            }
        }

        public override void Bind(IClockConfig clock)
        {
            // A config of another type throws here; a null clock leaves Design unchanged.
            var sic = (Si533xClockOutputConfig)clock;

            if (sic != null)
            {
                Design = sic.Design;
            }

            base.Bind(clock);
        }
    }
}
