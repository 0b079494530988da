/*
 * Chooses the default or one of three COM ports for time-of-day output.
 */
namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    public enum PTPModuleTODOutput
    {
        Default,
        COM1,
        COM2,
        COM3
    }
}
