/*
 * Mode popup for a Si55xx output that offers Disabled, CMOS, Output_Only and GPIO. Bind follows
 * the output's supply group, and group changes refresh the caption and the enabled state. The
 * control is disabled while the output is a GPIO or its supply group is Off. A GPIO output's
 * caption reads GPIO whatever its mode.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using System.Collections.Generic;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Outputs
{
    public class Si55xxOutputModePopupEdit : ClockOutputConfigModeControl
    {
        public Si55xxOutputModePopupEdit()
        {
            
        }
        Si55xxOutputConfig output = null;
        /// <summary>
        /// Null until Bind runs.
        /// </summary>
        Si55xxDesign Design => output?.Design;
        public override void Bind(IClockConfig output)
        {
            // A newly bound output replaces the earlier one and its supply group handler.
            if (this.output != output)
            {
                if (this.output != null)
                    this.output.Supply_Group.PropertyChanged -= Group_PropertyChanged;
                // An output that is not a Si55xxOutputConfig casts to null, and the next line then
                // throws.
                this.output = output as Si55xxOutputConfig;
                this.output.Supply_Group.PropertyChanged += Group_PropertyChanged;
            }
            // Binding the same output again skips the block above, so the base binding is
            // refreshed without a second group handler being added.
            base.Bind(this.output);
            Update_States();
        }
        private void Group_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Refresh_Caption();
            Update_States();
        }
        protected override IEnumerable<ClockConfigMode> Values()
        {
            yield return ClockConfigMode.Disabled;
            yield return ClockConfigMode.CMOS;
            yield return ClockConfigMode.Output_Only;
            yield return ClockConfigMode.GPIO;
        }
        protected override string Value_Caption(ClockConfigMode mode)
        {
            if (output?.Is_GPIO ?? false)
                return "GPIO";
            return base.Value_Caption(mode);
        }
        protected override string Value_Label2(ClockConfigMode mode)
        {
            if (mode == ClockConfigMode.GPIO)
                return "Control Pin";
            return base.Value_Label2(mode);
        }
        void Update_States()
        {
            IsEnabled = !output.Is_GPIO && output.Supply_Group.Mode != Si55xxOutputGroupModeID.Off;
        }
    }
}
