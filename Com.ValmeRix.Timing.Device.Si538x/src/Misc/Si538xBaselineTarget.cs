/*
 * A baseline target that also records a processor and shows it in its text form.
 */
using System;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Fmt_XDF = A.XDF;
using VTAttribute = global::A.VTAttribute;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    [Serializable, VT]
    public class Si538xBaselineTarget : BaselineTarget
    {
        public ProcessorID Processor;

        public Si538xBaselineTarget()
            : base() { }

        public override string ToString()
        {
            string r = base.ToString();
            // A processor of None adds nothing to the base text.
            if (Processor != ProcessorID.None) { r += Fmt_XDF.ZZ(128439) + Processor.ToString(); }
            return r;
        }
    }
}
