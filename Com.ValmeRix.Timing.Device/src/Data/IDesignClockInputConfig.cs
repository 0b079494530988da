namespace Com.ValmeRix.Timing.Device.Data {
   /// <summary>
   /// An input clock of a design; the counterpart of IDesignClockOutputConfig. Everything it has
   /// comes from IClockIndexedConfig: the input list (IDesignClockInputConfigList) hands these out.
   /// </summary>
   public interface IDesignClockInputConfig : IClockIndexedConfig {
   }
}
