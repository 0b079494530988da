/*
 * A PelsaRel list of TimingApplicationID values, created empty or from the IDs given.
 */
using Com.ValmeRix.Timing.Misc;
namespace Com.ValmeRix.Timing.Device.Misc {
    public class TimingApplicationIDList : PelsaRel<TimingApplicationID> {
        public TimingApplicationIDList() { }

        public TimingApplicationIDList(params TimingApplicationID[] ids) : base(ids) { }
    }

}
