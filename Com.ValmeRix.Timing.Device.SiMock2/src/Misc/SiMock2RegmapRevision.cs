/*
 * SiMock2 register-map revisions; A is the only member.
 */
using System;

namespace Com.ValmeRix.Timing.Device.SiMock2.Misc
{
  [Serializable]
  public enum SiMock2RegmapRevision { A }

}
