/*
 * Gives SiMock2 designs their per-part counts of O and N dividers and a cached list of divider
 * names built from those counts. Si5656 and Si5332A_SiMock have 5 O and 2 N dividers; Si5657 and
 * Si5332B_SiMock have 3 and 1.
 */
using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock2.Data
{
    public class SiMock2DesignMeta : DesignMeta<SiMock2Design, SiMock2Config, SiMock2ClockInputConfig, SiMock2ClockOutputConfig, FixedPLLID, DummyDesignProfiles>
    {
        public SiMock2DesignMeta(SiMock2Design design) : base(design) {}

        /// <summary>
        /// Any other Part_ID throws, as does Max_Num_O_Dividers.
        /// </summary>
        public int Max_Num_N_Dividers
        {
            get
            {
                switch (Design.Part_ID)
                {
                    // The part list names the twelve-output part Si5332A_SiMock and the six-output
                    // part Si5332B_SiMock.
                    case PartID.Si5656: case PartID.Si5332A_SiMock: return 2;
                    case PartID.Si5657: case PartID.Si5332B_SiMock: return 1;
                    default:
                        throw new Exception("Invalid Part ID.  This needs to be fixed.");
                }

            }
        }

        public int Max_Num_O_Dividers
        {
            get
            {
                switch (Design.Part_ID)
                {
                    case PartID.Si5656: case PartID.Si5332A_SiMock: return 5;
                    case PartID.Si5657: case PartID.Si5332B_SiMock: return 3;
                    default:
                        throw new Exception("Invalid Part ID.  This needs to be fixed.");
                }

            }
        }

        /// <summary>
        /// Built once per meta: all O dividers, then all N; for Si5657 that is O 0 to 2, then N 0.
        /// A later Part_ID change does not rebuild it, and if a count throws, the empty list is
        /// already stored and returned on later reads.
        /// </summary>
        List<DividerName> Divider_Names_cached_value;
        public List<DividerName> Divider_Names
        {
            get
            {
                if (Divider_Names_cached_value == null)
                {
                    Divider_Names_cached_value = new List<DividerName>();
                    for (int i = 0; i < Max_Num_O_Dividers; ++i)
                    {
                        Divider_Names_cached_value.Add(new DividerName("O", i));
                    }
                    for (int i = 0; i < Max_Num_N_Dividers; ++i)
                    {
                        Divider_Names_cached_value.Add(new DividerName("N", i));
                    }
                }

                return Divider_Names_cached_value;
            }
        }

        public override bool Supports_Design_ID { get { return true; } }
    }
}
