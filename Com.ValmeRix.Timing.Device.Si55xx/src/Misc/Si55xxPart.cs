using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan;
using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    /// <summary>
    /// Description of all Si55xx part types.
    /// </summary>
    public class Si55xxPart : Part
    {
        public Si55xxPart() 
        { 
            Family_ID = PartFamilyID.Si55xx;
        }

        /// <summary>
        /// This is defined only to ensure that this object's inputs are not 
        /// accessed mistakenly. Some dependencies require the inputs to be 
        /// incomplete, but for most logic, the inputs will need to be perfectly
        /// described. In the case, please use Inputs2 instead.
        /// </summary>
        public override ClockInputList Inputs
        {
            get
            {
                return null;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Fixed at 6, which matches the QFN72 list in Inputs2 but not the eight entries listed for
        /// QFN120.
        /// </summary>
        public override int Num_Inputs { get { return 6; } }

        /// <summary>
        /// Channel is the first argument and Pin the second. In each package two channels share one
        /// pin. For QFN72 these are channels 4/5 on pin 2 and 6/7 on pin 3; channels 1 and 3 are
        /// absent.
        /// </summary>
        public Si55xxInputInfo[] Inputs2(Si55xxPackageID package)
        {
            switch (package)
            {
                case Si55xxPackageID.QFN72:
                    return new[] {
                        new Si55xxInputInfo(0, 0),
                        new Si55xxInputInfo(2, 1),
                        new Si55xxInputInfo(4, 2),
                        new Si55xxInputInfo(5, 2),
                        new Si55xxInputInfo(6, 3),
                        new Si55xxInputInfo(7, 3)
                    };
                case Si55xxPackageID.QFN120:
                    return new[] {
                        new Si55xxInputInfo(0, 0),
                        new Si55xxInputInfo(1, 1),
                        new Si55xxInputInfo(2, 2),
                        new Si55xxInputInfo(3, 3),
                        new Si55xxInputInfo(4, 4),
                        new Si55xxInputInfo(5, 4),
                        new Si55xxInputInfo(6, 5),
                        new Si55xxInputInfo(7, 5)
                    };
                default: throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Regmap and Gen_ID are copied by hand after Base_Clone. Firmware_Releases is not copied
        /// here.
        /// </summary>
        internal Si55xxPart Copy()
        {
            var p = (Si55xxPart)Base_Clone();
            p.Regmap = Regmap;
            p.Gen_ID = Gen_ID;
            return p;
        }

        public Si55xxRegmapVariant Regmap;
        public Si55xxGenerationID Gen_ID;
        public Si55xxFirmwareRelease[] Firmware_Releases;
    }
}
