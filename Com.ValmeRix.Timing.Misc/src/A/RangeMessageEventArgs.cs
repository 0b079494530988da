/*
 * Event data pairing two numeric values, First and Second, with a text message.
 */
using System;

namespace A
{
    public class RangeMessageEventArgs : EventArgs
    {
        public double First;

        public double Second;

        public string Message;
        public RangeMessageEventArgs()
        {
        }
    }
}
