/*
 * Provides the SiMock2 versions of the generic design profile list and design profile. The list
 * starts with an empty scope dictionary. It creates each profile design as a new SiMock2Design
 * that takes the owning design's Part_ID, creates blank profiles, and adds nothing to the base
 * sync step.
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
    public class SiMock2DesignProfiles : DesignProfiles<SiMock2Design, SiMock2DesignProfile, SiMock2MultiprofileFunction>
    {
        public SiMock2DesignProfiles() { }
        public SiMock2DesignProfiles(SiMock2Design design)
            : base(design)
        {
            // no function has a scope yet; a saved design's Post_Deserialize wires up this list
            Scope = new Com.ValmeRix.Timing.Device.Misc.MultiprofileScopeDictionary<SiMock2MultiprofileFunction>();
        }

        /// <summary>
        /// Empty override, so syncing a profile design does nothing beyond whatever the base class
        /// does itself.
        /// </summary>
        protected override void Perform_Sync(SiMock2Design profile_design)
        {
            // do nothing
        }

        protected override SiMock2Design Create_Profile_Design()
        {
            // Only Part_ID is taken from the owning Design; every other setting of the new design
            // comes from its own construction.
            return new SiMock2Design(Design.Part_ID);
        }

        /// <summary>
        /// Returns a blank profile for the base class to fill in.
        /// </summary>
        protected override SiMock2DesignProfile Create_Profile()
        {
            return new SiMock2DesignProfile();
        }
    }

    [Serializable()]
    public class SiMock2DesignProfile : DesignProfile<SiMock2Design, SiMock2DesignProfiles>
    {
        /// <summary>
        /// Adds no members; it gives the generic profile classes a profile type specific to
        /// SiMock2.
        /// </summary>
        public SiMock2DesignProfile() { }
    }
}
