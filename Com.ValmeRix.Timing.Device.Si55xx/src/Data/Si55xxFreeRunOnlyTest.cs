/*
 * Chooses whether the free-run check spans all available PLLs or only the assigned ones.
 */
namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    public enum Si55xxFreeRunOnlyTest
    {
        IfAllAvailablePLLsAreFreeRun, IfAllAssignedPLLsAreFreeRun
    }
}
