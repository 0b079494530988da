/*
 * Exception whose parameterless constructor always supplies one fixed message saying the design is
 * not ready for frequency plan calculation.
 */
using System;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
    public class DesignNotReadyToCalculateFrequencyPlanException : Exception
    {
        public DesignNotReadyToCalculateFrequencyPlanException() : base("Design not ready to calculate frequency plan!") { }
    }
}
