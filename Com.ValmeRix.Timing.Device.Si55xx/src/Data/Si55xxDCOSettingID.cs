/*
 * Selects which DCO quantity is addressed: numerator, denominator or step word.
 */
namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    public enum Si55xxDCOSettingID
    {
        Numerator,
        Denominator,
        StepWord,
    }
}
