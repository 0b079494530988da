/*
 * Code-behind for one PLL's settings panel: Bind points it at a design and PLL index, binds each
 * editor to that PLL's config, then subscribes to config change events. Those events rebind the
 * fastlock and holdover bandwidth combos, which are built from value lists taken from the config,
 * and refresh enabled and visible states through Update_Disabled. The OLPD gain checkbox and combo
 * edit one nullable value and are kept in step by Update_OLPD_Gain_Controls.
 * _disable_update_counter keeps the control's own writes from echoing back through its change
 * handlers. PLL_Config needs Bind to have run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Com.ValmeRix.Timing.Core.DataBinding;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls; // NB: keep here to ensure all xaml gets built correctly
using DevExpress.Xpf.Editors;
using Si538xDeviceRevision = Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xDieRevision;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>
    /// Interaction logic for Si538xPLLControl.xaml
    /// </summary>
    public partial class Si538xPLLControl
    {
        /// <summary>
        /// Together with _pll_index this picks the PLL config. Bind sets both, and PLL_Config reads
        /// them again on every access.
        /// </summary>
        private Si538xDesign _design;
        private int _pll_index;
        /// <summary>
        /// A value above zero makes the handlers return early. It is a counter, not a bool, so
        /// nesting works: Bind takes it to 1, Update_OLPD_Gain_Controls takes it to 2 and back to
        /// 1, and suppression holds until Bind's own decrement.
        /// </summary>
        private int _disable_update_counter;
        /// <summary>
        /// A sticky flag. Update_Disabled sets it once Fine_Hitless_Switching is seen false, and
        /// nothing clears it, not even a later Bind.
        /// </summary>
        private bool _fine_hitless_switching_was_used_and_is_disabled;

        public Si538xPLLControl()
        {
            InitializeComponent();

            // Both bandwidth combos share one caption handler, so the REF discouragement notes
            // appear in both popups.
            Combo_Bandwidth.CustomCaption += Combo_Bandwidth_CustomCaption;
            Combo_Fastlock_Bandwidth.CustomCaption += Combo_Bandwidth_CustomCaption;
            Combo_HO_Ramp_Rate.CustomCaption += Combo_HO_Ramp_Rate_CustomCaption;

            UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged(this, e => Update_Disabled());
        }

        private Si538xPLLConfig PLL_Config
        {
            // This is resolved on each access, so after a rebind it refers to the newly bound PLL.
            get { return _design.Config.PLLs[_pll_index]; }
        }

        private bool Is_REF_DSPLL
        {
            // In the REF architecture the PLL at index 1 is treated as the REF DSPLL. Its loop
            // bandwidth group is disabled and it shows the Nsdiv labels instead of the Mdiv ones.
            get { return (_design.Arch_ID == Si538xArchID.REF && _pll_index == 1); }
        }

        private bool Rev_B0_Or_Higher
        {
            get { return (_design.Die_Revision_For_Write >= Si538xDeviceRevision.B0); }
        }

        public void Bind(Si538xDesign design, int pll_index)
        {
            // Unhooking has to happen before _design and _pll_index change, because PLL_Config is
            // computed from them. Done afterwards, it would detach from the new config and leave
            // the old one still raising events into this control.
            if (_design != null) // If a binding exists, remove the binding first.
            {
                _design.Config.PropertyChanged -= Config_PropertyChanged;
                PLL_Config.PropertyChanged -= PLL_Config_PropertyChanged;
                Combo_Bandwidth.SelectedItemChanged -= Combo_DSPLL_Loop_Bandwidth_SelectedItemChanged;
                Check_OLPD_Gain_Set_For_Me.EditValueChanged -= Check_OLPD_Gain_Set_For_Me_EditValueChanged;
                Combo_OLPD_Gain.SelectedItemChanged -= Combo_OLPD_Gain_SelectedItemChanged;
            }

            _design = design;
            _pll_index = pll_index;

            if (Rev_B0_Or_Higher)
            {
                Check_Hitless_Switching.Content = "FHO Hitless Switching Enabled";
                // The checkbox text and tooltip depend on die revision. The general phase-error
                // note and, when supported, the ZDB note are then appended to whichever text was
                // set.
                HelpTooltip_Hitless_Switching.ToolTip = "When enabled, the PLL will switch from one input to the next without creating a gap or glitch on the output (as compared the more normal behavior of momentarily forcing a PLL into Holdover).  This feature is only supported in Fastlock Holdover mode; Standard Holdover will ignore this setting and always trigger a standard switch to Holdover." + Environment.NewLine + Environment.NewLine +
                                                        "This feature only works under to following circumstances:  The output frequencies of all inputs are either all the same or integer related, the inputs must be running at measured frequencies within the PLL's Pull-In range, and in AutoSelect mode inputs are switched based on Time rather than SmartQual.";
            }
            else
            {
                Check_Hitless_Switching.Content = "Hitless Switching Enabled";
                HelpTooltip_Hitless_Switching.ToolTip = "When enabled, the PLL will switch from one input to the next without creating a gap or glitch on the output (as compared the more normal behavior of momentarily forcing a PLL into Holdover)." + Environment.NewLine + Environment.NewLine +
                                                        "This feature only works under to following circumstances:  The output frequencies of all inputs are either all the same or integer related, and the inputs must be running at measured frequencies within the PLL's Pull-In range.";
            }

            // Always add general info
            HelpTooltip_Hitless_Switching.ToolTip = HelpTooltip_Hitless_Switching.ToolTip?.ToString() + Environment.NewLine + Environment.NewLine +
                                                    "Note that an input will only be selected when hitless switching is enabled, if the phase difference between the new input and the old input falls within the range specified in 'Max Phase Error for Hitless Input Selection'.";

            if (_design.Meta.Supports_ZDB) // Add ZDB info if supported
            {
                HelpTooltip_Hitless_Switching.ToolTip = HelpTooltip_Hitless_Switching.ToolTip?.ToString() + Environment.NewLine + Environment.NewLine +
                                                        "When enabled, this also allows hitless switching between the plls in the device in ZDB mode.";
            }

            // This stays raised until the end of Bind, so the handlers subscribed further down
            // stay inert while the remaining bindings and the initial OLPD sync run.
            _disable_update_counter++;
            // A PLL with no assigned inputs disables the whole control, except for the REF DSPLL.
            IsEnabled = PLL_Config.Inputs.Num_Assigned > 0 || Is_REF_DSPLL;

            GroupBox_DSPLL_Loop_Bandwidth.IsEnabled = !Is_REF_DSPLL;
            UIUtils.Set_Visible(Is_REF_DSPLL, lblNsdivP, lblNsdivQ, lblNsdivQp);
            UIUtils.Set_Visible(!Is_REF_DSPLL, lblMdivN, lblMdivD, lblMdivDp);

            // The literal "/D" in the label is replaced with the output count; for example, with
            // 10 outputs "/D" becomes "10".
            lblMdivN.Text = lblMdivN.Text.Replace(@"/D", _design.Part.Num_Outputs.ToString());  // Make the Mdivisors show the correct number of outputs.

            // Ramp mode and holdover bandwidth exist only from revision B0, so both their panels
            // and their bindings below are gated on it.
            UIUtils.Set_Visible(Rev_B0_Or_Higher, grid_Ramp_Mode, Panel_Holdover_Bandwidth);

            if (Rev_B0_Or_Higher)
            {
                Check_Holdover_Sync_To_Nominal.Bind(PLL_Config, nameof(Si538xPLLConfig.Sync_Holdover_Bandwidth_To_Nominal_Bandwidth));
                Combo_Ramp_Mode.Bind(PLL_Config, nameof(Si538xPLLConfig.Ramp_Mode));
                Check_Holdover_On_Elock_Fault_Only.Bind(PLL_Config, nameof(Si538xPLLConfig.Holdover_On_Elock_Fault_Only));
                Combo_HO_Ramp_Rate.Bind(PLL_Config, nameof(Si538xPLLConfig.Holdover_Exit_Ramp_Rate), Si538xPLLConfig.Ramp_Rates);
                Combo_Holdover_Bandwidth_Actual.Bind(PLL_Config, Si538xPLLConfig.Holdover_Bandwidth_Actual_Key);
            }

            Combo_Bandwidth.Bind(PLL_Config, Si538xPLLConfig.Bandwith_Key, PLL_Config.Bandwidth_Values);
            Combo_Bandwidth_Actual.Bind(PLL_Config, Si538xPLLConfig.Bandwidth_Actual_Key);
            // The fastlock and holdover bandwidth combos are bound through this helper because it
            // runs again on every config change, rebuilding their value lists.
            Re_Bind_AYPF_Stuff();
            Check_Fastlock_Enable.Bind(PLL_Config, nameof(Si538xPLLConfig.Fastlock_Enable));
            Combo_Fastlock_Bandwidth_Actual.Bind(PLL_Config, Si538xPLLConfig.Fastlock_Bandwidth_Actual_Key);
            Check_Hitless_Switching.Bind(PLL_Config, Si538xPLLConfig.Hitless_Switching_Key);
            // Hitless panel visibility is decided only here, at bind time.
            Panel_Hitless_Switching.SetVisible(PLL_Config.Supports_Hitless_Switching);
            Check_Hitless_Switching_Again.Bind(PLL_Config, nameof(Si538xPLLConfig.Hitless_Switching));

            Holdover_Control.Bind(PLL_Config);

            // Enabled states and OLPD controls are synced once before the change events are
            // hooked.
            Update_Disabled();
            Update_OLPD_Gain_Controls();

            _design.Config.PropertyChanged += Config_PropertyChanged;
            PLL_Config.PropertyChanged += PLL_Config_PropertyChanged;
            Combo_Bandwidth.SelectedItemChanged += Combo_DSPLL_Loop_Bandwidth_SelectedItemChanged;
            Check_OLPD_Gain_Set_For_Me.EditValueChanged += Check_OLPD_Gain_Set_For_Me_EditValueChanged;
            Combo_OLPD_Gain.SelectedItemChanged += Combo_OLPD_Gain_SelectedItemChanged;

            Indicator_Fastlock_Enable.Bind(PLL_Config, nameof(Si538xPLLConfig.Fastlock_Enable), new UIElement[] { Check_Fastlock_Enable });
            Indicator_Holdover_Sync_To_Nominal.Bind(PLL_Config, nameof(Si538xPLLConfig.Sync_Holdover_Bandwidth_To_Nominal_Bandwidth), new UIElement[] { Check_Holdover_Sync_To_Nominal });
            Indicator_Hitless_Switching.Bind(PLL_Config, nameof(Si538xPLLConfig.Hitless_Switching), new UIElement[] { Check_Hitless_Switching });
            Indicator_Ramp_Mode.Bind(PLL_Config, nameof(Si538xPLLConfig.Ramp_Mode), new UIElement[] { Combo_Ramp_Mode });

            // Kv is limited to powers of two from 1 to 64.
            Combo_OLPD_Kv.Bind(PLL_Config, nameof(Si538xPLLConfig.OLPD_Kv), new[] { 1, 2, 4, 8, 16, 32, 64 });

            _disable_update_counter--;
        }

        private void TimingAPI_LockedFeatureEnableChanged(object sender, TimingAPI.StateChangedEventArgs e)
        {
            Update_Disabled();
        }

        private void Combo_DSPLL_Loop_Bandwidth_SelectedItemChanged(object sender, EventArgs e)
        {
            if (_disable_update_counter > 0 || _design == null)
                return;

            // Fastlock bandwidth, and from B0 holdover bandwidth too, is kept no lower than the
            // loop bandwidth. Raising Bandwidth to 400 with Fastlock at 100 sets Fastlock to 400,
            // while a Fastlock of 1000 is left alone.
            if (PLL_Config.Fastlock_Bandwidth < PLL_Config.Bandwidth)
                PLL_Config.Fastlock_Bandwidth = PLL_Config.Bandwidth;
            if (Rev_B0_Or_Higher)
            {
                if (PLL_Config.Holdover_Bandwidth < PLL_Config.Bandwidth)
                    PLL_Config.Holdover_Bandwidth = PLL_Config.Bandwidth;
            }
        }

        private void PLL_Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This runs synchronously on the UI thread. Every property change triggers a rebind
            // and refresh, whatever the property was.
            UIUtils.Run_On_UI_Thread_Sync(() =>
                {
                    Re_Bind_AYPF_Stuff();
                    Update_Disabled();

                    // Some controls disables setting OLPD_Gain to null etc, so the following sync has to be here instead of in the property changed event
                    if (e.PropertyName == nameof(Si538xPLLConfig.OLPD_Gain))
                        Update_OLPD_Gain_Controls();
                });
        }

        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // At design level only Fine_Hitless_Switching changes affect this panel.
            if (e.PropertyName == nameof(Si538xConfig.Fine_Hitless_Switching))
                Update_Disabled();
        }

        private void Combo_Bandwidth_CustomCaption(object sender, ComboEditControl<double>.CustomCaptionEventArgs e)
        {
            // Only popup captions are changed, and only once a design is bound.
            if (e.Mode == ComboEditCaptionMode.Popup && _design != null)
            {
                if (_design.Arch_ID == Si538xArchID.REF)
                {
                    // On REF, 0.001 is marked strongly discouraged and 0.1 discouraged. Other
                    // values keep their caption.
                    if (e.Item == .001)
                        e.Caption += " (strongly discouraged)";
                    if (e.Item == .1)
                        e.Caption += " (discouraged)";
                }
            }
        }

        private void Combo_HO_Ramp_Rate_CustomCaption(object sender, ComboEditControl<double>.CustomCaptionEventArgs e)
        {
            // The formatted rate replaces the default caption entirely.
            e.Caption = Si538xPLLConfig.Format_Ramp_Rate(e.Item);
        }

        private void Check_OLPD_Gain_Set_For_Me_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (_disable_update_counter > 0)
                return;

            _disable_update_counter++;
            // Checked means automatic, stored as a null gain. Unchecked makes the combo's current
            // selection the explicit gain.
            PLL_Config.OLPD_Gain = Check_OLPD_Gain_Set_For_Me.IsChecked == true ? null : (int?)Combo_OLPD_Gain.Selection.Item;
            _disable_update_counter--;

            Update_OLPD_Gain_Controls();
        }

        private void Combo_OLPD_Gain_SelectedItemChanged(object sender, EventArgs e)
        {
            if (_disable_update_counter > 0)
                return;

            _disable_update_counter++;
            // Any user selection becomes an explicit gain, which takes the PLL out of automatic
            // mode.
            PLL_Config.OLPD_Gain = (int?)Combo_OLPD_Gain.Selection.Item;
            _disable_update_counter--;

            Update_OLPD_Gain_Controls();
        }

        private void Update_Disabled()
        {
            Combo_Fastlock_Bandwidth.IsEnabled = PLL_Config.Fastlock_Enable;
            // The helper check gives null when Hitless_Switching_Helper is null, and null is not
            // false, so the box is disabled then, as it is when the helper is in use or IO delay
            // is used.
            Check_Hitless_Switching.IsEnabled = !PLL_Config.Is_IO_Delay_Used && PLL_Config.Hitless_Switching_Helper?.Use == false;
            Check_Holdover_On_Elock_Fault_Only.IsEnabled = (PLL_Config.Ramp_Mode != Si538xRampMode.Ramp_Valid);
            // This is updated only while the ramp rate is used; otherwise the text keeps its last
            // value. A null actual rate shows as empty.
            if (PLL_Config.Is_Ramp_Rate_Used)
                Text_Holdover_Exit_Ramp_Rate_Actual.Text = PLL_Config.Holdover_Exit_Ramp_Rate_Actual == null ? "" : PLL_Config.Holdover_Exit_Ramp_Rate_Actual.Rate_Formatted;
            if (PLL_Config.Is_Holdover_Bandwidth_Used)
                Combo_Holdover_Bandwidth.IsEnabled = !PLL_Config.Sync_Holdover_Bandwidth_To_Nominal_Bandwidth;

            // The flag is only ever OR-ed, so it can only go from false to true.
            _fine_hitless_switching_was_used_and_is_disabled |= !PLL_Config.Fine_Hitless_Switching;
            // The panel is shown when fine hitless switching is supported and either it is off
            // now, was ever seen off, or AppearanceLimit is true.
            Panel_Fine_Hitless_Switching.SetVisible(PLL_Config.Supports_Fine_Hitless_Switching && (!PLL_Config.Fine_Hitless_Switching || _fine_hitless_switching_was_used_and_is_disabled || WPFGlobal.AppearanceLimit == true));
            // The gain group is shown under AppearanceLimit, or when the advanced wireless option
            // is shown and Wireless_Unlock_Mode is not Off.
            groupBox_Gain.SetVisible(WPFGlobal.AppearanceLimit || (_design.Meta.Show_Advanced_Wireless_Option && _design.Config.Wireless_Unlock_Mode != Si538xWirelessUnlockMode.Off));

            UIUtils.Set_Visible(PLL_Config.Is_Holdover_Bandwidth_Used, grid_Nom_Holdover, Panel_Nom_Holdover);
            UIUtils.Set_Visible(PLL_Config.Is_Ramp_Rate_Used, Panel_Average_Label, Panel_Average);

            UIUtils.Set_Visible(_design.Meta.Enable_Advanced_Wireless, label_Advanced_Wireless_Kv, Panel_Advanced_Wireless_Kv);
            UIUtils.Set_Visible(WPFGlobal.AppearanceLimit || _design.Meta.Enable_Advanced_Wireless, label_Advanced_Wireless_Gain, Panel_Advanced_Wireless_Gain);
        }

        private void Re_Bind_AYPF_Stuff()
        {
            // Binding again supplies the value lists current at this moment, which can differ
            // after the config changes.
            Combo_Fastlock_Bandwidth.Bind(PLL_Config, Si538xPLLConfig.Fastlock_Bandwidth_Key, PLL_Config.Fastlock_Bandwidth_Values);
            if (Rev_B0_Or_Higher)
            {
                Combo_Holdover_Bandwidth.Bind(PLL_Config, Si538xPLLConfig.Holdover_Bandwidth_Key, PLL_Config.Holdover_Bandwidth_Values);
                Check_Fastlock_Bandwidth_Sync_To_Nominal.Bind(PLL_Config, nameof(Si538xPLLConfig.Sync_Fastlock_Bandwidth_To_Nominal_Bandwidth));
            }
        }

        private void Update_OLPD_Gain_Controls()
        {
            _disable_update_counter++;
            // A null gain means automatic: the box is checked, the combo shows OLPD_Gain_Default
            // and is disabled. The raised counter stops these writes from reaching the handlers;
            // otherwise selecting the default would store it as an explicit gain and leave
            // automatic mode.
            Check_OLPD_Gain_Set_For_Me.IsChecked = PLL_Config.OLPD_Gain == null;
            Combo_OLPD_Gain.Select(PLL_Config.OLPD_Gain ?? PLL_Config.OLPD_Gain_Default);
            Combo_OLPD_Gain.IsEnabled = PLL_Config.OLPD_Gain != null;
            _disable_update_counter--;
        }
    }
}
