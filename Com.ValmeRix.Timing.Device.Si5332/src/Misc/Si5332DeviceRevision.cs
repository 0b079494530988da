using System;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    // Device revisions will be drawn from Si5330/31
    // Also referenced from Si534x (4 bits instead of 5, minus 1)
    [Serializable]
    public enum Si5332DeviceRevision
    {
        /// <summary>
        /// Unknown and A and B sit far above C and D, so revisions cannot be ordered by value.
        /// </summary>
        Unknown = 100,                  // 0x64        
        A = 0x62,                       // =98          
        B = 0x63,                       // 99           
        C = 0x00,
        D = 0x01,
        // The burner's name for silicon before the listed revisions; its code is not stated.
        Early_Silicon = 101,
    }
}
