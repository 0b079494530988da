using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using System;
namespace A {
    public static class NTZ {
        public static void WZ(this ISingleDeviceDesignWithPlan design, string path, ASZ.WSZ kind = ASZ.WSZ.WZ) {
            // Works on a clone, so the caller's design keeps its own ID and grade. The cast throws
            // if the design is not ICloneable.
            ISingleDeviceDesignWithPlan copy = (ISingleDeviceDesignWithPlan)((ICloneable)design).Clone();
            copy.OPN_ID = ESZ.ZZ(1433);
            copy.OPN_Grade = null;

            ASZ report = new ASZ(copy, kind);
            report.KZ(path);
        }
    }
}
