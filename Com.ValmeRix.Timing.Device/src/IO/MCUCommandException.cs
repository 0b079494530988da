/*
 * Exception for a failed MCU command, with an optional inner exception and an error code byte.
 */
using System;


namespace Com.ValmeRix.Timing.Device.IO
{
  public class MCUCommandException : Exception
  {
    #region:    Private data members:

    private byte _MCU_Error_Code;

    #endregion:    Private data members:
    #region:    Constructor(s):

    public MCUCommandException(string message, Exception inner_exception = null) : base(message, inner_exception)
    {
    }

    #endregion:    Constructor(s):

    /// <summary>
    /// Not set by the constructor, so it reads 0 until whoever throws assigns it.
    /// </summary>
    public byte Error_Code 
    { 
      get 
      { 
        return this._MCU_Error_Code; 
      }
      set
      {
        this._MCU_Error_Code = value;
      }
    }
  }
}
