/*
 * Ordered list of setting overrides. It can deep-copy itself, compare with another list in order,
 * and count the overrides that reach a PTE export for a given NVM type.
 */
using System;
using System.Xml.Serialization;
using System.Linq;

using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.IO
{
    [Serializable]    
    public class DUTSettingOverrideList : PelsaRel<DUTSettingOverride>, ICloneable
    {
        public DUTSettingOverrideList()
            : base()
        {
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public int Num_In_PTE_Export(IDUTRegisterMap reg_map, NVMType nvm_type)
        {

            // Counts items whose target is not EVB, whose name exists in reg_map and whose setting
            // has the given NVM type. The && checks Has_Setting first, so unknown names never
            // reach the indexer.
            return this.Count((item) =>
            {
                return ((item.Target != DUTSettingOverrideTarget.EVB) && (reg_map.Has_Setting(item.Name)) && reg_map[item.Name].NVM_Type == nvm_type);
            });
        }
        public void Add(string eng_setting_name, ulong value, DUTSettingOverrideTarget target)
        {
            Add(new DUTSettingOverride(eng_setting_name, value, target));
        }

        public DUTSettingOverrideList Clone()
        {
            // Each override is cloned, so editing the copy leaves this list's items unchanged.
            DUTSettingOverrideList res = new DUTSettingOverrideList();

            foreach (DUTSettingOverride o in this)
            {
                res.Add(o.Clone());
            }

            return res;
        }

        /// <summary>
        /// The comparison depends on order: the same overrides in a different order give false.
        /// Each pair is compared with Equals, which compares their ToString text.
        /// </summary>
        public bool IsEqual(DUTSettingOverrideList other)
        {
            if((other == null) || (other.Count != this.Count))
            {
                return false;
            }

            for (int i = 0; i < Count; i++)
            {
                if (false == other[i].Equals(this[i]))
                {
                    return false;
                }
            }

            return true;
        }




        /// <summary>The overrides themselves (the Si5332 utilities' name for the list).</summary>
        [XmlIgnore]
        public System.Collections.Generic.IEnumerable<DUTSettingOverride> Items { get { return this; } }
    }



}
