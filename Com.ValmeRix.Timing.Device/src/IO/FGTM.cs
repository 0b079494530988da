/*
 * Empty public class that declares no fields, methods or behavior.
 */
namespace Com.ValmeRix.Timing.Device.IO
{
    public class FGTM
    {
    }
}
