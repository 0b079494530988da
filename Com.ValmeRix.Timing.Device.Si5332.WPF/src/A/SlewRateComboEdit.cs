using System;
using Com.ValmeRix.Timing.Device.Si5332.Data;

namespace A
{
    internal partial class SlewRateComboEdit
    {
        /// <summary>
        /// Binds the combo to the format's slew rate, every rate offered.
        /// </summary>
        private void XR(Si5332ClockOutputFormat format)
        {
            Bind(format, Si5332ClockOutputFormat.Slew_Rate_Key, (Si5332ClockOutputFormatSlewRate[])Enum.GetValues(typeof(Si5332ClockOutputFormatSlewRate)));
        }
    }
}
