/*
 * Keeps the SiMock2 design's miscellaneous settings, which are the user scratch text and its
 * padding. The design constructor sets the padding to StringPadding.Null and then calls
 * Construct2, which attaches the design and replaces a null scratch with an empty string. Write
 * passes the whole object to the DUT. Check reports an error when the scratch is null or longer
 * than 8 characters.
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
    public class SiMock2MiscConfig : SiMock2NotifyPropertyChanged, IDesignCheck, IUserScratchBasedDesignID
    {
        public SiMock2MiscConfig() { }

        public SiMock2MiscConfig(SiMock2Design design)
            : base(design)
        {
            User_Scratch_Padding = StringPadding.Null;
            Construct2(design);
        }

        /// <summary>
        /// Stored under the key defined on SingleDeviceDesign rather than under a key of this
        /// class.
        /// </summary>
        public string User_Scratch
        {
            get { return SLZ_Prop<string>(SingleDeviceDesign.User_Scratch_Key); }
            set { TLZ_Prop(SingleDeviceDesign.User_Scratch_Key, value); }
        }

        public StringPadding User_Scratch_Padding
        {
            get { return SLZ_Prop<StringPadding>(SingleDeviceDesign.User_Scratch_Padding_Key); }
            set { TLZ_Prop(SingleDeviceDesign.User_Scratch_Padding_Key, value); }
        }

        /// <summary>
        /// Fixed at 8, the same limit that Check enforces with its own literal 8.
        /// </summary>
        public int User_Scratch_Length
        {
            get { return 8; }
        }

        public void Write(SiMock2EasyDUT edut)
        {
            // The DUT writer receives this whole object rather than separate values.
            edut.Write_MiscConfigGroup(this);
        }

        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult result = new DesignCheckResult();
            if (User_Scratch == null)
            {
                // Tagged PlanCalc.Undefined; the length test is skipped because there is no text
                // to measure.
                DesignCheckIssue issue = result.Add_Error(PlanCalc.Undefined, "User scratch not defined.");
            }
            else
            {
                // Counts characters: "ABCDEFGH" (8) passes, "ABCDEFGHI" (9) fails, and an empty
                // string passes.
                if (User_Scratch.Length > 8)
                    result.Add_Error(PlanCalc.Undefined, "User scratch content is limited to 8 or fewer characters.");
            }            
            return result;
        }

        /// <summary>
        /// Because of the fixup, a config that passes through here fails Check for a null scratch
        /// only if the scratch is set to null afterwards.
        /// </summary>
        internal void Construct2(SiMock2Design design)
        {
            Design = design;
            // fixup
            if (User_Scratch == null)
                User_Scratch = "";
        }
    }
}
