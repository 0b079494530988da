/*
 * Crystal, Onboard_514 and External_Input_Clock: the choices for what drives the input.
 */
namespace Com.ValmeRix.Timing.Device.Si512x.IO
{
    public enum Si512xCEVBInputMode
    {
        Crystal,
        Onboard_514,
        External_Input_Clock
    }
}
