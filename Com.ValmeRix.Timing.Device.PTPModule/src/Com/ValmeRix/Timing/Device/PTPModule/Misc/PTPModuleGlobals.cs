using System;

namespace Com.ValmeRix.Timing.Device.PTPModule.Misc
{
    public static class PTPModuleGlobals
    {
        /// <summary>
        /// All PTP module parts, keyed by part ID.
        /// </summary>
        public static readonly PTPModulePartDictionary Parts = new PTPModulePartDictionary();
    }
}
