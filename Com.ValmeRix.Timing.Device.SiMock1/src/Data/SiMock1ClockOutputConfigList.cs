/*
 * Keeps the SiMock1 design's list of clock outputs, creating each entry through Default from the
 * design and the given index and name.
 */
using Com.ValmeRix.Timing.Core.Extensions;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.Data;
using Com.ValmeRix.Timing.Device.SiMock1.IO;
using System;

namespace Com.ValmeRix.Timing.Device.SiMock1.Data
{
    /// <summary>
    /// A list of <see cref="SiMock1ClockOutputConfig"/> instances. It aggregates all available clocks configured under its design.</summary>
    [ Serializable]
    public class SiMock1ClockOutputConfigList : DesignClockOutputConfigList<SiMock1ClockOutputConfig, SiMock1Design>
    {
        public SiMock1ClockOutputConfigList() : base() { }

        public SiMock1ClockOutputConfigList(SiMock1Design design) : base(design) { }

        public void Write(SiMock1EasyDUT edut)
        {
            // The comment line goes out before any output so this section is labelled in the
            // writer's result. Each output then writes its own mode, in list order.
            edut.Write_Comment("~~~~~ OUTPUTS ~~~~~");
            this.Items.ForEach(x => x.Write(edut));
            
        }

        protected override SiMock1ClockOutputConfig Default(Int32 index, String clock_name)
        {
            return new SiMock1ClockOutputConfig(Design, index, clock_name);
        }
    }
}
