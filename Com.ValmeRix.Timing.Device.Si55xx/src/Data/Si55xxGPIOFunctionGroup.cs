/*
 * Twelve GPIO function groups, declared in order from INTR through OE.
 */
namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    public enum Si55xxGPIOFunctionGroup
    {
        INTR, LOL, HOFR, LOS, OOF, DCO, SYNC, FORCE_HOFR, INSEL, IN_FAIL, PHASE, OE
    }
}
