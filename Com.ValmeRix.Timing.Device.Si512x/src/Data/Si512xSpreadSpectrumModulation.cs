/*
 * Maps each spread-spectrum modulation type to a string through a switch. Center_Spread_High gives
 * Down_Spread, Center_Spread_Mid gives Center_Spread and Center_Spread_Low gives
 * Power_spectrum_Modulation.
 */
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.Misc;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
    public static class Si512xSpreadSpectrumModulation
    {
        public static string Modulation_Type_To_String(Si512xSpreadSpectrumModulationType type)
        {
            switch (type)
            {
                case Si512xSpreadSpectrumModulationType.Center_Spread_High: return R.Strings.Down_Spread;
                case Si512xSpreadSpectrumModulationType.Center_Spread_Mid: return R.Strings.Center_Spread;
                case Si512xSpreadSpectrumModulationType.Center_Spread_Low: return R.Strings.Power_spectrum_Modulation;
                // Reached only by a value outside the three named members, such as a cast integer,
                // and yields Triangular_Type.
                default: return R.Strings.Triangular_Type;
            }
        }
    }
}
