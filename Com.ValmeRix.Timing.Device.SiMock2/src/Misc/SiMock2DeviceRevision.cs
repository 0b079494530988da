/*
 * SiMock2 device revisions; A is the only one and the default.
 */
using System;

namespace Com.ValmeRix.Timing.Device.SiMock2.Misc
{
    [Serializable]
    public enum SiMock2DeviceRevision { A }
}
