/*
 * Edits an output's spread spectrum direction through a combo box that is live only while spread
 * spectrum is enabled on that output. Bind stores the output, listens weakly for its property
 * changes and sets the starting state. Each later SS_Enabled change then either rebinds the combo
 * or clears and disables it.
 */
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace A
{
    internal class SpreadSpectrumDirectionCombo : ComboEditControl<Si533xSpreadSpectrumDirection>
    {
        private Si533xClockOutputConfig Output;

        public void Bind(Si533xClockOutputConfig output)
        {
            Output = output;
            Output.Add_PropertyChanged_Weak_Handler(Output_PropertyChanged);
            Update_Status();
        }

        private void Output_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SS_Enabled")
                Update_Status();
        }

        /// <summary>
        /// Reads Output, so it must not run before Bind has set it. When enabled, only Down and
        /// Center are offered as directions.
        /// </summary>
        private void Update_Status()
        {
            if (Output.SS_Enabled)
            {
                Bind(Output, "SS_Direction", new[]
                {
                    Si533xSpreadSpectrumDirection.Down,
                    Si533xSpreadSpectrumDirection.Center
                });
                IsEnabled = true;
            }
            else
            {
                Unbind();
                Init(new Si533xSpreadSpectrumDirection[0]);
                IsEnabled = false;
            }
        }

        /// <summary>
        /// A dash covers both no selection and an empty list, which is the state left when spread
        /// spectrum is off.
        /// </summary>
        protected override string Caption_For_None(ComboEditCaptionMode mode)
        {
            return "-";
        }

        protected override string Caption_For_Empty(ComboEditCaptionMode mode)
        {
            return "-";
        }

        protected override string Caption_Fixed(ComboEditCaptionMode mode, Si533xSpreadSpectrumDirection item)
        {
            return item.ToString();
        }
    }
}
