/*
 * Declares an empty public class with no fields or methods.
 */
using Com.ValmeRix.Timing.Device.Si5332.Data;

namespace A
{
    public class PGA
    {
    }
}
