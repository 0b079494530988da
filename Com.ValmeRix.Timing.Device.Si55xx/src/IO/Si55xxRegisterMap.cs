using System;
using System.Collections.Generic;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Misc;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    /// <summary>
    /// Register map for one chip variant and regmap revision, loaded from an embedded XML resource
    /// when constructed.
    /// </summary>
    public class Si55xxRegisterMap : DUTRegisterMapWithCustomerNameMap<Si55xxRegmapRevision, Si5500Field, Si55xxRegmapSetting, Si55xxRegmapRegister>
    {
        public readonly Si55xxRegmapVariant Variant;

        public Si55xxRegisterMap(Si55xxRegmapVariant variant, Si55xxRegmapRevision rev)
            : base(rev)
        {
            Variant = variant;
            // The resource name uses the lower-cased variant and the revision, so a variant or
            // revision with no matching XML resource fails here at construction time.
            Load_From_XML_Stream<Si55xxRegmapData>(Helper.Get_Resource_Stream(string.Format("Resources.Si55xx.Si55xx.{0}-REV{1}.xml", variant.ToString().ToLower(), rev)));
        }

        public override PartFamilyID Part_Family_ID { get { return PartFamilyID.Si55xx; } }

        /// <summary>
        /// The extra header is emitted only in engineering mode and must stay paired with the extra
        /// field below, or dump columns would misalign.
        /// </summary>
        public override IEnumerable<string> DUT_Dump_Extra_Headers(LineOutputFormat format, bool eng_mode)
        {
            if (eng_mode)
                yield return A.FNF.ZZ(52788);
        }

        /// <summary>
        /// Reports the lock level of the setting's first register only. Settings spanning registers
        /// with different lock levels show just that first one. First() throws if a setting has no
        /// registers.
        /// </summary>
        public override IEnumerable<string> DUT_Dump_Extra_Fields(Si55xxRegmapSetting setting_info, ulong value, LineOutputFormat format, bool eng_mode)
        {
            if (eng_mode)
                yield return setting_info.Registers.First().Lock_Level.ToString();
        }
        /// <summary>
        /// A setting is left out of a full read if any of its registers falls at an address the
        /// part says to skip, even when its other registers are readable.
        /// </summary>
        public override bool Always_Exclude_Setting_In_Full_DUT_Read(PartID part_id, string setting_id)
        {
            return this[setting_id].Registers.Any(reg => Si55xxUtils.Skip_Register_In_Full_Read(reg.Addr));
        }
        
    }
}
