/*
 * Hosts the settings for a PLL whose loop is handled by the 1 pps MCU firmware. Bind takes the
 * design's FW1pps config, attaches the bandwidth combo, holdover controls and labels to it, and
 * puts the part name into the product text. While the control is loaded, it listens for
 * locked-feature changes and rebinds the bandwidth combo each time one fires.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
    /// <summary>
    /// Interaction logic for Si5383MCULoopConfigControl.xaml
    /// </summary>
    public partial class Si5383MCULoopConfigControl : UserControl
    {
        /// <summary>
        /// Set by Bind, and read again by Bind_Combo_Box whenever a locked-feature change triggers
        /// a rebind.
        /// </summary>
        Si538xFirmware1ppsMCUConfig MCU_Config;
        public Si5383MCULoopConfigControl ()
        {
            InitializeComponent ();
            // TimingAPI.LockedFeatureEnableChanged is static, so the handler is added on Loaded
            // and removed on Unloaded; otherwise the static event would keep an unloaded control
            // alive.
            Loaded += This_Loaded;
            Unloaded += This_Unloaded;
        }
        private void This_Loaded (object sender, RoutedEventArgs e)
        {
            TimingAPI.LockedFeatureEnableChanged += TimingAPI_LockedFeatureEnableChanged;
        }
        private void This_Unloaded (object sender, RoutedEventArgs e)
        {
            TimingAPI.LockedFeatureEnableChanged -= TimingAPI_LockedFeatureEnableChanged;
        }
        private void TimingAPI_LockedFeatureEnableChanged (object sender, TimingAPI.LockedFeatureEnableChangedEventArgs e)
        {
            // Rebinding reads Bandwidth_Values again, so the combo shows the value list that holds
            // after the change.
            Bind_Combo_Box ();
        }
        /// <summary>
        /// Bind to a design.
        /// </summary>
        /// <param name="design">design of Si538x.</param>
        public void Bind (Si538xDesign design)
        {
            MCU_Config = design.Config.FW1pps;

            // MCU_Config must be set first because Bind_Combo_Box reads it.
            Bind_Combo_Box ();

            m_NumericWithUnitsLabel_Loop_BW_Actual.Bind (MCU_Config, Si538xFirmware1ppsMCUConfig.Bandwidth_Actual_Key);
            // Both radio buttons use the same HoldoverModeExit property, each with its own
            // exit-mode value.
            m_Radio_Btn_Hard.Bind (MCU_Config, "HoldoverModeExit", Si538xFirmware1ppsMCUConfig.HoldoverExitMode.Hard);
            m_Radio_Btn_Soft.Bind (MCU_Config, "HoldoverModeExit", Si538xFirmware1ppsMCUConfig.HoldoverExitMode.Soft);
            m_Si538xHoldoverControl.Bind (MCU_Config);
            m_Spin_Edit_Holdover_Time.Bind (MCU_Config, "HoldoverTimeMs");
            m_NumericWithUnitsLabel_Si538xHoldoverSettleTimeSec.Bind (MCU_Config, "HoldoverSettleTimeSec");
            // The placeholder is replaced in the text itself, so after the first call no "$Part"
            // is left and later Bind calls leave the text unchanged.
            TextBlock_Si538xProduct_Family.Text = TextBlock_Si538xProduct_Family.Text.Replace ("$Part", design.Part_Name);
        }
        private void Bind_Combo_Box ()
        {
            m_FormattedDoubleComboEditControl.Bind (MCU_Config, Si538xFirmware1ppsMCUConfig.Bandwidth_Key, Si538xFirmware1ppsMCUConfig.Bandwidth_Values);
        }
    }
}
