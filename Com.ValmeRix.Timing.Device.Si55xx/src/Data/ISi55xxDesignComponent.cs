/*
 * Gives any implementing component read-only access to an Si55xxDesign.
 */
namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    public interface ISi55xxDesignComponent
    {
        Si55xxDesign Design { get; }
    }
}
