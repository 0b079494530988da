/*
 * Joins the clock and frequency contracts and adds a reference to a single-device design.
 */
using A;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface IDesignClockConfig : IClockConfig, IClockFrequency {
      ISingleDeviceDesign Design { get; }
   }
}
