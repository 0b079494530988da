/*
 * Event arguments carrying an address and one data byte for a register read.
 */
using System;

namespace Com.ValmeRix.Timing.Device.IO
{
    public class DUTRegisterReadEventArgs : EventArgs
    {
        public uint Address;
        public byte Data;

        public DUTRegisterReadEventArgs()
            : base()
        {
        }
    }
}
