using System;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum PTPTimezone
    {
        /// <summary>
        /// Timezone handling choice.
        /// </summary>
        None,
        TZ,
        DST
    }
}
