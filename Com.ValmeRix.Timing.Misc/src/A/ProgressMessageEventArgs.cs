/*
 * Event data pairing a numeric progress value with a text message.
 */
using System;

namespace A
{
    public class ProgressMessageEventArgs : EventArgs
    {
        public double Value;

        public string Message;
        public ProgressMessageEventArgs()
        {   
        }
    }
}
