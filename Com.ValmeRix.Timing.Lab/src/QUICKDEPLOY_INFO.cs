/*
 * Extension methods on ICommonEEVB1 pick an embedded DUT driver by enum value and cast its DUT to
 * the matching type; a driver of another type makes the cast throw InvalidCastException.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si538x.IO;

public static class QUICKDEPLOY_INFO
{
    public static Com.ValmeRix.Timing.Device.Si533x.IO.Si533xDUT Si533xEEVB1(this Com.ValmeRix.Timing.Device.Common1.IO.ICommonEEVB1 eevb1)
    {
        return (Si533xDUT)eevb1.Embedded_DUT_Driver(CommonEEVB1.EmbeddedDUT.Si5338).DUT;
    }

    public static Si538xDUT Si538xEEVB1(this ICommonEEVB1 eevb1)
    {
        return (Si538xDUT)eevb1.Embedded_DUT_Driver(CommonEEVB1.EmbeddedDUT.Si5346).DUT;
    }
}
