/*
 * Wraps one Si512x power estimate in a one-element array and hands it to the generic
 * estimated-power set base class.
 */
using Com.ValmeRix.Timing.Device.Misc;
namespace Com.ValmeRix.Timing.Device.Si512x.Misc {
    public class Si512xEstimatedPowerSet:EstimatedPowerSet<Si512xEstimatedPower> {
        public Si512xEstimatedPowerSet(Si512xEstimatedPower estimate):base(new Si512xEstimatedPower[] { estimate }) {
        }
    }
}
