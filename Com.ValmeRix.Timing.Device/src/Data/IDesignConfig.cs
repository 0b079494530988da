/*
 * Holds a design's input and output clock lists, the multiprofile switch and its profiles, and
 * takes part in design checks and validation.
 */
using A;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface IDesignConfig : MAL, ICollectionNotifier, IWeakPropertyChanged, IDesignCheck, IValidatable {
      IDesignClockInputConfigList Inputs { get; }
      IDesignClockOutputConfigList Outputs { get; }
      bool Enable_Multiprofile { get; set; } 
      IDesignProfiles Profiles { get; }
   }
}
