/*
 * Writes an Si533x design to the embedded DUT in three ordered steps: the design's pre-write hook,
 * the write itself, and then its post-write hook, each receiving the same DUT.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Numerics;

namespace Com.ValmeRix.Timing.Device.Si533x.IO
{
    using T = Si533xEmbeddedDUTDriver;

    internal class Si533xEmbeddedDUTDriver : EmbeddedDUTDriver
    {
        public Si533xEmbeddedDUTDriver(IDUT dut)
            : base(dut)
        {
        }

        public override void Write_Design(ISingleDeviceDesign design)
        {
            // Both casts throw InvalidCastException before anything is written if the design is
            // not an Si533xDesign or the driver's DUT is not an Si533xDUT.
            var si533x_design = (Si533xDesign)design;
            var dut = (Si533xDUT)DUT;

            si533x_design.Before_DUT_Write(dut);
            si533x_design.Write(dut);
            si533x_design.After_DUT_Write(dut);
        }
    }
}
