/*
 * Adds creation of profiles and profile designs, adjustment after import or creation, and a public
 * OnPropertyChanged that any holder can call.
 */
namespace Com.ValmeRix.Timing.Device.Data {
   public interface IDesignProfilesHelper : IDesignProfiles {
      ISingleDeviceDesignWithPlan Create_Profile_Design();
      IDesignProfile Create_Profile();
      void Adjust_Design_After_Import_Or_Creation(ISingleDeviceDesignWithPlan profile_design, DesignProfileAdjustmentType adjust_type);
      void OnPropertyChanged(string property);
   }
}
