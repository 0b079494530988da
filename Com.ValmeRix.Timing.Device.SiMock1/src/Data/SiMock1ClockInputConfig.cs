/*
 * Holds per-input settings for the SiMock1 design on top of the generic input config. The
 * design-bound constructor sets Name again after the base call, and the input list calls Write on
 * each entry.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.SiMock1.IO;
using System;

namespace Com.ValmeRix.Timing.Device.SiMock1.Data
{
    /// <summary>
    /// Addtional user data to <see cref="DesignClockInputConfig{D}"/> for the <see cref="SiMock1Design"/>. 
    /// </summary>
    [ Serializable]
    public class SiMock1ClockInputConfig : DesignClockInputConfig<SiMock1Design>
    {
        public SiMock1ClockInputConfig() : base() { }

        public SiMock1ClockInputConfig(SiMock1Design design, Int32 index, String name) : base(design, index, name) { this.Name = name; }

        public void Write(SiMock1EasyDUT edut)
        {
        }
    }
}
