namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    public enum Si55xxPLLFeature
    {
        /// <summary>
        /// Features a PLL may or may not support, checked one by one.
        /// </summary>
        InputClockAssignment,     
        PLLConfigure,      
        Holdover,          
        PinBasedInputSelect,
        FrequencyLOL,
        PhaseLOL,
        // The input-selection view's priority order (a feature of its own).
        INPUT_CLK_SEL_ORDER,
    }
}
