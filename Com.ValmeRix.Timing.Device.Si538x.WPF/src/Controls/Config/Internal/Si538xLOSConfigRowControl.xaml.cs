/*
 * Shows one row of loss-of-signal settings for a single clock. The constructor fills the row
 * through Model_Updated and then listens for changes on the clock's LOS config. Model_Updated
 * rebinds every control, and its visibility and enablement depend on whether the clock is
 * connected and in Input mode. The change handler keeps the clear threshold at or below the
 * trigger threshold. For 1 Hz clocks it also moves the validation time above the clear threshold,
 * then refreshes which controls are editable.
 */
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    public partial class Si538xLOSConfigRowControl
    {
        private readonly Si538xLOSClockConfig m_los_input;

        public Si538xLOSConfigRowControl(Si538xLOSClockConfig los_input)
        {
            InitializeComponent();

            m_los_input = los_input;

            Model_Updated();
            m_los_input.PropertyChanged += LOS_Input_PropertyChanged;
        }

        public void Model_Updated()
        {
            // An LOS_Index of -1 marks a clock with no LOS connection; thresholds are bound only
            // for clocks that are both connected and inputs.
            bool connected = m_los_input.Clock.LOS_Index != -1;
            bool input = m_los_input.Clock.Mode == ClockConfigMode.Input;
            
            NameText.Text = m_los_input.Clock.Name;
            
            TheValidationTimeComboBox.Bind(m_los_input);
            
            Src_Bind_Spin_Edit(Si538xLOSClockConfig.ThresholdType.Trigger_Or_Max, TheTriggerThresholdSpinEdit, m_los_input.TRG_THR_Decoded_Key, connected && input);

            Src_Bind_Spin_Edit(Si538xLOSClockConfig.ThresholdType.Clear_Or_Min, TheClearThresholdSpinEdit, m_los_input.CLR_THR_Decoded_Key, connected && input);
            
            TheAutoSetCheckEdit.Bind(m_los_input, m_los_input.Auto_Set_Key);
            
            // The adjustable combo serves connected inputs and the fixed combo serves connected
            // non-inputs; enhanced validation on an input overrides this below, whether or not the
            // clock is connected.
            TheValidationTimeComboBox.SetVisible(input && connected);
            TheValidationTimeFixedThreshComboBox.SetVisible(!input && connected);

            if (m_los_input.Use_Enhanced_Clock_Validation && input)
            {
                TheValidationTimeComboBox.SetVisible(false);
                TheValidationTimeFixedThreshComboBox.SetVisible(true);
                TheValidationTimeFixedThreshComboBox.EditValue = "Accurate";
            }
            else
            {
                TheValidationTimeFixedThreshComboBox.EditValue = "N/A";
            }

            // hide row caption when clock isn't connected
            UIUtils.Set_Visible(connected, NameText);
            // Auto-set is offered only when the parent LOS config supports it.
            TheAutoSetCheckEdit.SetVisible(m_los_input.Parent.Supports_Auto_Set);
            NameText.IsEnabled = input;
            
            Update_Enabled();
        }

        private void LOS_Input_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        UIUtils.Run_On_UI_Thread_Sync(() =>
        {
        // A lowered trigger drags the clear threshold down with it, e.g. trigger 0.5 and clear 0.8
        // leave clear at 0.5.
        if (e.PropertyName == Si538xLOSClockConfig.Trigger_Threshold_Key)
        {
            if (this.m_los_input.Clear_Threshold > this.m_los_input.Trigger_Threshold)
            {
                this.m_los_input.Clear_Threshold = this.m_los_input.Trigger_Threshold;
            }
        }

        if (e.PropertyName == Si538xLOSClockConfig.Clear_Threshold_Key)
        {
            // This adjustment applies only to 1 Hz clocks, compared exactly against 1.0.
            if (m_los_input.Clock.Frequency_Double == 1d)
            {
                // When the current validation time does not exceed the clear threshold, takes the
                // first value in the order EnumUtils.GetValues yields whose time does; if none
                // exceeds it, the validation time stays as it was.
                if (m_los_input.Validation_Time_In_Seconds() <= m_los_input.Clear_Threshold)
                {
                    foreach (Si538xLOSValidationTime val_time in EnumUtils.GetValues<Si538xLOSValidationTime>())
                    {
                        if (this.m_los_input.Validation_Time_In_Seconds(val_time) > this.m_los_input.Clear_Threshold)
                        {
                            this.m_los_input.Validation_Time = val_time;
                            break;
                        }
                    }
                }
            }
        }
    });
        // Runs after every property change, not just threshold changes, so toggling Enable or
        // Auto_Set updates the row.
        Update_Enabled();
    }

    private void Update_Enabled()
    {
        // Threshold and validation-time controls are editable only while LOS is enabled and
        // auto-set is off; the auto-set checkbox is editable only for Input-mode clocks.
        UIUtils.Set_Enabled(m_los_input.Enable && !m_los_input.Auto_Set, this.TheValidationTimeComboBox, this.TheTriggerThresholdSpinEdit, this.TheClearThresholdSpinEdit);
        UIUtils.Set_Enabled(m_los_input.Clock.Mode == ClockConfigMode.Input, this.TheAutoSetCheckEdit);
    }

    /// <summary>
    /// When enabled, limits the spin edit to Threshold_Range for the given type in 0.001 steps and
    /// binds it to key. Otherwise it unbinds, collapses the range to 0, and leaves a null value
    /// shown as "N/A", which Disable_When_Value_Is_Null turns into a disabled control.
    /// </summary>
    private void Src_Bind_Spin_Edit(Si538xLOSClockConfig.ThresholdType type, SpinEditControl spin_edit, string key, bool enabled)
    {
        if (enabled)
        {
            RangeDouble range = m_los_input.Threshold_Range(type);
            spin_edit.Minimum = range.Min;
            spin_edit.Maximum = range.Max;
            spin_edit.Decimal_Places = 3;
            spin_edit.Increment = 0.001;
            spin_edit.Bind(m_los_input, key);
        }
        else
        {
            spin_edit.Unbind();
            spin_edit.Disable_When_Value_Is_Null = true;
            spin_edit.Null_Text = "N/A";
            spin_edit.Minimum = spin_edit.Maximum = 0d;
            spin_edit.Value = null;
        }
    }
    }
}
