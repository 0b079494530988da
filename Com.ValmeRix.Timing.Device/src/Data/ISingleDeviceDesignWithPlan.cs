using System;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Data {
   /// <summary>
   /// A single-device design that can carry a frequency plan and a power estimate. It raises
   /// property-change notifications and can be cloned and disposed.
   /// </summary>
   public interface ISingleDeviceDesignWithPlan: ISingleDeviceDesign, A.IValidatable, A.IWeakPropertyChanged, System.ComponentModel.INotifyPropertyChanged, ICloneable, IDisposable {

      event EventHandler<FreqPlanNeedsCalcEventArgs> FreqPlanNeedsCalc; // Alert user of changes to the design that will cause frequency plan to no longer match the design
      /// <summary>
      /// Raised once a plan has been computed. It is the counterpart of FreqPlanNeedsCalc, which
      /// signals that the plan no longer matches the design.
      /// </summary>
      event EventHandler FreqPlanCalculated;

      /// <summary>
      /// The layout version of the design's data, which loading a design sets (the design debugger
      /// passes over its change notices). Its values are not stated: none is set here.
      /// </summary>
      string Current_Layout_Version { get; }

      // To calculate the frequency plan
      void Compute_Freq_Plan();

      // The frequency plan itself
      IFreqPlan Plan { get; set; }

      // To avoid calculating entire plan for just a UI update. This is set each time plan update is called
      FreqPlanStateSummary Plan_Summary { get; }

      // Does the instance have a non-null planner
      bool Has_Planner { get; }

      // Does the instance have a non-null plan and has a complete plan
      bool Has_Plan { get; }

      // Does this design have overrides
      bool Has_Frequency_Plan_Overrides { get; }

      /// <summary>
      /// Whether Planner_Config overrides apply to this design at all. Has_Frequency_Plan_Overrides
      /// reports whether any are actually set.
      /// </summary>
      bool Supports_Frequency_Plan_Overrides { get; }

      // Override configurations for which planner will use
      IFreqPlannerConfig Planner_Config { get; }

      // Determines if design is ready to calculate plan
      bool Is_Ready_To_Calculate_Plan();

      // Stringized output of all elements that web site & workbench need to make a unique profile key
      string ToPlanRelatedString();

      // Writes all registers, including those that follow the plan (pll offset optimization, etc.)
      void Write(IDUT dut, DesignWriteOptions opts);

      // Writes registers affected by changes to the design that might cause the plan to need recalculation
      void Write_Plan_Related_Only(IDUT dut, DesignWriteOptions opts);
      /// <summary>
      /// Same as above, with no DesignWriteOptions given.
      /// </summary>
      void Write_Plan_Related_Only(IDUT dut);

      // Returns a registers only data structure that represents the design
      void Write(IOfflineDUT edut, DesignWriteOptions opts);

      // Writes registers affected by changes to the design that might cause the plan to need recalculation
      void Write_Plan_Related_Only(IOfflineDUT edut, DesignWriteOptions opts);
      /// <summary>
      /// Same as above, with no DesignWriteOptions given.
      /// </summary>
      void Write_Plan_Related_Only(IOfflineDUT edut);

      // Indicates that a config change is forcing recalc of the plan
      bool Plan_Needs_Calc_Due_To_Config_Change { get; }

      // Indicates that a recalc of the plan is required when online.
      bool Plan_Needs_Calc_Due_To_Missing_Or_Version_Mismatch { get; }

      /// <summary>
      /// True when the design gives the planner neither inputs nor outputs to plan from.
      /// </summary>
      bool Has_No_Freq_Plan_Inputs_And_Outputs {get; }

      /*
       * Estimated Power
       */
      // In order to save here, it must be supported in the implementing class.
      EstimatedPowerPrefs Power_Est_Assumptions { get; set; }

      // Only null if Power_Est_Assumptions is null
      IEstimatedPowerHelper Power_Helper { get; }

      /// <summary>
      /// Raised when a power-related value outside the plan changes. PowerCalculated follows a
      /// finished power computation.
      /// </summary>
      event EventHandler<PowerRelatedNonPlanUpdatedEventArgs> PowerRelatedNonPlanUpdated;
      event EventHandler<EventArgs> PowerCalculated;

      // Computes power consumption, getting and setting the Nominal on the class
      void Compute_Power();

      // Computes power consumption with the given options
      EstimatedPower Compute_Power(EstimatedPowerOpts opts);

      /*
       * Evaluating Expressions
       */
      FrequencyInputsExpressionEvaluator Freq_Expression_Evaluator {get; }

      /*
       * Crosstalk
       */
      // Returns a string saying what the part says about crosstalk and number of outputs, or null for no DRC needed
      string Crosstalk_DRC_Footnote();

      /*
       * Construction/Deserialization
       */
      bool Is_Deserializing {get; }
      /// <summary>
      /// Covers construction as well as deserialization, while Is_Deserializing covers only the
      /// latter.
      /// </summary>
      bool Is_Constructing_Or_Deserializing {get; }

      /// <summary>
      /// Raises FreqPlanNeedsCalc. The reason text and args follow the format-string pattern.
      /// </summary>
      void OnFreqPlanNeedsCalc(string reason, params object[] args);
      /// <summary>
      /// Raises FreqPlanCalculated.
      /// </summary>
      void OnFreqPlanCalculated();

		bool Computing_Frequency_Plan { get; set; } // Keeps tracks if UI is computing freq plan

      bool Ignore_Plan { get; }  // By default false, can be set by other software, like Workbench, to preven this design from calculating freq plan
   }

    /// <summary>
    /// Does not extend ISingleDeviceDesignWithPlan, so callers must cast to this interface to reach
    /// the flag below.
    /// </summary>
    public interface ISingleDeviceDesignWithPlanInternal {

        /*
         * This is a kludge to support creating a solver in order to get default values for the list of config
         * variables. Static class variables would be better, but we are keeping compatibility
         * on exiting device assembly's for now. The software might notice that we're in this
         * mode and do something special.
         */
        int Creating_Solver_To_Fetch_Planner_Config_Defaults { get; set; }
    }
}
