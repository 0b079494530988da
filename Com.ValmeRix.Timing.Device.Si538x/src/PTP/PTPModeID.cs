using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.Si538x.PTP
{
    /// <summary>
    /// Mode ID enum.  To be embedded in firmware and in ClockConnection_Dev200 interface, 
    /// as well as to identify user-selected mode.
    /// </summary>
    [System.Serializable]
    public enum PTPModeID
    {
        //
        //	Note: Enum values used by firmware.
        //
        [Display(Name = "Mode 0: PTP only")]
        Mode0,
        /// <summary>
        /// Firmware reads these values by position, Mode0 being 0, so keep the declaration order
        /// fixed and add new modes at the end.
        /// </summary>
        [Display(Name = "Mode 1: GPS only")]
        Mode1,
        [Display(Name = "Mode 2: GPS primary, PTP secondary")]
        Mode2,
        [Display(Name = "Mode 3: PTP primary, GPS secondary")]
        Mode3,
        [Display(Name = "Mode 4: PTP only, GPS debug")]
        Mode4
    }
}
