/*
 * GPIO pin kinds, DIGPAD or OD, with the fixed values 0 and 1.
 */
namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    public enum Si55xxGPIOPinType
    {
        DIGPAD = 0,
        OD = 1,
    }
}
