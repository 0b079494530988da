/*
 * Stores the output mode and IO voltage of a clock output in the key-value store of the
 * NotifyPropertyChanged base, reading and writing each one through GetData and SetData under a
 * public string key. The mode is also offered as long and short text from TimingUtils.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Numerics;


namespace Com.ValmeRix.Timing.Device.Data
{
    [Serializable]
    public class ClockOutputFormat : NotifyPropertyChanged, IClockOutputFormat
    {
        /// <summary>
        /// Other code can read or watch these entries by these key names.
        /// </summary>
        public const string Mode_Key = "Output_Mode";
        public static readonly string IO_Voltage_Key = "IO_Voltage";
        // The keys the Si5332 output format views watch on any format (the Si5332 format stores its
        // impedance and disabled state under these names).
        public static readonly string Impedance_Key = "Impedance";
        public static readonly string Disabled_State_Key = "Disabled_State";
        public static readonly string Diff_Output_Amplitude_Key = "Diff_Output_Amplitude";

        public OutputModeID Mode
        {
            get { return GetData<OutputModeID>(Mode_Key); }
            set { SetData(Mode_Key, value); }
        }

        public string Mode_String
        {
            get
            {
                // Recomputed from Mode on every read, so it has no setter and changes only when
                // Mode does.
                string s = TimingUtils.ToString(Mode);
                return s;
            }
        }

        public string Mode_String_Short
        {
            get
            {
                string s = TimingUtils.ToStringShort(Mode);
                return s;
            }
        }

        public double IO_Voltage
        {
            get { return GetData<double>(IO_Voltage_Key); }
            set { SetData(IO_Voltage_Key, value); }
        }
    }
}
