/*
 * Describes a part of the Si533x family. It fixes the family ID at construction and reports input
 * and output counts for the Si5335, Si5355 and Si5356 while deferring to the base Part for other
 * IDs. Design-import support is decided by membership of the part's ID in the design importer's
 * supported list.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    public class Si533xPart : Part
    {
        /// <summary>
        /// Family_ID is set here, so every instance reports the Si533x family whatever its ID.
        /// </summary>
        public Si533xPart()
        {
            this.Family_ID = PartFamilyID.Si533x;
        }

        public override bool Supports_Design_Import => Si533xDesignImporter.Supported_Part_IDs.Contains(base.ID);

        public override string Import_Source => base.Name + " Design File";

        public override string Import_Source_Long => base.Name + " EVB GUI Project (.ibf or .ifpx) or Tiny Tuner (.tty) File";

        /// <summary>
        /// Si5335 has 1 input and Si5355 and Si5356 have 2; any other ID uses the base count.
        /// </summary>
        public override int Num_Inputs
        {
            get
            {
                switch (this.ID)
                {
                    case PartID.Si5335:
                        return 1;
                    case PartID.Si5355:
                    case PartID.Si5356:
                        return 2;
                    default:
                        return base.Num_Inputs;
                }
            }
        }

        /// <summary>
        /// Si5335 has 4 outputs and Si5355 and Si5356 have 8; any other ID uses the base count.
        /// </summary>
        public override int Num_Outputs
        {
            get
            {
                switch (this.ID)
                {
                    case PartID.Si5335:
                        return 4;
                    case PartID.Si5355:
                    case PartID.Si5356:
                        return 8;
                    default:
                        return base.Num_Outputs;
                }
            }
        }

        /// <summary>
        /// The cast assumes Base_Clone returns an Si533xPart; any other Part type would cause an
        /// InvalidCastException.
        /// </summary>
        internal Si533xPart CloneForInternalUseOnly() => (Si533xPart)this.Base_Clone();
    }
}
