/*
 * Abstract base that makes each subclass create its IDUT through Create_DUT; it holds no state of
 * its own.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using Newtonsoft.Json;
using System.Dynamic;


namespace Com.ValmeRix.Timing.Device.Misc
{
    public abstract class TimingDevice
    {
        public abstract IDUT Create_DUT();
    }
}
