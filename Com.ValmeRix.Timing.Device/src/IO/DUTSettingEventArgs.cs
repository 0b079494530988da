/*
 * Event arguments pairing a setting with a value; Setting must be assigned before Name is read.
 */
using System;

namespace Com.ValmeRix.Timing.Device.IO
{
    public class DUTSettingEventArgs : EventArgs
    {
        public IRegmapSetting Setting;

        public string Name { get { return Setting.Name; } }

        public ulong Value;

        public DUTSettingEventArgs()
            : base()
        {
        }
    }
}
