/*
 * Binds the generic design metadata to this device's design, config, clock input, clock output,
 * PLL ID and profile types, and adds a divider limit that depends on the chosen part.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5302.IO;
using Com.ValmeRix.Timing.Device.Si5302.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using System;

namespace Com.ValmeRix.Timing.Device.Si5302.Data
{

    public class Si5302DesignMeta : DesignMeta<Si5302Design, Si5302Config, Si5302ClockInputConfig, Si5302ClockOutputConfig, FixedPLLID, DummyDesignProfiles>
    {

        public Si5302DesignMeta(Si5302Design design) : base(design) { }

        public int Max_Num_N_Dividers
        {
            get
            {
                // The limit comes from the design's part ID: SI5302C gives 3 N dividers and
                // SI5303C gives 2, while any other part ID falls through to the throw.
                switch (this.Design.Part_ID)
                {
                    case PartID.SI5302C:
                        return 3;
                    case PartID.SI5303C:
                        return 2;
                }
                throw new Exception(WNZ.ZZ(33616));
            }
        }

    }

}
