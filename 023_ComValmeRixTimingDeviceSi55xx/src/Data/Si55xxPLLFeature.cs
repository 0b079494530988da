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
        PhaseLOL
    }
}
