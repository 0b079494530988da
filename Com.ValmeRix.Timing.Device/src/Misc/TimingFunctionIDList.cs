/*
 * Wraps PelsaRel of TimingFunctionID as a named type, built empty or from the given IDs.
 */
namespace Com.ValmeRix.Timing.Device.Misc {
    using Com.ValmeRix.Timing.Misc;

    public class TimingFunctionIDList : PelsaRel<TimingFunctionID> {
        public TimingFunctionIDList() {
        }

        public TimingFunctionIDList(params TimingFunctionID[] ids) : base(ids) {
        }
    }
}
