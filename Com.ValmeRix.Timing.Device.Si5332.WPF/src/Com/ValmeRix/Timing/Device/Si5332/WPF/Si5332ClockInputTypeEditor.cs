/*
 * Two WPF editors for an Si5332 clock input. Si5332ClockInputTypeEditor finds an input config by
 * clock name and binds a radio popup to its type property. It supplies the three choices and, for
 * each, a caption and two pin labels. Si5332IndepParamClockControlsEditor binds a parameter editor
 * to a clock input and listens for its property changes. It sets IsEnabled to false on Bind and
 * again whenever the input type changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
    public class Si5332ClockInputTypeEditor : EnumRadioPopupEditControl2<Si5332ClockInputType>, IBindClock<Si5332Design>
    {
        public Si5332ClockInputTypeEditor()
        {
        }

        public void Bind(Si5332Design design, string clock_name)
        {
            Si5332ClockInputConfig config = (Si5332ClockInputConfig)design.Config.Inputs[clock_name];
            // A null lookup result leaves the editor unbound rather than throwing.
            if (config == null)
            {
                return;
            }

            Bind(config);
        }

        public void Bind(Si5332ClockInputConfig config)
        {
            Bind(config, ClockInputConfig.Type_Key);
        }

        /// <summary>
        /// The yield order sets the order in which the three choices are offered.
        /// </summary>
        protected override IEnumerable<Si5332ClockInputType> Values()
        {
            yield return Si5332ClockInputType.Enabled_LVCMOS;
            yield return Si5332ClockInputType.Enabled_Differential;
            yield return Si5332ClockInputType.INVALID_INPUT;
        }

        protected override string Value_Caption(Si5332ClockInputType input_type)
        {
            switch (input_type)
            {
                case Si5332ClockInputType.Enabled_LVCMOS:
                    return "Single-ended";
                case Si5332ClockInputType.Enabled_Differential:
                    return "Differential";
                case Si5332ClockInputType.INVALID_INPUT:
                    return "Invalid";
            }

            // This is reached only for a value outside the three listed in Values, so all three
            // switches must be extended whenever Values grows.
            throw new ArgumentException("Unknown input type.");
        }

        protected override string Value_Label1(Si5332ClockInputType input_type)
        {
            switch (input_type)
            {
                // Label1 and Label2 name the two pins of each type: Common and Voltage for
                // single-ended, P-side and N-side for differential.
                case Si5332ClockInputType.Enabled_LVCMOS: return "Common";
                case Si5332ClockInputType.Enabled_Differential: return "P-side";
                case Si5332ClockInputType.INVALID_INPUT: return "Invalid";
            }

            throw new ArgumentException("Unknown input type.");
        }

        protected override string Value_Label2(Si5332ClockInputType input_type)
        {
            switch (input_type)
            {
                case Si5332ClockInputType.Enabled_LVCMOS: return "Voltage";
                case Si5332ClockInputType.Enabled_Differential: return "N-side";
                case Si5332ClockInputType.INVALID_INPUT: return "Invalid";
            }

            throw new ArgumentException("Unknown input type.");
        }
    }

    internal class Si5332IndepParamClockControlsEditor : GlobalParamControlsEditor
    {
        private Si5332ClockInputConfig clock_;

        public Si5332IndepParamClockControlsEditor()
        {
        }

        public override void Bind(ISingleDeviceDesign design, IClock clock)
        {
            base.Bind(design, clock);
            // The typed reference is needed so the handler below can be attached to the config;
            // the cast throws if the clock is not an Si5332ClockInputConfig.
            clock_ = (Si5332ClockInputConfig)clock;

            // Listen to the clock.
            clock_.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);

            IsEnabled = false;
        }

        private void Clock_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only a change of the input type affects the control; all other property changes are
            // ignored.
            if (args.PropertyName == ClockInputConfig.Type_Key)
            {
                IsEnabled = false;
            }
        }
    }
}
