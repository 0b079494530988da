/*
 * Provides a WPF control that measures the board's internal pull-up or pull-down impedance and
 * shows the result in Label_Impedance. Bind passes the board API to the base control and to the
 * embedded frequency counter. On Measure, the sample count, sense resistor and pull direction are
 * read from the inputs. The frequency comes from the counter when the on-board source is selected,
 * or from the user's numeric field otherwise. These values go to one of four EVB measure calls,
 * each run through Set_Numeric.
 */
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal
{
    using System;
    using Com.ValmeRix.Timing.Device.Common1.API;
    using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
    using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.WPF.Controls;

    public partial class CommonEEVB1PullUpDownCoreControl : CommonEEVB1UserControl
    {
        public CommonEEVB1PullUpDownCoreControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The base control gets only api.EVB, while the frequency counter gets the whole api; both
        /// must be bound before a Measure click uses this.EVB or FrequencyCounter.
        /// </summary>
        public override void Bind(ICommonEEVBAPI1 api)
        {
            base.Bind(api.EVB);

            // [CommonEEVB1FrequencyCounterControl] sub-control
            this.FrequencyCounter.Bind(api);
        }

        private async void Measure_Button_Click(object sender, EventArgs e)
        {
            // The inputs are copied into locals first, so the measure lambdas below capture these
            // copies rather than reading the controls.
            var numSamples = (int)this.Spin_NumSamples.Value.Value;
            var src = (SenseResistor)this.Selector_Sense_Resistor.Selection.Item;
            var pullUp = this.Slider_PullUp.IsChecked;

            if (this.Radio_Source_On_Board.IsChecked.Value)
            {
                // Measure using the on-board source.
                await this.FrequencyCounter.MeasureFrequency(false);
                // The counter must have produced a reading; without one, an exception is thrown
                // before any EVB call is made.
                var freq_Hz = this.FrequencyCounter.Label_Frequency.Value_Double;
                if (!freq_Hz.HasValue)
                {
                    throw new Exception("Failed to measure the frequency.");
                }

                var value = 0.0;
                // Dispatcher.Invoke reads the label synchronously on its owning UI thread and
                // copies the number into a local that the lambda captures.
                this.Dispatcher.Invoke(
                    () =>
                    {
                        value = this.FrequencyCounter.Label_Frequency.Value_Double.Value;
                    });

                // The on-board variants also take the sense resistor, while the external ones take
                // only the sample count and frequency.
                if (pullUp)
                {
                    await this.Set_Numeric(
                        this.Label_Impedance,
                        () =>
                        {
                            return this.EVB.Measure_PullUp_Internal(numSamples, src, value);
                        });
                }
                else
                {
                    await this.Set_Numeric(
                        this.Label_Impedance,
                        () =>
                        {
                            return this.EVB.Measure_PullDown_Internal(numSamples, src, value);
                        });
                }
            }
            else
            {
                // The external frequency is unwrapped with value.Value inside the lambda, so an
                // empty field fails only when the measure call runs.
                var value = this.Numeric_External_Frequency.Value;
                if (pullUp)
                {
                    await this.Set_Numeric(
                        this.Label_Impedance,
                        () =>
                        {
                            return this.EVB.Measure_PullUp_External(numSamples, value.Value);
                        });
                }
                else
                {
                    await this.Set_Numeric(
                        this.Label_Impedance,
                        () =>
                        {
                            return this.EVB.Measure_PullDown_External(numSamples, value.Value);
                        });
                }
            }
        }

        private void Radio_Source_On_Board_OnChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // The null check covers Checked events raised before the numeric field exists, and a
            // null IsChecked leaves the field unchanged.
            if (this.Radio_Source_On_Board.IsChecked.HasValue && this.Numeric_External_Frequency != null)
            {
                // Enable the [INPUT] field only if the user selected an external source.
                this.Numeric_External_Frequency.IsEnabled = !this.Radio_Source_On_Board.IsChecked.Value;
            }
        }
    }
}
