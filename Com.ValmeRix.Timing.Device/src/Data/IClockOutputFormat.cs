/*
 * Exposes an output's format as long and short mode labels plus an I/O voltage.
 */
namespace Com.ValmeRix.Timing.Device.Data {
   public interface IClockOutputFormat {
      string Mode_String { get; }
      string Mode_String_Short { get; }
      double IO_Voltage { get; }
   }
}
