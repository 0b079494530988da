/*
 * Bundles the SiMock2 design's inputs, outputs, misc settings and profiles into one configuration
 * object. The design constructor registers this object as the design's Config and creates each
 * part bound to the same design. Write sends inputs, outputs and misc settings to the DUT in that
 * order. Check merges the results of those same three parts into one result.
 */
using System;

using Com.ValmeRix.Timing.ApiDef;

using U16 = System.UInt16;
using U8 = System.Byte;
using U32 = System.UInt32;
using I16 = System.Int16;
using I32 = System.Int32;
using I64 = System.Int64;
using F64 = System.Double;
using I8 = System.SByte;
using MUL = System.Numerics.BigInteger;
using MUT = System.Numerics.BigInteger;
using MSC = System.Int64;
using MSU = System.UInt64;
using BOL = System.Boolean;
using STR = System.String;

using The = Com.ValmeRix.Timing.ApiDef.ConstructionHelpers;
using The_Attr = Com.ValmeRix.Timing.ApiDef.ConstructionHelpers_Attribution;

using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;

using Com.ValmeRix.Timing.USBXp.IO;
using Com.ValmeRix.Timing.Controls.IO;
using Com.ValmeRix.Timing.Api.Data;
using Com.ValmeRix.Timing.Api;
using Com.ValmeRix.Timing.Device.SiMock2.IO;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock2.Data
{
    [Serializable()]
    public class SiMock2Config : DesignConfig<SiMock2Design, SiMock2ClockInputConfigList, SiMock2ClockOutputConfigList>
    {
        public static STR Profiles_Key;

        public SiMock2Config() { }

        public SiMock2Config(SiMock2Design design)
            : base(design)
        {
            // Design.Config is assigned before any of the parts are constructed, so the design
            // already refers to this object while they are built.
            design.Config = this;
            this.Inputs = new SiMock2ClockInputConfigList(design);
            this.Outputs = new SiMock2ClockOutputConfigList(design);
            this.Misc = new SiMock2MiscConfig(design);
            this.Profiles = new SiMock2DesignProfiles(design);
        }

        public static readonly STR Misc_Key = "Misc";

        public SiMock2MiscConfig Misc
        {
            get { return SLZ_Prop<SiMock2MiscConfig>(Misc_Key); }
            set { OLZ_Prop(Misc_Key, value); }
        }

        public SiMock2DesignProfiles Profiles
        {
            get { return SLZ_Prop<SiMock2DesignProfiles>("Profiles"); }
            set { TLZ_Prop("Profiles", value); }
        }

        /// <summary>
        /// Profiles are not written; the DUT receives only the inputs, the outputs and the misc
        /// settings.
        /// </summary>
        public void Write(SiMock2EasyDUT edut)
        {
            this.Inputs.Write(edut);
            this.Outputs.Write(edut);
            this.Misc.Write(edut);
        }

        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult result = new DesignCheckResult();
            // The flag is passed on to each of the three parts, and Profiles take no part in this
            // check.
            result.Add(ignore_incomplete_data_entry, this.Inputs, this.Outputs, this.Misc);
            return result;
        }
    }
}
