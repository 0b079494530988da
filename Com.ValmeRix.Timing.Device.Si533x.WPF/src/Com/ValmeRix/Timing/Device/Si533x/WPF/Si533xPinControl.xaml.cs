/*
 * Shows one pin's row: its name label and a function editor bound to the same pin config.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF
{
    internal partial class Si533xPinControlControl : UserControl
    {
        public Si533xPinControlControl()
        {
            InitializeComponent();
        }

        public void Bind(Si533xPinConfig pin)
        {
            FunctionEdit.Bind(pin);
            Update_Pin_Name(pin);
        }

        private void Update_Pin_Name(Si533xPinConfig pin)
        {
            // Plain text copy, so the label changes only when Bind runs again.
            Pin_Name_Label.Text = pin.Name;
        }
    }
}
