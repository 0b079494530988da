/*
 * Shows and edits the output delay of one Si535xPhaseDelayForOutput. Bind stores the device and
 * uses it to set the spin's range, enabled state and starting value. Each later user change in
 * Spin_Delay_Time is written back to Delay_Time_Goal, and Update_Delay_Data reads back the actual
 * delay and the encoded register. Bind must run before any spin event, because the handler and
 * Design both go through Device.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace A
{
    /// <summary>
    /// Interaction logic for Si535xDelayControls.xaml
    /// </summary>
    partial class Si535xDelayControls : UserControl
    {
        public Si535xDelayControls()
        {
            this.InitializeComponent();
            this.Spin_Delay_Time.ValueUpdated += new System.EventHandler<Com.ValmeRix.Timing.WPF.Controls.DoubleValueUpdatedEventArgs>(this.Spin_Delay_Time_ValueUpdated);
        }

        private Si535xPhaseDelayForOutput Device = null;
        /// <summary>
        /// Above zero only inside Set_Controls, so a value placed by code is not mistaken for user
        /// input.
        /// </summary>
        private int UpdatingControls = 0;

		#region Accessors for Devices

		private Si535xDesign Design
        {
            get
            {
                return this.Device.Design;
            }
        }

        #endregion

        public void Bind(Si535xPhaseDelayForOutput device, bool showIcon)
        {
            this.Device = device;
            Clock_Output_Selector.Bind(device.Clock);

            this.Icon.SetVisible( showIcon);

            // Replaces the "##" placeholder with the device index; for example, index 2 turns
            // "Delay ##" into "Delay 2".
            this.Text_Instance_ID.Text = this.Text_Instance_ID.Text.Replace("##", this.Device.Index.ToString());

            // With no plan, or a plan in error, both texts show the same fixed text and the spin
            // is cleared and disabled. Update_Delay_Data is not called in this branch.
            if (this.Design.Plan == null || this.Design.Plan.Has_Error)
            {
                this.Text_Actual_Value.Text = PFF.ZZ(17171);
                this.Text_Register_Data.Text = PFF.ZZ(17171);
                this.Set_Controls(null);

                this.Spin_Delay_Time.IsEnabled = false;
            }
            else
            {
                // These texts are overwritten at once by Update_Delay_Data below, and the
                // IsEnabled set here is replaced a few lines later by a check that keeps it.
                if( !this.Device.Resolution_Delay)
                {
                    this.Text_Actual_Value.Text = PFF.ZZ(17178);
                    this.Text_Register_Data.Text = PFF.ZZ(17183);

                    this.Spin_Delay_Time.IsEnabled = false;
                }

                // The limits and the starting value pass through RationalFraction with the factor
                // 1e+09 before becoming doubles. The handler uses the same factor with HZ on the
                // way back.
                this.Spin_Delay_Time.Maximum = (double)RationalFraction.GA(RationalFraction.MZ(this.Device.Max_Delay, RationalFraction.OA(1e+09)));
                this.Spin_Delay_Time.Minimum = (double)RationalFraction.GA(RationalFraction.MZ(this.Device.Min_Delay, RationalFraction.OA(1e+09)));
                // This assignment wins over the one above, so it keeps the spin disabled when the
                // device has no delay resolution or the clock is Unused.
                this.Spin_Delay_Time.IsEnabled = this.Device.Resolution_Delay && this.Device.Clock.Mode != ClockConfigMode.Unused;

                this.Set_Controls((double?)(double)RationalFraction.GA(RationalFraction.MZ(this.Device.Delay_Time_Goal, RationalFraction.OA(1e+09))));

                this.Update_Delay_Data();
            }
        }

        void Spin_Delay_Time_ValueUpdated(object sender, Com.ValmeRix.Timing.WPF.Controls.DoubleValueUpdatedEventArgs e)
        {
            if (this.UpdatingControls > 0)
            {
                return;
            }

            this.Device.Delay_Time_Goal = RationalFraction.HZ(new RationalFraction(this.Spin_Delay_Time.Value.Value), RationalFraction.OA(1e+09));

            this.Update_Delay_Data();
        }

        private void Set_Controls(double? value)
        {
            // The counter makes Spin_Delay_Time_ValueUpdated ignore any event this assignment
            // raises. Without it, the value placed by code would be written back into
            // Delay_Time_Goal.
            this.UpdatingControls++;
            this.Spin_Delay_Time.Value = value;
            this.UpdatingControls--;
        }

		#region Data Actualization

		private void Update_Delay_Data()
        {
            this.Text_Actual_Value.Text = this.Device.Delay_Time_Actual_Formatted;

            // Encode runs on the device's current settings each time, so the register shown
            // follows the latest goal.
            short register = this.Device.Encode().Register;
            this.Text_Register_Data.Text = HYL.GZ(PFF.ZZ(17190), new object[] { register });
        }

        #endregion
    }
}
