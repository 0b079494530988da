/*
 * Hosts the PLL settings editor: bandwidth, fastlock and midlock enables, holdover, clock switch
 * mode, PPI slope and three ramp sub-editors. Bind hands one PLL config to each child control,
 * then subscribes to its changes; a null config just disables the control. Each change is handled
 * on the UI thread, clamping the fastlock and midlock bandwidths when the main bandwidth changes
 * and refreshing lock icons and PPI slope visibility. The same refresh also runs when the
 * locked-feature enable setting changes.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.PLL
{
    /// <summary>
    /// Interaction logic for Si55xxPLLControl.xaml
    /// </summary>
    public partial class Si55xxPLLControl : UserControl
    {

        int Updating = 0;
        Si55xxPLLConfig Pll;

        /// <summary>
        /// Reads through Pll, so it needs a bound config.
        /// </summary>
        private Si55xxDesign Design { get { return Pll.Design; } }

        public Si55xxPLLControl()
        {
            InitializeComponent();

            UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged(this, _ => Update_Lockable());
        }

        public void Bind(Si55xxDesign design, Si55xxPLLConfig pll)
        {
            // Only the first Bind finds the $$$ placeholder; later calls leave the count that was
            // already substituted in place.
            Num_Outputs_TextBlock.Text = Num_Outputs_TextBlock.Text.Replace("$$$", design.Part.Num_Outputs.ToString());

            // Drops the handler on the previous config so that it no longer drives this control
            // after a rebind.
            if (Pll != null)
                Pll.PropertyChanged -= Config_PropertyChanged;

            Pll = pll;

            // Null disables the whole control and leaves it unsubscribed.
            if (pll == null)
            {
                IsEnabled = false;
                return;
            }
            else
            {
                IsEnabled = true;
                Updating++;

                Bind(FastBandwith_Edit, Si55xxPLLConfig.Bandwith_Key, pll.Bandwidth_Range);

                FastBandwith_NumericWithUnitsLabel.Bind(Pll, Si55xxPLLConfig.Bandwidth_Actual_Key);


                FastEnable_Sel.Bind(Pll, Si55xxPLLConfig.Fastlock_Enable_Key);

                MidEnable_Sel.Bind(Pll, "Midlock_Enable");

                Update_Bandwidth();

                HoldoverControl.Bind(pll);

                Holdover_SiCheckEdit.Bind(pll, nameof(Si55xxPLLConfig.Auto_Set_Holdover));

                Switch_Mode_SiComboEdit.Bind(pll);

                // The editor's bounds come from the config's PPI slope range at bind time;
                // Update_Lockable refreshes only the range text, not these bounds.
                RangeDouble range = pll.PPI_Slope_Range();
                PPi_Slope_NumericEditControl.Minimum = range.Min;
                PPi_Slope_NumericEditControl.Maximum = range.Max;
                PPi_Slope_NumericEditControl.Format = NumericEditControl.DisplayEditFormat.Scientific;
                PPi_Slope_NumericEditControl.Bind(pll, "PPI_Slope");

                InitialLockRampControl.Bind(pll.Ramp_Initial_Lock);
                ExitHoldoverRampControl.Bind(pll.Ramp_Holdover_Exit);
                SwitchoverRampControl.Bind(pll.Ramp_Switching);

                Auto_Set_PPI_Slope_SiCheckEdit.Bind(pll, nameof(Si55xxPLLConfig.Auto_Set_PPI_Slope));


                Update_Lockable();

            }



            Pll.PropertyChanged += Config_PropertyChanged;

            Updating--;
        }


        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler writes to controls, so its work is run on the UI thread.
            UIUtils.Run_On_UI_Thread_Sync(() =>
            {
                //When the bandwidth changes, clamp the fastlock and midlock bandwidths to their ranges.
                if (e.PropertyName == Si55xxPLLConfig.Bandwith_Key)
                {
                    // For example, if the new bandwidth shrinks the fastlock range below the
                    // current fastlock value, that value moves to the nearest bound of the range.
                    Pll.Fastlock_Bandwidth = Pll.Fastlock_Bandwidth_Range.Clamp(Pll.Fastlock_Bandwidth);
                    Pll.Midlock_Bandwidth = Pll.Midlock_Bandwidth_Range.Clamp(Pll.Midlock_Bandwidth);
                    Update_Bandwidth();
                }


                Update_Lockable();
            });
        }

        private void Update_Lockable()
        {
            UIUtils.Set_Lock_Status(Pll.Fastlock_Enable_Fixed_Value, FastEnable_LockedImageSmallControl, FastEnable_Sel);
            UIUtils.Set_Lock_Status(Pll.Midlock_Enable_Fixed_Value, MidEnable_LockedImageSmallControl, MidEnable_Sel);
            UIUtils.Set_Lock_Status(Pll.Clock_Switch_Mode_Fixed_Value, Switch_Mode_LockedImageSmallControl, Switch_Mode_SiComboEdit);

            // Row 3 of the PPI slope grid, its label and its panel are shown only when the PLL
            // supports PPI slope.
            UIUtils.Set_Grid_Row_Visibility(PPI_Slope_Grid, 3, Pll.Supports_PPI_Slope, "Out8_LVPECL");
            UIUtils.Set_Visible(Pll.Supports_PPI_Slope, PPI_Slope_TextBlock, PPI_Slope_StackPanel);
            // Auto-set PPI slope disables the editor, and the range text is refreshed on every
            // change.
            PPi_Slope_NumericEditControl.IsEnabled = !Pll.Auto_Set_PPI_Slope;
            PPI_Slope_Range_TextBlock.Text = Pll.PPI_Slope_Range_String();
        }


        private void Update_Bandwidth()
        {
        }

        /// <summary>
        /// Wraps the field Pll, not a parameter, so Pll must be assigned before this is called, as
        /// Bind does.
        /// </summary>
        private void Bind(FrequencyTextEntryAndDisplayPopupEdit control, string property, HertzRangeDouble range)
        {
            control.Bind(new FrequencyTextEntryAndDisplayPopupEdit.SimpleBindingInfo()
            {
                Data = Pll,
                Property = property,
                Min = range.Min,
                Max = range.Max,
            });
        }

    }
}
