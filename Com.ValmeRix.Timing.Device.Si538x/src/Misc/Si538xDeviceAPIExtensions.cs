using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>
    /// Switching a board's DUT off after a job (the DUT analyzer's end).
    /// </summary>
    public static class Si538xDeviceAPIExtensions
    {
        /// <summary>
        /// Powers the DUT down, where the board switches the DUT's power (the field programmer).
        /// </summary>
        public static void Power_Down(this IDeviceAPI api)
        {
            if ((api as IDUTEVBDeviceAPI)?.EVB is IFieldProgrammer fp) fp.Set_DUT_Power(false);
        }

        /// <summary>
        /// Switches the board's DUT supplies off, where the board has regulators (the EEVB).
        /// </summary>
        public static void Power_Supply_Off(this IDeviceAPI api)
        {
            if ((api as IDUTEVBDeviceAPI)?.EVB is ISi538xEEVB eevb) eevb.Set_Voltage_Regulators_Enable(false);
        }
    }
}
