/*
 * Holds the part ID, C macro and identifier prefixes, and description passed to C code export,
 * with defaults for any left unset.
 */
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.IO
{
    public class CustomerCCodeOptions
    {
        public PartID Part_ID             = PartID.Unknown;
        public string C_Macro_Prefix      = "DUT_";
        public string C_Identifier_Prefix = "dut_";
        public string Part_Description    = "DUT";

        public CustomerCCodeOptions()
        {
        }
    }
}
