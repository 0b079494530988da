/*
 * SiMock2 device grades; A is the only member.
 */
using System;

namespace Com.ValmeRix.Timing.Device.SiMock2.Misc
{
    [Serializable]
    public enum SiMock2DeviceGrade { A }
}
