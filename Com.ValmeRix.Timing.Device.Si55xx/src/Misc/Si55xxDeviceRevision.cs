/*
 * Device revisions; XML writes A as A_B0 and Z as A, so a stored A reads back as Z.
 */
using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    [Serializable()]
    public enum Si55xxDeviceRevision
    {
        /// <summary>
        /// Unknown is -1, so a zero-initialised field reads as A, not as Unknown.
        /// </summary>
        Unknown = -1,         

        [A.DFL("Engineering Sample (B0)")]
        [A.YT("Die revB0 (Engineering Sample)")]
        [XmlEnum(Name = "A_B0")]
        A = 0,

        [A.YT("Die revA0 (Engineering Sample)")]
        [A.DFL("Engineering Sample (A0)")]

        Y = 24,

        [A.DFL("Engineering Sample (A1)")]
        [A.YT("Die revA1 (Engineering Sample)")]
        [XmlEnum(Name = "A")]
        Z = 25,
    }
}
