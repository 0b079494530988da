/*
 * Builds the pairing choices for one clock output's pair configuration. These are fixed radio
 * buttons for none, dedicated DCLK and dedicated 1PPS, a hint text that matches the pairing mode,
 * and a panel of partner radio buttons. Each partner button's Checked handler writes Mode and the
 * partner's name straight into the config. Bind clears the partner panel before filling it, so a
 * second call rebuilds the choices rather than appending to them.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Linq;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public partial class JESD204ClockControl
    {
        public JESD204ClockControl()
        {
            InitializeComponent();
        }

        private IClockPairConfig config;

        #region Accessors
        private ISingleDeviceDesign Design { get { return config.Design; } }
        #endregion

        #region Bind
        public void Bind(IClockPairConfig config)
        {
            this.config = config;
            IDesignMeta meta = config.Design.Meta;

            this.x_None.Bind(config, "Mode", ClockPairMode.None);
            this.x_DedicatedJ.Bind(config, "Mode", ClockPairMode.DCLK);

            // The dedicated-DCLK option appears only if the part supports JESD204 pairing and this
            // config is not limited to 1PPS. It stays visible but disabled when the clock cannot
            // do JESD.
            x_DedicatedJ.SetVisible(meta.Supports_JESD204_Output_Pairing && config.Config_Mode != ClockPairConfigMode.One_PPS_Only);
            x_DedicatedJ.IsEnabled = config.Supports_JESD;

            x_Dedicated1PPS.Bind(config, "Mode", ClockPairMode.SYSCLK);
            x_Dedicated1PPS.SetVisible(meta.Supports_1PPS_Output_Pairing && config.Config_Mode != ClockPairConfigMode.JESD204_Only);
            x_Dedicated1PPS.IsEnabled = config.Supports_SYSCLK_1PPS;

            // The case is chosen by part support and config mode. For example, a part supporting
            // both pairings with a JESD204_Only config gets the DCLK-only text. A Both config on a
            // part lacking 1PPS pairing matches no case and throws.
            if (meta.Supports_JESD204_Output_Pairing && meta.Supports_1PPS_Output_Pairing && config.Config_Mode == ClockPairConfigMode.Both)
                x_SharedText.Text = "Pair DCLK with any other DCLK or share SYSCLK (or another selected clock) with another SYSCLK (or another selected clock).";
            else if (meta.Supports_JESD204_Output_Pairing && config.Config_Mode == ClockPairConfigMode.JESD204_Only)
                x_SharedText.Text = "Pair DCLK with any other DCLK.";
            else if (meta.Supports_1PPS_Output_Pairing && config.Config_Mode == ClockPairConfigMode.One_PPS_Only)
                x_SharedText.Text = "Share SYSCLK (or any other selected clock) with another SYSCLK (or another selected clock).";
            else
                throw new Exception("Unexpected condition A");


            UIUtils.Clear_Children(x_PartnersPanel);

            // Union drops duplicates, so a clock that is both a DCLK and a SYSCLK is visited once
            // yet can receive both buttons below. The clock being configured is skipped.
            foreach (var clock in ClockPairUtil.DCLKs(Design).Union(ClockPairUtil.SYSCLKs(Design)))
                if (clock != this.config.Clock)
                {
                    RadioButtonWithTextWrap button = null;
                    bool other = config.Parent_Supported(clock);

                    // IsChecked is set before Checked is subscribed, so marking the current
                    // partner during the build does not write back into the config.
                    if (clock.JESD204?.Is_DCLK ?? false)
                        if (this.config.Config_Mode != ClockPairConfigMode.One_PPS_Only)
                        {
                            button = new RadioButtonWithTextWrap() { Text1 = "Pair with DCLK " + clock.Name };
                            button.IsEnabled = this.config.Supports_JESD && other;
                            if (this.config.Mode == ClockPairMode.SYSREF && this.config.DCLK_Name == clock.Name)
                                button.IsChecked = true;
                            button.Checked += (s, e) => { this.config.Mode = ClockPairMode.SYSREF; this.config.DCLK_Name = clock.Name; };
                            x_PartnersPanel.Children.Add(button);
                        }

                    // Per-SYSCLK 1PPS buttons are created only when 1PPS is not a single group.
                    // Otherwise one shared button is added after the loop.
                    if (!this.config.One_PPS_Is_Single_Group)
                        if (clock.One_PPS?.Is_SYSCLK ?? false)
                            if (this.config.Config_Mode != ClockPairConfigMode.JESD204_Only)
                            {
                                button = new RadioButtonWithTextWrap() { Text1 = "Share 1PPS with SYSCLK " + clock.Name };
                                button.IsEnabled = this.config.Supports_SYSCLK_1PPS && other;
                                if (this.config.Mode == ClockPairMode.OnePPS)
                                    if (this.config.SYSCLK_Name == clock.Name)
                                        button.IsChecked = true;
                                button.Checked += (s, e) => { this.config.Mode = ClockPairMode.OnePPS; this.config.SYSCLK_Name = clock.Name; };
                                x_PartnersPanel.Children.Add(button);
                            }
                }

            // This button sets only Mode and leaves SYSCLK_Name untouched, because in a single
            // group no individual partner is picked.
            if (this.config.One_PPS_Is_Single_Group)
                if (this.config.Config_Mode != ClockPairConfigMode.JESD204_Only)
                {
                    RadioButtonWithTextWrap button = new RadioButtonWithTextWrap() { Text1 = "Share 1PPS with any other 1PPS" };
                    button.IsEnabled = this.config.Supports_SYSCLK_1PPS;
                    if (this.config.Mode == ClockPairMode.OnePPS)
                        button.IsChecked = true;
                    button.Checked += (s, e) => { this.config.Mode = ClockPairMode.OnePPS; };
                    x_PartnersPanel.Children.Add(button);
                }
        }
        #endregion
    }
}
