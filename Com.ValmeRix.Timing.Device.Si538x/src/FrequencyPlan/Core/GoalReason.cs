namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
    /// <summary>
    /// Why an enhanced static delay is computed for a clock (Si538xFreqPlan.Compute_Enhanced_Static_Delay_For_Clock):
    /// to equalize the I/O delay (the adjusted VCO periods round up) or because its PFD shift differs from the
    /// controlling DCLK's (they round down).
    /// </summary>
    public enum GoalReason
    {
        Equalize_IO_Delay,
        Different_PFD_Shift_Than_Controlling_DCLK
    }
}
