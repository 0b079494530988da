/*
 * Declares a serializable Si512x clock output format that adds nothing to ClockOutputFormat beyond
 * a public parameterless constructor.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Xml.Serialization;
namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
    [Serializable]
    public class Si512xClockOutputFormat : ClockOutputFormat
    {
        public Si512xClockOutputFormat()
        {
        }
    }
}
