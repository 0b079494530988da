/*
 * Names the board types the Mxx settings can describe.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum MxxBoardType
    {
        M88,
        M68,
        M64,
        OPTS,
        W57xOnly,
        Low_Cost_Busybee
    }
}
