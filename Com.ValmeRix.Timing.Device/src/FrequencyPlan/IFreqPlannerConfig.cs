using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using A;
using Com.ValmeRix.Timing.Device.FrequencyPlan;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan {
   /// <summary>
   /// How an override value is typed and therefore edited.
   /// </summary>
   public enum FreqPlannerPropertyDataType {
      Frequency,
      Bool,
      Enum,
      NonZeroCount,

      Si538xMinNDivider,
      Si538xMinFracNDivider,
      // Members that callers name, with values of their own.
      Double,
      FreqDouble,
      Int64,
      Integer,
      String,
      UnsignedInteger

   }

   /// <summary>
   /// Per-design planner overrides keyed by string id. Supports tells whether an id is valid before
   /// Override, Set_Frac or Get_Frac_Or_Default is used with it.
   /// </summary>
   public interface IFreqPlannerConfig : INotifyPropertyChanged {

      // Gets a list of overrides that are configured
      IEnumerable<IFreqPlannerPropertyOverride> Overrides { get; }

      // The design that this Planner_Config is a part of
      ISingleDeviceDesignWithPlan Design {get;}

      // Gets a configuration object for a particular override id. When the user interface
      // wants to show information to the user about the override, it should call this method
      // to get the object that holds the information ...
      IFreqPlannerPropertyOverride Override(string id);

      // Gets the design value, or the default value, depending on what is configured in this Planner_Config. This
      // will throw an exception for non-fractional values ...
      RationalFraction Get_Frac_Or_Default(string id);

      // Conveniance function to set the value of a fractional planner config value
      void Set_Frac(string id, RationalFraction value);

      /// <summary>
      /// Removes the override for id, so Get_Frac_Or_Default returns the default for it again.
      /// </summary>
      void Clear(string id);


      // Indicate if there are any overrides
      bool Has_Any();

      // Says if there is an override in place with the given ID
      bool Has(string id);

      // Indicates if an ID is supported by these settings
      bool Supports(string id);

      // Updates the default values to the latest values. This is not a required, or
      // even common operation, but it might be necessary during development.
      void Update_Defaults();

      // Adds any not-yet-existing overrids and updates the values of any existing overrids
      // to the values in 'other'. Does not clear out any existing overrids so it should
      // be used with a another Planner_Config that already has the correct values for non-clocks.
      void Import(IFreqPlannerConfig other);

      // This migrates settings from one set of variables to another one. For example,
      // it maps all Modulated_Min variables to Peak_To_Peak_Min variables, so they end up in one place.
      void Import_With_Mapping(IFreqPlannerConfig source_config, string source_id, string dest_id);

      IFreqPlannerConfig Clone();

      void Trim_Unused();
   }

}
