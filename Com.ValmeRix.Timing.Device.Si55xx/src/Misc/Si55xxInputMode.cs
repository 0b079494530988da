/*
 * Input mode with fixed codes: Differential is 0 and CMOS is 1.
 */
namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    public enum Si55xxInputMode
    {
        Differential = 0,
        CMOS = 1,
    }
}
