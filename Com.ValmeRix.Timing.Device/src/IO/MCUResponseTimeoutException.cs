/*
 * Exception for an MCU response that did not arrive in time, carrying the timeout in milliseconds.
 */
using System;

namespace Com.ValmeRix.Timing.Device.IO
{
  public class MCUResponseTimeoutException : Exception
  {
    public readonly int Timeout_Milliseconds;


    public MCUResponseTimeoutException(int timeout_milliseconds, string message) : base(message)
    {
      this.Timeout_Milliseconds = timeout_milliseconds;
    }
  }
}
