/*
 * Describes one clock output's format for this device family. The constructor presets 3.3 V I/O,
 * CMOS mode and a stop-low disabled state. Disabled_State is kept in the base class's keyed
 * setting store under Disabled_State_Key, so it is read and changed like the inherited settings.
 */
using System;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si533x.IO;

namespace Com.ValmeRix.Timing.Device.Si533x.Data
{
    [Serializable]
    public class Si533xClockOutputFormat : ClockOutputFormat
    {
        public static string Disabled_State_Key = ":Disabled_State";

        public Si533xClockOutputFormat()
            : base()
        {
            IO_Voltage = 3.3;
            Mode = OutputModeID.CMOS;
            Disabled_State = Si533xOutputDisabledStateID.StopLow;
        }

        public bool Is_LVCMOS
        {
            get
            {
                // True for exactly these four LVCMOS mode variants; any other mode gives false.
                if (Mode == OutputModeID.LVCMOS || Mode == OutputModeID.LVCMOS_Inverted || Mode == OutputModeID.LVCMOS_Slow || Mode == OutputModeID.LVCMOS_Inv_Slow)
                {
                    return true;
                }

                return false;
            }
        }

        public Si533xOutputDisabledStateID Disabled_State
        {
            get { return Get_Setting<Si533xOutputDisabledStateID>(Disabled_State_Key); }
            set { Setting_Changed(Disabled_State_Key, value); }
        }
    }
}
