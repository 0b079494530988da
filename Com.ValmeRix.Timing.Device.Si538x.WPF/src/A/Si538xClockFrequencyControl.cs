/*
 * Adds ZDB handling to the generic clock frequency control for Si538x clocks. Bind subscribes
 * weakly to ZDB config changes and then runs Update_ZDB_Enabled_State. That method disables the
 * control, with an explanatory caption, when the clock is the ZDB output or the part's last input.
 * Clock property changes re-run Enable_Disable or the ZDB check. Bind also forwards change
 * notifications from the planner config, and for the 1 Hz fanout output from every 1 Hz-capable
 * output, to the bound clock.
 */
namespace A {
    using System.ComponentModel;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si538x.Data;
    using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
    using Com.ValmeRix.Timing.Device.Si538x.Misc;
    using Com.ValmeRix.Timing.Device.WPF.Controls;
    using Com.ValmeRix.Timing.Misc;

    internal class Si538xClockFrequencyControl : ClockFrequencyControl {
        public Si538xClockFrequencyControl() {
        }

        /// <summary>
        /// An 'as' cast gives null when the bound clock is not an input, which is why later code
        /// uses null-conditionals.
        /// </summary>
        private Si538xClockInputConfig Clock_As_Input => base.Clock_As_Input as Si538xClockInputConfig;

        private Si538xClockOutputConfig Clock_As_Output => base.Clock_As_Output as Si538xClockOutputConfig;

        /// <summary>
        /// A direct cast, so binding to any design other than an Si538xDesign throws.
        /// </summary>
        private Si538xDesign Design => (Si538xDesign)base.Design;

        public override void Bind(ISingleDeviceDesign design, IClock clock) {
            base.Bind(design, clock);
            // The ZDB config can be null, so the subscription is skipped and only the initial
            // state update runs.
            if (this.Design.Config.ZDB != null)
                this.Design.Config.ZDB.Add_PropertyChanged_Weak_Handler(this.ZDB_PropertyChanged);
            this.Update_ZDB_Enabled_State();
            // Only the 1 Hz fanout output listens to the 1 Hz-capable outputs; any change on one
            // raises a property change on this clock.
            if (this.Clock == this.Design.Meta.One_Hertz_Fanout_Output)
                foreach (var output in this.Design.Meta.One_Hertz_Capable_Outputs)
                    output.PropertyChanged += (sender, args) => ((NotifyPropertyChanged)clock).OnPropertyChanged(YUF.ZZ(145619));
            if (this.Design.Planner_Config != null)
                this.Design.Planner_Config.PropertyChanged += (sender, args) => ((NotifyPropertyChanged)clock).OnPropertyChanged(YUF.ZZ(145619));
        }

        private void ZDB_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            this.Update_ZDB_Enabled_State();
        }

        protected override void Clock_Property_Changed(string property_name) {
            if (property_name == ClockConfig.Mode_Key ||
                property_name == Si538xClockInputConfig.Buffer_Mode_Key ||
                property_name == Si538xClockOutputConfig.PLL_Key)
                this.Enable_Disable();
            // The disabled caption can show the ZDB reference frequency, so a frequency change on
            // a ZDB-assigned input re-evaluates it.
            if (property_name == ClockFrequency.Frequency_Key)
                if (this.Clock_As_Input != null)
                    if (this.Clock_As_Input.Is_Assigned_To_ZDB)
                        this.Update_ZDB_Enabled_State();
        }

        private void Update_ZDB_Enabled_State() {
            if (this.Design.Meta.Is_ZDB_Enabled) {
                // The control is disabled either when this output is the configured ZDB output or
                // when this input has the same name as the part's last input.
                if (this.Clock_As_Output?.Name == this.Design.Config.ZDB.Output || this.Clock_As_Input?.Name ==
                                                                                   this.Design.Part.Inputs.Last.Name) {
                    var caption = YUF.ZZ(27179);
                    var zdb_input = this.Design.Meta.Input_For_ZDB_Reference();
                    // The frequency is appended only when a ZDB reference input exists and two
                    // further checks on its frequency pass; otherwise the base caption stands.
                    if (zdb_input != null && RationalFraction.LA(zdb_input.Frequency, (RationalFraction)null))
                        if (RationalFraction.FA(zdb_input.Frequency, 0.0))
                            caption = caption + YUF.ZZ(43543) + zdb_input.Frequency.ToFreqString(RationalFraction.FormatMode.Hz, (RationalFraction.HOL)1, 16) + YUF.ZZ(37761);
                    this.Caption_Disabled = caption;
                    this.IsEnabled = false;
                    return;
                }

                // With ZDB enabled, any clock not matched above stays editable.
                this.IsEnabled = true;
                return;
            }

            this.IsEnabled = true;
        }
    }
}
