/*
 * Subclasses A.MGL; the constructor accepts a design but keeps nothing.
 */
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Misc
{
    public class PTENVMBuilder : A.MGL
    {
        public PTENVMBuilder (ISingleDeviceDesign design)
        {
        }

    }
}
