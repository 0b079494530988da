using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    /// <summary>
    /// Identifier for package technology
    /// </summary>
    [Serializable()]
    public enum Si55xxPackageID
    {
        /// <summary>
        /// Package is 72-QFN
        /// </summary>
        QFN72,

        /// <summary>
        /// Package is 120-QFN
        /// </summary>
        QFN120,

        // The clock-inputs view's names (values of their own).
        QFN,
        PCB,
    }
}
