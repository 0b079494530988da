/*
 * Describes per-part capabilities of an Si533x design by reading the design's Part_ID and
 * answering fixed questions from it. These questions cover I2C support, whether the part holds
 * several profiles, divider counts and the supported export formats. Si533xProfileList reads
 * Is_Multiprofile to decide how many profiles to create. Divider_Names builds its list from
 * Max_Num_N_Dividers, so any part that the divider switch rejects also fails there.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Si533x.Data
{
    public class Si533xDesignMeta : DesignMeta<Si533xDesign, Si533xConfig, Si533xClockInputConfig, Si533xClockOutputConfig, FixedPLLID, DummyDesignProfiles>
    {
        public Si533xDesignMeta(Si533xDesign design) : base(design) { }

        public bool Supports_I2C
        {
            get
            {
                // Only Si5338 and Si5368 report I2C support; every other part ID gives false.
                if (Design.Part_ID != PartID.Si5338) return Design.Part_ID == PartID.Si5368;
                return true;
            }
        }

        public bool Is_Multiprofile
        {
            get
            {
                return Design.Part_ID == PartID.Si5334 || Design.Part_ID == PartID.Si5366;
            }
        }

        public int Max_Num_N_Dividers
        {
            get
            {
                // Both case groups return 4, so every accepted part reports four N dividers. Any
                // part outside the five listed IDs throws instead of returning a count.
                switch (Design.Part_ID)
                {
                    case PartID.Si5332:
                    case PartID.Si5338:
                    case PartID.Si5368:
                        return 4;

                    case PartID.Si5334:
                    case PartID.Si5366:
                        return 4;

                    default:
                        throw new Exception("Invalid part");
                }
            }
        }

        public int Max_Num_R_Dividers
        {
            get
            {
                switch (Design.Part_ID)
                {
                    case PartID.Si5332:
                    case PartID.Si5338:
                    case PartID.Si5368:
                        return 4;

                    case PartID.Si5334:
                    case PartID.Si5366:
                        return 4;

                    default:
                        throw new Exception("Invalid part");
                }
            }
        }

        private List<DividerName> NDividerNames;

        /// <summary>
        /// The list is built lazily on the first read and cached. For four dividers it holds
        /// N0..N3, as DividerName("N", 0) through ("N", 3). Later changes to Part_ID do not rebuild
        /// it.
        /// </summary>
        public List<DividerName> Divider_Names
        {
            get
            {
                if (NDividerNames == null)
                {
                    NDividerNames = new List<DividerName>();
                    for (int i = 0; i < Max_Num_N_Dividers; i++)
                    {
                        NDividerNames.Add(new DividerName("N", i));
                    }
                }
                return NDividerNames;
            }
        }

        /// <summary>
        /// Only the RAW and CSV export IDs are reported as supported; every other ID returns false.
        /// </summary>
        public override bool Supports_Export(StandardExportID id)
        {
            switch (id)
            {
                case StandardExportID.RAW:
                case StandardExportID.CSV:
                    return true;
            }
            return false;
        }
    }
}
