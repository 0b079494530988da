/*
 * Placeholder frequency plan that does no work. Check returns a new result with default contents
 * whatever the flag, deserialization and Write do nothing, and the text form is empty. It reports
 * planner version 1 and yields null instead of an offline device object.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
    public class DummyFreqPlan<TDesign> : FreqPlan<TDesign, EstimatedPowerSet, IOfflineDUT>
        where TDesign : ISingleDeviceDesignWithPlan
    {
        public override int Planner_Version { get { return 1; } }

        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            return new DesignCheckResult();
        }

        public override void Post_Deserialize(TDesign design)
        {
            
        }

        public override string ToString(WXK include_protected)
        {
            return "";
        }

        public override void Write(IOfflineDUT edut)
        {
           
        }

        protected override IOfflineDUT Create_Offline_DUT()
        {
            // Returns null, so base-class code that calls this gets no device object.
            return null;
        }


       
    }
}
