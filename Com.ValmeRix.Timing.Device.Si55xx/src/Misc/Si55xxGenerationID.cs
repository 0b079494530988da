using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    /// <summary>
    /// Row identifier denoting which metadata generation
    /// </summary>
    [Serializable()]
    public enum Si55xxGenerationID
    {
        /// <summary>
        /// Not set.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Unknown is 0, so a row that is never set reads as Unknown.
        /// </summary>
        First = 1
    }
}
