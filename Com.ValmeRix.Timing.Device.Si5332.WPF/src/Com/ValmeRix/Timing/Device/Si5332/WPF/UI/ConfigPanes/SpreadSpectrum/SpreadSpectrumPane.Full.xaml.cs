/*
 * A pane that edits the spread spectrum settings of one N divider, chosen by name from the
 * design's spread spectrum configurations. Config_HD_WC_PC looks up that config, binds the
 * profiles pane and the control-state radio buttons, and subscribes to config and design changes.
 * Output changes rebuild a text list of the clocks that use the divider and collapse the panels
 * when no output uses it. Config changes decide whether the FSel profile panel shows, based on
 * FSEL and the profiles' directions. Both refresh methods run once after binding.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.UI.ConfigPanes.SpreadSpectrum
{
    /// <summary>
    /// Interaction logic for SpreadSpectrumPane.Full.xaml
    /// </summary>
    partial class SpreadSpectrumPane : UserControl
    {
        /*
         * Mixed mode WC/PC
         */

        Si5332Design _design;
        /// <summary>
        /// The first config whose N_Divider_Name matches; it is null when none matches, and later
        /// code uses it without a check.
        /// </summary>
        Si5332SpreadSpectrumConfig _ss_config;
        /// <summary>
        /// Keeps the two radio buttons and the config's Control_State in step.
        /// </summary>
        RadioButtonWithTextWrapBinder<Si5332SpreadSpectrumControlState> _control_binder;

        public SpreadSpectrumPane()
        {
            InitializeComponent();

            /*
             * Control mode buttons
             */
            _control_binder = new RadioButtonWithTextWrapBinder<Si5332SpreadSpectrumControlState>();
            // Enabled_By_Default_Control selects HD_PC and Disableable_Control selects HD_WC, the
            // state in which a default-enabled choice is offered.
            _control_binder.Add(this.Enabled_By_Default_Control, Si5332SpreadSpectrumControlState.HD_PC);
            _control_binder.Add(this.Disableable_Control, Si5332SpreadSpectrumControlState.HD_WC);
        }

        public void Config_HD_WC_PC(Si5332Design design, string divider_name)
        {
            /*
             * Grab SS settings for our divider
             */
            _design = design;
            _ss_config = _design.Config.Misc.Spread_Spectrum_Configuration.FirstOrDefault(t => t.N_Divider_Name == divider_name);
            this.Profiles_Pane.Bind(_ss_config);

            // Control mode of the pane overall
            _control_binder.Bind(_ss_config, nameof(_ss_config.Control_State));

            _ss_config.Add_PropertyChanged_Weak_Handler(SS_Config_PropertyChanged);
            // The design-level handler reacts only to changes of the outputs.
            _design.Config.Add_PropertyChanged_Weak_Handler(Design_Config_PropertyChanged);

            /*
             * Initialize
             */
            Design_Config_PropertyChanged_Initial();
            // Runs after the meta refresh so that its FSel panel decision overrides the one made
            // by Set_Visibility.
            SS_Config_PropertyChanged_Initial();
        }

        void Design_Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if(args.PropertyName == Si5332Config.Outputs_Key)
            {
                Design_Config_PropertyChanged_Initial();
            }
        }

        void SS_Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Any config property change re-evaluates the FSel panel.
            SS_Config_PropertyChanged_Initial();
        }

        void SS_Config_PropertyChanged_Initial()
        {
            // The first output fed by this divider, or null when there is none.
            Si5332ClockOutputConfig output = _ss_config.Design.Config.Outputs.Items.FirstOrDefault(t => t.Divider.HasValue && t.Divider.Value.Name == _ss_config.N_Divider_Name);

            if(output != null)
            {
                // With FSEL enabled, the panel shows if either profile spreads. For example,
                // Profile1 None and Profile2 Down_Spread gives Visible.
                if(output.Is_FSel_Enabled)                    // Clock has FSEL enabled
                {
                    if( _ss_config.Profile1.Direction != Si5332SpreadSpectrumDirection.None ||
                        _ss_config.Profile2.Direction != Si5332SpreadSpectrumDirection.None)
                    {
                        this.FSel_Profile_Panel.Visibility = Visibility.Visible;
                        return;
                    }
                }
            }
            // Default behavior
            if (_ss_config.Profile1.Direction != Si5332SpreadSpectrumDirection.None)
            {
                // Without FSEL, or without a matching output, only Profile1's direction counts.
                this.FSel_Profile_Panel.Visibility = Visibility.Visible;
            }
            else
            {
                this.FSel_Profile_Panel.Visibility = Visibility.Collapsed;
            }
        }

        void Design_Config_PropertyChanged_Initial()
        {
            //
            // Meta Infomation
            //
            this.Divider.Text = _ss_config.N_Divider_Name;

            // Where is lazy, so the filter is evaluated again by both Any and the loop below.
            IEnumerable<Si5332ClockOutputConfig> outputs = _design.Config.Outputs.Items.Where(t => t.Divider.HasValue && t.Divider.Value.Name == _ss_config.N_Divider_Name);
            // When no output uses the divider, a message replaces the list and both panels
            // collapse.
            if (!outputs.Any())
            {
                Meta_List.Text = "No output uses this divider";
                Set_Visibility(Visibility.Collapsed);
                return;
            }

            Set_Visibility(Visibility.Visible);

            List<string> values = new List<string>();
            foreach (Si5332ClockOutputConfig clk in outputs)
            {
                // OFF outputs are left out, so the list can be empty even though the panels stay
                // visible.
                if (clk.Mode == ClockConfigMode.OFF)
                    continue;

                string str = string.Empty;
                // FSEL outputs list both frequencies, as in "name (f / fsel)"; other outputs list
                // one, as in "name (f)".
                if (clk.Is_FSel_Enabled)
                {
                    str = string.Format(
                        "{0} ({1} / {2})",
                        clk.User_Name,
                        clk.Frequency.ToFreqString(),
                        clk.FSel_Clock.Frequency.ToFreqString());
                }
                else
                {
                    str = string.Format(
                        "{0} ({1})",
                        clk.User_Name,
                        clk.Frequency.ToFreqString());
                }
                values.Add(str);
            }

            Meta_List.Text = string.Join(
                ", ",
                values);
        }

        /// <summary>
        /// Both panels share one visibility; SS_Config_PropertyChanged_Initial later refines the
        /// FSel panel.
        /// </summary>
        void Set_Visibility(Visibility vis)
        {
            FSel_Profile_Panel.Visibility = vis;
            Global_SS_Panel.Visibility = vis;
        }
    }
}
