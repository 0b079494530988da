/*
 * SiMock2 die revisions; A0 is the only one, returned by every design.
 */
using System;

namespace Com.ValmeRix.Timing.Device.SiMock2.Misc
{
    [Serializable]
    public enum SiMock2DieRevision { A0 }

}
