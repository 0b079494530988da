/*
 * Says what an incoming NMEA source is used for, if anything.
 */
namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    public enum PTPNmeaIn
    {
        Ignore,
        Syntonize,
        Holdover
    }
}
