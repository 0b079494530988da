/*
 * Exception carrying only a caller-supplied message and adding no data of its own.
 */
using System;

namespace Com.ValmeRix.Timing.Device.IO
{

    public class NACKException : Exception
    {
        public NACKException(string message)
            : base(message)
        {

        }
    }
}
