/*
 * Adds a ReasonCode to the base unrealizable-plan exception, so a catch site can read Reason
 * instead of parsing the message text.
 */
using Com.ValmeRix.Timing.Device.FrequencyPlan;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
    public class FrequencyPlanUnrealizableViaNAndRSearchException : FrequencyPlanUnrealizableException
    {
        
        public enum ReasonCode
        {
            LowFracNRequired,
            MultipleUnrelatedHighFrequencyOutputs,
            MultiSynthResolutionLimitReached
        }

        public readonly ReasonCode Reason;

        /// <summary>
        /// The base builds the message from fmt and args, and reason is stored unchanged.
        /// </summary>
        public FrequencyPlanUnrealizableViaNAndRSearchException( ReasonCode reason, string fmt, params object[] args )
            :base( fmt, args )
        {
            Reason = reason;
        }

    }
}
