using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    /// <summary>
    /// Identifier for the reference mode
    /// </summary>
    [Serializable()]
    public enum Si55xxReferenceModeID
    {
        /// <summary>
        /// Single-reference mode
        /// </summary>
        Single,

        /// <summary>
        /// Dual-reference mode, jitter attenuator reference is REFIN and clock generator reference is XOC
        /// </summary>
        DualReferenceJA,

        /// <summary>
        /// Dual-reference mode, jitter attenuator reference is XOC and clock generator reference is REFIN
        /// </summary>
        DualReferenceCG,

        // The reference-mode view's names (values of their own).
        XO,
        DifferentialXO,
    }
}
