using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable()]
    public enum Si55xxClockSwitchMode
    {
        /// <summary>
        /// The attribute text is the label shown for each mode; enum names are what get serialized,
        /// so renaming a member changes saved files.
        /// </summary>
        [A.YT("Phase Buildout")]
        PhaseBuildout,
        [A.YT("Phase Pull-In")]
        PhasePullIn,
        // The clock-switch view's modes (values of their own).
        AUTO,
        MANUAL
    }
}
