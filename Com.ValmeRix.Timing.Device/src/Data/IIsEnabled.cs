/*
 * Exposes one read-only flag telling whether the object is enabled.
 */
namespace Com.ValmeRix.Timing.Device.Data {
   public interface IIsEnabled {
      bool Is_Enabled { get; }
   }
}
