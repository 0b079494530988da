/*
 * Exception whose message states how many register control settings are available.
 */
using System;



namespace Com.ValmeRix.Timing.Device
{
  public class OutOfFixregsException : Exception
  {
    public OutOfFixregsException(int max_number)
      : base("Only " + max_number.ToString() + " register control settings are available with TimeMachine's current configuration.")
    {
    }
  }
}
