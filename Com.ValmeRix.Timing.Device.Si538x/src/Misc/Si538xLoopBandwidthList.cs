/*
 * A list of loop bandwidth entries; the count constructor pre-fills it with that many null slots,
 * e.g. count 3 adds three nulls.
 */
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public class Si538xLoopBandwidthList : List<Si538xLoopBandwidth>
    {
        public Si538xLoopBandwidthList():base()
        {
        }

        public Si538xLoopBandwidthList(int count):base()
        {
            for(int i=1;i<=count;i++)
                this.Add(null);
        }
    }
}
