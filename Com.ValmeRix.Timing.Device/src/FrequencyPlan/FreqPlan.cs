using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Linq.Expressions;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Misc;
using A;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan {
   /// <summary>
   /// PlanError differs from NoPlan in that a calculation was attempted and failed. Only
   /// PlanComplete counts as a complete plan.
   /// </summary>
   public enum FreqPlanState {
      NoPlan,
      PlanError,
      PlanComplete
   }
   /// <summary>
   /// Result of one plan calculation, with its versions, timing and error. Design has to be
   /// restored through Post_Deserialize after loading.
   /// </summary>
   public interface IFreqPlan : IDesignCheck {

      ISingleDeviceDesignWithPlan Design { get; set; }

      // The version of the algorithm that was used to generate this plan
      int Algo_Version { get; set; }

      // Provide a string that tells who generated the plan
      string Creator { get; set; }

      // Tell how long it took to generate the results
      TimeSpan Elapsed { get; set; }

      // Provides reason for an error in the plan
      string Error { get; set; }

      // Returns true if the last attempt to compute the frequency plan was successful
      bool Has_Error { get; }

      // The version of the solver for these results
      int Planner_Version {get; }

      // Time stamp -  when it was generated
      DateTime Timestamp { get; set; }

      string ToString(WXK include_protected);

      // Estimated power for this plan
      IEstimatedPowerSet Power { get; }

      // Returns a brief description of the grade of solution found, i.e. Good, Error, etc.
      string ToGradeString(bool for_base_part = false);

      // Sets parameters that indicate that plan calc was successful
      void Plan_Calc_Successful();

      // Sets parameters that indicate that plan calc was unsuccessful
      void Plan_Calc_Unsuccessful();

      // Sets any runtime variables that point back to the design
      void Post_Deserialize(ISingleDeviceDesignWithPlan design);
   }

   /// <summary>
   /// Call Solve, then read Solution. DebugMessage can report progress while the solve runs.
   /// </summary>
   public interface IFreqPlanSolver {
      event EventHandler<FreqPlanSolverDebugMessageEventArgs> DebugMessage;

      // The results that last solve call found
      IFreqPlan Solution {get;}

      void Solve();
   }

   /// <summary>
   /// A solver that can also dump its intermediate groups and quotients through DebugMessage.
   /// </summary>
   public interface IFreqPlanSolverWithDebug : IFreqPlanSolver {
      // Notify Debug Messages
      void OnDebugMessage(string fmt, params object[] args);

      // Recurrsive debug functions ...
      void Debug_Multiple_Group(MultipleGroup group);
      /// <summary>
      /// explain_fmt with explain_args follows the format-string pattern and describes the dump
      /// that follows.
      /// </summary>
      void Debug_Quotients(ClockCommonQuotients quotients, FidSolveOrder order, bool list_clocks, string explain_fmt, params object[] explain_args);
      void Debug_Multiples(MultipleGroupList multiple_groups, bool list_clocks, string explain_fmt, params object[] explain_args);
   }
}
