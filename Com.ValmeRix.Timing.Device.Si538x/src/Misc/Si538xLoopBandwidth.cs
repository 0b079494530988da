/*
 * Holds a requested loop bandwidth, the bandwidth actually achieved and its coefficients. Equality
 * and hashing both compare the formatted ToString text, so two instances match whenever their text
 * is the same.
 */
using System;

using A;
using Com.ValmeRix.Timing.Device.Si538x.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
  [Serializable]
  public class Si538xLoopBandwidth
  {
    public Double Desired_Bandwidth;
    public Double Actual_Bandwidth;
    public Si538xBandwidthCoefficients Coeff = new Si538xBandwidthCoefficients();

    public override Int32 GetHashCode()
    {
      return ToString().GetHashCode();
    }

    public override Boolean Equals(Object obj)
    {
      if (obj == null)
        return false;

      return obj.ToString() == ToString();
    }

    public override String ToString()
    {
      return HYL.GZ(XDF.ZZ(150956), new Object[] { Desired_Bandwidth, Actual_Bandwidth, Coeff });
    }
  }
}
