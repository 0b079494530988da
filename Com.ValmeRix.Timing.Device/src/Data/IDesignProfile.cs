/*
 * Read-only view of one profile: its parent collection, its design, index, number and pin value;
 * only Enable is settable.
 */
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface IDesignProfile : INotifyPropertyChanged {
      IDesignProfiles Parent { get; }
      ISingleDeviceDesignWithPlan Design { get; }
      bool Enable { get; set; }
      int Index { get; }
      int Number { get; }
      int Pin_Value { get; }
   }
}
