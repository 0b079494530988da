using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.FrequencyPlan;

namespace Com.ValmeRix.Timing.WPF.Device.Si535x.CMU.Output
{
    /// <summary>
    /// The divider field of the output divider control (OutputDividerControl): the output divider
    /// the design's frequency plan gives an output, or its frequency-select profile, shown
    /// read-only; blank while there is no plan or no profile. The plan is computed, not entered
    /// here, so the field follows the plan.
    /// </summary>
    internal class OutputDividerTextBox : TextBox
    {
        private Si535xClockOutputConfig _Clock;
        private bool _FSel;

        public OutputDividerTextBox()
        {
            this.IsReadOnly = true;
        }

        public void Bind(Si535xClockOutputConfig clock)
        {
            this._Bind(clock, false);
        }

        public void Bind(Si535xFSelClockOutputConfig fsel_clock)
        {
            if (fsel_clock == null)
            {
                this._Clock = null;
                this.Text = string.Empty;
                return;
            }
            this._Bind(fsel_clock.Master_Clock, true);
        }

        private void _Bind(Si535xClockOutputConfig clock, bool fsel)
        {
            this._Clock = clock;
            this._FSel = fsel;
            clock.Design.Add_PropertyChanged_Weak_Handler(this.Design_PropertyChanged);
            this._Update();
        }

        private void Design_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == global::A.Constants.PLAN_KEY)
                this._Update();
        }

        private void _Update()
        {
            if (this._Clock == null) return;
            Si535xFreqPlan plan = this._Clock.Design.Plan;
            Si535xFreqPlanOutput output = plan == null ? null : plan.PLLs.SelectMany(pll => pll.Outputs).FirstOrDefault(o => o.Index == this._Clock.Index);
            var divider = output == null ? null : (this._FSel ? output.FSel_N : output.N);
            this.Text = divider == null ? string.Empty : divider.ToString();
        }
    }
}
