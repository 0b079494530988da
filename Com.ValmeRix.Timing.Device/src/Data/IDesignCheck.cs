/*
 * Declares one check call that returns a DesignCheckResult and takes a flag for ignoring
 * incomplete data entry.
 */
namespace Com.ValmeRix.Timing.Device.Data {
   public interface IDesignCheck {
      DesignCheckResult Check(bool ignore_incomplete_data_entry);
   }
}
