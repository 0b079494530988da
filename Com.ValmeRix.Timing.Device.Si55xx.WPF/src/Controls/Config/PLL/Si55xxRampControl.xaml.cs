/*
 * Edits one PLL ramp: its enable, whether the rate is set automatically, and the rate itself. Bind
 * moves the change subscription from any earlier ramp to the new one. After that, every ramp
 * change and every locked-feature enable change redraws the range, the bounds, the actual rate and
 * the lock icon.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.PLL
{
    internal partial class Si55xxRampControl : UserControl
    {
        private Si55xxPLLRampConfig Ramp;

        public Si55xxRampControl()
        {
            InitializeComponent();

            // Update_UI reads Ramp, so this refresh relies on Bind having run.
            UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged(this, _ => Update_UI());
        }

        public void Bind(Si55xxPLLRampConfig ramp)
        {
            if (Ramp != null)
                Ramp.PropertyChanged -= Ramp_PropertyChanged;

            Ramp = ramp;
            Auto_Set_Rate_SiCheckEdit.Bind(ramp, nameof(Si55xxPLLRampConfig.Auto_Set_Rate));
            Enable_SiCheckEdit.Bind(ramp, nameof(Si55xxPLLRampConfig.Enable));
            Rate_NumericEditControl.Bind(ramp, "Rate");

            Ramp.PropertyChanged += Ramp_PropertyChanged;

            Update_UI();
        }

        private void Ramp_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_UI();
        }

        private void Update_UI()
        {
            Rate_Range_TextBlock.Text = "Range: " + Ramp.Rate_Range_String;

            Rate_NumericEditControl.Minimum = Ramp.Rate_Min;
            Rate_NumericEditControl.Maximum = Ramp.Rate_Max;
            Rate_NumericEditControl.Format = NumericEditControl.DisplayEditFormat.Scientific;
            // The rate can be typed only while the ramp is enabled and its rate is not auto-set.
            Rate_NumericEditControl.IsEnabled = Ramp.Enable && !Ramp.Auto_Set_Rate;

            Rate_Actual_TextBlock.Text = Ramp.Rate_Actual_String;

            UIUtils.Set_Lock_Status(Ramp.Enable_Fixed_Value, Enable_LockedImageSmallControl, Enable_SiCheckEdit);
        }
    }
}
