/*
 * Adds the design, parent, index and pin value setters that the read-only profile lacks, plus a
 * deserializing flag.
 */
namespace Com.ValmeRix.Timing.Device.Data {
   public interface IDesignProfileHelper : IDesignProfile {
      void Set_Design(ISingleDeviceDesignWithPlan design, DesignProfileAdjustmentType adjust_type);
      void Set_Parent(IDesignProfiles parent);
      void Set_Index(int profile_i);
      void Set_Pin_Value(int pin_value);
      bool Is_Deserializing { get; set; }
   }
}
