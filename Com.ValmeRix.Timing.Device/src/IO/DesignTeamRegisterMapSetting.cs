/*
 * One register map setting, with its ID, bit width, whether it can be modified, its reset, part
 * and plan values, and notes.
 */
using System;

namespace Com.ValmeRix.Timing.Device.IO
{
    [Serializable]
    public class DesignTeamRegisterMapSetting
    {
        public string ID { get; set; }
        public int Num_Bits { get; set; }
        public bool Can_Modify { get; set; } // can be modified

        public ulong Reset_Value { get; set; }
        public ulong Part_Value { get; set; }

        public ulong Plan_Value { get; set; }
        public string Notes { get; set; }
    }
}
