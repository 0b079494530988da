using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.SiMock1.Data;
using Com.ValmeRix.Timing.Device.SiMock1.IO;
using System;

namespace Com.ValmeRix.Timing.Device.SiMock1.Data
{
    /// <summary>
    /// Custom implementation for the <see cref="SiMock1Design"/> of <see cref="DesignConfig{D, IL, OL}"/>. It holds a <see cref="SiMock1ClockInputConfigList"/>
    /// of inputs, a <see cref="SiMock1ClockOutputConfigList"/> of outputs, and a <see cref="SiMock1MiscConfig"/> which stores miscellaneous content.
    /// </summary>
    [ Serializable]
    public class SiMock1Config : DesignConfig<SiMock1Design, SiMock1ClockInputConfigList, SiMock1ClockOutputConfigList>
    {

        public SiMock1Config() : base()
        { }

        /// <summary>
        /// The design is pointed at this config before the child lists are built, so they see a
        /// design that already has its config.
        /// </summary>
        public SiMock1Config(SiMock1Design design) : base(design)
        {
            design.Config = this;
            this.Inputs = new SiMock1ClockInputConfigList(design);
            this.Outputs = new SiMock1ClockOutputConfigList(design);
            this.Misc = new SiMock1MiscConfig(design);
        }

        public static readonly String Misc_Key = "Misc";

        public SiMock1MiscConfig Misc
        {
            get { return Get<SiMock1MiscConfig>(Misc_Key); }
            // Stored as a child entry, unlike plain values, so the misc settings sit under this
            // config.
            set { Set_Child(Misc_Key, value); }
        }

        /// <summary>
        /// Order of writes to the test interface: inputs, then outputs, then misc.
        /// </summary>
        public void Write(SiMock1EasyDUT edut)
        {
            this.Inputs.Write(edut);
            this.Outputs.Write(edut);
            this.Misc.Write(edut);
        }

        public override DesignCheckResult Check(Boolean ignore_incomplete_data_entry)
        {
            var rv = new DesignCheckResult();
            // Inputs, outputs and misc are each checked with the same flag, and their results are
            // merged into one.
            rv.Add(ignore_incomplete_data_entry, this.Inputs, this.Outputs, this.Misc);
            return rv;
        }
    }
}
