using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan {
   /// <summary>
   /// One entry of a design's output divider array. Several outputs can share it, and they are
   /// identified by Fid.
   /// </summary>
   public interface IOutputDivider {

      // Which index in the output divider array for this divider
      int Index { get; }

      // Configured divide for this divider
      RationalFraction Value { get; }

      // Fid for this divider - Identifies outputs that use this particular divider
      RationalFraction Fid { get; }

      // Returns all outputs associated to this divider
      IEnumerable<IDesignClockOutputConfig> Outputs { get; }

      // Returns all outputs indexes associated to this divider
      int[] Output_Indexes {get;}

      // Indicates if any output is using this divider
      bool Is_Used { get; }

      // Indicates if the output divider is locked to a specific value by the user
      bool Is_Manually_Assigned { get; }

      // Which design is this output divider associated with
      ISingleDeviceDesignWithPlan Design { get; }

      // Default name of the divider, based on it's index
      string Base_Name { get; }

      // Current name of the divider, based on it's index and the suffix from the design. Will be Base_Name + Design.Project_Settings.Output_Divider_Suffix
      string Name { get; }

      /// <summary>
      /// Reorders the outputs attached to this divider.
      /// </summary>
      void Sort_Outputs();

      /// <summary>
      /// Sets Design and Index from the loaded design and its position i. Call it after
      /// deserializing and before using Outputs or Name.
      /// </summary>
      void Post_Deserialize(ISingleDeviceDesignWithPlan design, int i);

      // Isolates the subset of data in an FDDV that we'll use to find a previous pll value
      DividerName Key(); 
   }
}
