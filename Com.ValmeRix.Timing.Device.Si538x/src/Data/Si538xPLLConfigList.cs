/*
 * Holds one PLL configuration for each PLL of a design's part and lets callers look one up by PLL
 * identifier. The parameterless constructor leaves Design unset until Set_Design assigns it and
 * passes it, with each position, into every config. Writing and design checks go to the configs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using A;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    [VT]
    public class Si538xPLLConfigList : HGL<Si538xPLLConfig>, IDesignCheck
    {

        private Si538xDesign _Design;

        public Si538xPLLConfigList()
        {
        }

        public Si538xPLLConfigList(Si538xDesign design)
        {
            this.Design = design;
            // Each config gets its loop index, so its position in the list is its PLL index, which
            // the identifier indexer relies on.
            for (int i = 0; i < design.Part.Num_PLLs; i++)
            {
                base.Add(new Si538xPLLConfig(design, i));
            }
        }

        public Si538xPLLConfig this[Si538xPLLID id]
        {
            get { 
                // On a single-PLL part, B is answered with A's config.
                if (this.Count == 1) {
                    if (id == Si538xPLLID.B) {
                        return this[Si538xPLLID.A];
                    }
                }
                int l=(int)id;
                // An identifier whose numeric value is not below Count throws, e.g. value 2 when
                // Count is 2.
                if (l >= this.Count) {
                    throw new ArgumentException(XDF.ZZ(105106) + id.ToString() + XDF.ZZ(265072));
                }
                // The int cast selects the base list's positional indexer, so this does not
                // recurse.
                return this[(int)id]; }
        }

        public Si538xDesign Design
        {
            get
            {
                return this._Design;
            }
            private set
            {
                this._Design = value;
            }
        }

        public IEnumerable<Si538xPLLConfig> Assigned_To_Inputs()
        {
            // Evaluated lazily, so it reflects the configs' state when enumerated.
            return from config in this
                   where config.Is_Used && config.Is_Feature_Available(Si538xPLLFeature.InputClockAssignment)
                   select config;
        }

        internal void Set_Design(Si538xDesign design)
        {
            this.Design = design;
            for (int index = 0; index < this.Count; ++index)
                this[index].Assign_Design_To_Config(design, index);
        }

        public void Write(Si538xEasyDUT edut)
        {
            UFL.WZ<Si538xPLLConfig>(this.Items, (Action<Si538xPLLConfig>)(i => i.Write(edut)));
        }

        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            return Com.ValmeRix.Timing.Device.Data.DesignCheckResult.From_Range(ignore_incomplete_data_entry, base.Items.Cast<IDesignCheck>());
        }

    }

}
