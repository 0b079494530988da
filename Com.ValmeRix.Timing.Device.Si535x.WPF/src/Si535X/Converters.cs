/*
 * Adapts the shared clock configuration controls to Si535x designs. ClockOutputConfigModeControl
 * narrows the output modes it lists according to the attached design, and supplies a second
 * explanatory label for each mode. The input-mode and frequency controls derive from their shared
 * bases and add nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.WPF;

namespace Si535X
{
    namespace Controls
    {
        public class ClockOutputConfigModeControl : Com.ValmeRix.Timing.Device.WPF.Controls.ClockOutputConfigModeControl
        {
            /// <summary>
            /// Disabled is offered only when the design is an Si535xDesign with Is_5350 set. A null
            /// or foreign design gets the other two modes. Enabled always comes first.
            /// </summary>
            protected override IEnumerable<ClockConfigMode> Values()
            {
                // The 'as' cast yields null for any design that is not an Si535xDesign, which is
                // why the null check below is needed.
                Si535xDesign design = Design as Si535xDesign;
                yield return ClockConfigMode.Enabled;
                if (design is not null && design.Is_5350)
                    yield return ClockConfigMode.Disabled;
                yield return ClockConfigMode.Disabled_And_Stopped_Low;
            }

            /// <summary>
            /// Returns the secondary description for a mode. Only the three modes that Values can
            /// yield are handled, and any other mode throws NotSupportedException, so a mode newly
            /// offered in Values needs a case here too.
            /// </summary>
            protected override string Value_Label2(ClockConfigMode mode)
            {
                switch (mode)
                {
                    case ClockConfigMode.Disabled:
                        return "Si5350 only, will remain off.\nIn this mode the performance will be slightly better than the other simular setting (the set powered down):";
                    case ClockConfigMode.Disabled_And_Stopped_Low:
                        return "The rise/fall time will be sharper and the maximum frequency of the clock outputs is increased. This option however will add some pin-to-pin perdiod jitter.";
                    case ClockConfigMode.Enabled:
                        return "Default mode";
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Inherits all behaviour from the shared input-mode control unchanged.
        /// </summary>
        public class ClockInputConfigModeControl : Com.ValmeRix.Timing.Device.WPF.Controls.ClockInputConfigModeControl
        {
        }


        public class ClockFrequencyControl : Com.ValmeRix.Timing.Device.WPF.Controls.ClockFrequencyControl
        {
        }
    }
}
