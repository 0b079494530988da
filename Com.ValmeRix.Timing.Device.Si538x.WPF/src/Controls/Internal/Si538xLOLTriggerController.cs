/*
 * Wires a set of controls, assigned from outside, to one LOL configuration object. Bind stores the
 * config, binds each control to a config property, and subscribes to its property changes. It then
 * computes the clear-threshold choices and the enabled and visible states. Later changes re-run
 * those steps: a new set threshold recomputes the clear choices, and changes to the auto-set or
 * timer-enable flags recompute the states.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>
    /// Non-Control but can't add directly, for some reason.
    /// </summary>
    [DesignTimeVisible(false)]
    public class Si538xLOLTriggerController
    {
        /// <summary>
        /// The owner assigns these before Bind, which uses most of them without null checks. The
        /// controller creates none of them.
        /// </summary>
        public FormattedDoubleComboEditControl Combo_Trigger, Combo_Clear;
        public SiCheckEdit Check_Timer_Enable, Check_Timer_Enable_Auto_Set, Check_Auto_Set, Check_Relaxed_Auto_Set;
        public TextBlockControl Text_Caption;

        /// <summary>
        /// Starts empty so Enable_Disable can turn it into an array without a null check.
        /// </summary>
        public IEnumerable<UIElement> Other_Timer_Enable_Auto_Set_Controls = Enumerable.Empty<UIElement>();

        public UIElement Panel_Clear_Timer_Value;
        /// <summary>
        /// Optional. When it is null, Bind skips all clear-timer setup, including binding
        /// Check_Clear_Timer_Value_Auto_Set.
        /// </summary>
        public SecondsTextEntryControl Clear_Timer_Value;
        public SiCheckEdit Check_Clear_Timer_Value_Auto_Set;

        /// <summary>
        /// Set by Bind. Design and Config_PLL read through it, so they fail if used before Bind.
        /// </summary>
        Si538xLOLConfig Config;
        Si538xDesign Design => Config.Design;
        Si538xPLLConfig Config_PLL => Config.PLL_Config;

        public void Bind(Si538xLOLConfig config)
        {
            Config = config;

            // On Evolution designs the config at index 1 is captioned "LOL". Every other config
            // shows its PLL's name.
            if (Text_Caption != null)
                Text_Caption.Text = Config.Design.Arch_ID == Si538x.Misc.Si538xArchID.Evolution && config.Index == 1 ? "LOL" : config.PLL_Config.Name;

            // Trigger choices leave out thresholds below 1.0. Clear choices are filtered
            // separately against the current set threshold.
            var relevant_values = Config.Threshold_Values.Where(x => x >= 1.0);

            Combo_Trigger.Bind(config, Si538xLOLConfig.Set_Threshold_Key, relevant_values);
            Check_Timer_Enable.Bind(config, Si538xLOLConfig.Timer_Enable_Key);
            Check_Timer_Enable_Auto_Set?.Bind(config, nameof(Si538xLOLConfig.Auto_Set_Clear_Timer_Enable));
            Check_Auto_Set.Bind(config, Si538xLOLConfig.Auto_Set_Thresholds_Key);
            Check_Relaxed_Auto_Set.Bind(config, Si538xLOLConfig.Relaxed_Auto_Set_Thresholds_Key);

            if (Clear_Timer_Value != null)
            {
                Clear_Timer_Value.Max_Decimal_Places = 3;
                Clear_Timer_Value.Min_Value = config.Clear_Timer_Value_Range.Min;
                Clear_Timer_Value.Max_Value = config.Clear_Timer_Value_Range.Max;
                Clear_Timer_Value.Examples = "50 ms, 100 ms, 1 s";
                Clear_Timer_Value.Format_Mode = SecondsTextEntryControl.FormatMode.CommaSeparatedNoSpace;
                Clear_Timer_Value.Description = config.Name;

                Clear_Timer_Value.Bind(config, "Clear_Timer_Value_Seconds");
                Check_Clear_Timer_Value_Auto_Set.Bind(config, nameof(Si538xLOLConfig.Auto_Set_Clear_Timer_Value));
            }

            config.Add_PropertyChanged_Weak_Handler(Config_PropertyValueChanged);

            // The clear choices are computed before the states, then the states are applied from
            // the config as it now stands.
            Set_Clear_Timer_Values();

            Enable_Disable();
        }

        void Config_PropertyValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Si538xLOLConfig.Set_Threshold_Key)
                Set_Clear_Timer_Values();

            // Changes to the relaxed flag or the clear threshold do not trigger a state refresh.
            if (e.PropertyName == Si538xLOLConfig.Auto_Set_Thresholds_Key ||
                e.PropertyName == nameof(Si538xLOLConfig.Auto_Set_Clear_Timer_Enable) ||
                e.PropertyName == nameof(Si538xLOLConfig.Auto_Set_Clear_Timer_Value) ||
                e.PropertyName == Si538xLOLConfig.Timer_Enable_Key)
            {
                Enable_Disable();
            }
        }

        void Set_Clear_Timer_Values()
        {
            // Clear choices are the thresholds no greater than one tenth of the set threshold. If
            // the current clear threshold is not among them, it becomes the second-to-last choice,
            // or the only one. For example, set 30 with values {1,2,3,5,10} gives {1,2,3}; a clear
            // value of 5 then becomes 2. With no choices the clear threshold is left alone.
            var clear_values = Config.Threshold_Values.Where(x => x <= Config.Set_Threshold / 10.0).ToArray();

            Combo_Clear.Bind(Config, Si538xLOLConfig.Clear_Threshold_Key, clear_values);

            if (clear_values.Length > 0 && !clear_values.Contains(Config.Clear_Threshold))
                Config.Clear_Threshold = clear_values.Length == 1 ? clear_values.Last() : clear_values[clear_values.Length - 2];
        }

        /// <summary>
        /// Hidden removes the row's controls, Disabled shows them but disabled, and Normal enables
        /// them subject to the auto-set flags.
        /// </summary>
        public enum StateID
        {
            Hidden,
            Disabled,
            Normal
        }

        public void Enable_Disable()
        {
            StateID state;

            // The state is Hidden when the PLL lacks the LOL feature or has a 1 Hz input.
            // Otherwise it is Normal if the PLL is used, and Disabled if not.
            if (Design.Meta.Is_PLL_Feature_Available(Si538xPLLFeature.LOL, Config_PLL.Index))
            {
                if (Config_PLL.Has_1Hz_Input)
                    state = StateID.Hidden;
                else
                    if (Config_PLL.Is_Used)
                    state = StateID.Normal;
                else
                    state = StateID.Disabled;
            }
            else
            {
                state = StateID.Hidden;
            }

            UIUtils.Set_Enabled(state == StateID.Normal, Check_Auto_Set, Text_Caption, Check_Timer_Enable, Check_Timer_Enable_Auto_Set);
            // Manual thresholds are editable only while auto-set is off, and the relaxed option
            // only while it is on.
            UIUtils.Set_Enabled(state == StateID.Normal && !Config.Auto_Set_Thresholds, Combo_Clear, Combo_Trigger);
            UIUtils.Set_Enabled(state == StateID.Normal && Config.Auto_Set_Thresholds, Check_Relaxed_Auto_Set);
            // This second call on Check_Timer_Enable overrides the first. It also disables the box
            // when auto-set of timer enable is both on and supported.
            UIUtils.Set_Enabled(state == StateID.Normal && (!Config.Auto_Set_Clear_Timer_Enable || !Config.Supports_Auto_Set_Clear_Timer_Enable), Check_Timer_Enable);

            UIUtils.Set_Visible(state != StateID.Hidden, Check_Auto_Set, Check_Relaxed_Auto_Set, Text_Caption, Combo_Clear, Combo_Trigger, Check_Timer_Enable, Check_Timer_Enable_Auto_Set);

            // The clear-timer panel needs advanced mode and an enabled clear timer. The entry's
            // enabled state ignores the row state and follows only its own auto-set flag.
            UIUtils.Set_Visible(state != StateID.Hidden && Design.Meta.Enable_Advanced_Wireless && Config.Clear_Timer_Enable, Panel_Clear_Timer_Value);
            UIUtils.Set_Enabled(!Config.Auto_Set_Clear_Timer_Value, Clear_Timer_Value);

            // This runs after the general visibility call, so designs without support hide this
            // checkbox even in Normal state.
            if (!Config.Supports_Auto_Set_Clear_Timer_Enable)
                Check_Timer_Enable_Auto_Set.SetVisible(false);

            UIUtils.Set_Visible(Config.Supports_Auto_Set_Clear_Timer_Enable, Other_Timer_Enable_Auto_Set_Controls.ToArray());
        }

        /// <summary>
        /// Hides the main row controls without changing any state. The auto-set timer checkbox and
        /// the clear-timer panel are left alone, and a later Enable_Disable, for example on a
        /// property change, can show everything again.
        /// </summary>
        public void Hide_All()
        {
            UIUtils.Set_Visible(false, new UIElement[] { Check_Auto_Set, Check_Relaxed_Auto_Set, Text_Caption, Combo_Clear, Combo_Trigger, Check_Timer_Enable });
        }
    }
}
