using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
    /// <summary>
    /// The regulator calls as the EEVB panels name their arguments (do_turn_on is the board's
    /// enable_after_set; verify stands where the board takes pause_for_settle_time).
    /// </summary>
    public static class CommonEEVB1RegulatorCalls
    {
        public static void Set_Voltage_Regulator_Level(this ICommonEEVB1 eevb, CommonEEVB1.RegulatorID regulator, CommonEEVB1.RegulatorVoltageID voltage, bool do_turn_on, bool verify)
            => eevb.Set_Voltage_Regulator_Level(regulator, voltage, do_turn_on, verify);

        public static void Set_Voltage_Regulator_Enable(this ICommonEEVB1 eevb, CommonEEVB1.RegulatorID regulator, bool enabled, bool verify)
            => eevb.Set_Voltage_Regulator_Enable(regulator, enabled, verify);
    }
}
