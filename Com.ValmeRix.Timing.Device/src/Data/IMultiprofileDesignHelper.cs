/*
 * Gives a profile design its parent and profile, a post-deserialize step, a frequency-plan
 * calculation governed by an update mode, and plan-summary rebuilding.
 */
using Com.ValmeRix.Timing.Device.FrequencyPlan;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface IMultiprofileDesignHelper {
      void Set_Profile_Info(ISingleDeviceDesignWithPlan parent_design, IDesignProfile profile);
      void Post_Deserialize();
      void Conditionally_Calculate_Freq_Plan(FrequencyPlanUpdateMode freq_plan_update_mode);
      void Recreate_Plan_Summary();
   }
}
