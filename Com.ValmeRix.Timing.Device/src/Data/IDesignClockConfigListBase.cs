/*
 * Base of the clock lists: collection and property change notifications, design checks and
 * validation, counts of enabled and frequency-plan clocks, and a frequency validity flag.
 */
using A;
using Com.ValmeRix.Timing.Device.Misc;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface IDesignClockConfigListBase : INotifyCollectionChanged, IDesignCheck, IValidatable, DNK, INotifyPropertyChanged {
      int Num_Enabled { get; }
      bool Is_Freqs_Valid { get; }
      int Num_Included_In_Freq_Plan { get; }
   }
}
