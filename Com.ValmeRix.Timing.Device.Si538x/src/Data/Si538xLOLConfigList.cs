/*
 * Keeps one loss-of-lock configuration per PLL of the design's part, created in PLL order so that
 * a list index is also a PLL index. Write sends each entry to the device, Check collects the
 * results for each PLL that offers the LOL feature, and Design_Replaced points the list and its
 * entries at a new design.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Free.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    public class Si538xLOLConfigList : SiCollection<Si538xLOLConfig>, IDesignCheck
    {
        private Si538xDesign design;

        // Important when deserializing.
        public Si538xLOLConfigList() { }

        public Si538xLOLConfigList(Si538xDesign design)
        {
            this.design = design;

            // Entry i is built for PLL i, so later loops that index this list by PLL number rely
            // on this order.
            for (int i = 0; i < design.Part.Num_PLLs; i++)
            {
                Add(new Si538xLOLConfig(design, i));
            }
        }

        public void Write(Si538xEasyDUT edut)
        {
            edut.Debug("Si538xLOLConfigList Write()");

            // The bound comes from the device's part rather than from Count, so each PLL index of
            // that part must have an entry here.
            for (int index = 0; index < edut.Part.Num_PLLs; ++index)
            {
                this[index].Write(edut);
            }
        }

        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult check_result = new DesignCheckResult();

            for (int index = 0; index < Count; ++index)
            {
                // PLLs that lack the LOL feature are left out of the result, so their settings are
                // never checked.
                if (!design.Meta.Is_PLL_Feature_Available(Si538xPLLFeature.LOL, index))
                    continue;

                check_result.Add(ignore_incomplete_data_entry, design.Meta.PLL_User_Name(index) + " LOL", this[index]);
            }

            return check_result;
        }

        internal void Design_Replaced(Si538xDesign new_design)
        {
            design = new_design;

            for (int i = 0; i < Count; ++i)
            {
                // The index is passed along so that each entry stays tied to the PLL at its
                // position.
                Items[i].Design_Replaced(new_design, i);
            }
        }

        /// <summary>
        /// Repairs the loaded LOL configurations' master enables against the part's features. The
        /// code states no rule for them, so they stay as loaded.
        /// </summary>
        internal void Check_Master_Feature_Enables(Si538xDesign design) { }
    }
}
