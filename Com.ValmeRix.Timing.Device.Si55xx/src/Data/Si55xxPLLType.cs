/*
 * None is the zero value, so an unset field of this type reads as None.
 */
namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    public enum Si55xxPLLType
    {
        None,
        Si5347, Si5345
    }
}
