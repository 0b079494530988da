/*
 * Defines the Si52200 design configuration: one Si52200Config owns an input list and an output
 * list, each bound to the same design. The lists make their entries through Default overrides that
 * pass the list's Design along with the index and name. Output entries inherit the crosstalk-aware
 * base, but the family never counts them as LVCMOS in that check. Each type has a parameterless
 * constructor for serialization. That constructor leaves the design link unset until
 * Si52200Design's post-deserialize step attaches it again. Si52200DesignMeta only binds the
 * family's type parameters to the generic meta base.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si52200.Data
{
   [Serializable]
   public class Si52200Config : DesignConfig<Si52200Design, Si52200ClockInputConfigList, Si52200ClockOutputConfigList>
   {
      public Si52200Config() { }

      public Si52200Config(Si52200Design design)
         : base(design)
      {
         // The design's Config is set before the lists are built, so their constructors can
         // reach it.
         design.Config = this;
         this.Inputs = new Si52200ClockInputConfigList(design);
         this.Outputs = new Si52200ClockOutputConfigList(design);
      }

      /// <summary>
      /// Gathers the problems of both lists into one result and passes the flag on, so incomplete
      /// data entry can be skipped or reported in both lists alike.
      /// </summary>
      public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
      {
         DesignCheckResult result = new DesignCheckResult();
         result.Add(ignore_incomplete_data_entry, this.Inputs, this.Outputs);
         return result;
      }
   }

   [Serializable]
   public class Si52200ClockInputConfig : DesignClockInputConfig<Si52200Design>
   {
      public Si52200ClockInputConfig() { }

      public Si52200ClockInputConfig(Si52200Design design, int index, string name)
         : base(design, index, name)
      {
         this.Name = name;
      }
   }

   [Serializable]
   public class Si52200ClockInputConfigList : DesignClockInputConfigList<Si52200ClockInputConfig, Si52200Design>
   {
      public Si52200ClockInputConfigList() { }

      public Si52200ClockInputConfigList(Si52200Design design)
         : base(design)
      {
      }

      protected override Si52200ClockInputConfig Default(int index, string name)
      {
         // Builds a new input entry for the given slot, tied to this list's Design.
         return new Si52200ClockInputConfig(Design, index, name);
      }
   }

   [Serializable]
   public class Si52200ClockOutputFormat : ClockOutputFormat
   {
      public Si52200ClockOutputFormat() { }
   }

   [Serializable]
   public class Si52200ClockOutputConfig : DesignCrosstalkativeClockOutputConfig<Si52200Design, Si52200ClockOutputFormat, FixedPLLID>
   {
      /// <summary>
      /// Chains with no design, index 0 and a null name; the design link is restored later through
      /// the list's Post_Deserialize.
      /// </summary>
      public Si52200ClockOutputConfig()
         : this(null, 0, null)
      {
      }

      public Si52200ClockOutputConfig(Si52200Design design, int index, string name)
         : base(design, index, name)
      {
      }

      protected override bool Is_LVCMOS_For_Crosstalk_Check()
      {
         // Always false, so no Si52200 output is ever treated as LVCMOS when crosstalk is checked.
         return false;
      }
   }

   [Serializable]
   public class Si52200ClockOutputConfigList : DesignClockOutputConfigList<Si52200ClockOutputConfig, Si52200Design>
   {
      public Si52200ClockOutputConfigList() { }

      public Si52200ClockOutputConfigList(Si52200Design design)
         : base(design)
      {
      }

      protected override Si52200ClockOutputConfig Default(int index, string clock_name)
      {
         // Builds a new output entry for the given slot, bound to this list's Design.
         return new Si52200ClockOutputConfig(Design, index, clock_name);
      }
   }

   public class Si52200DesignMeta : DesignMeta<Si52200Design, Si52200Config, Si52200ClockInputConfig, Si52200ClockOutputConfig, FixedPLLID, DummyDesignProfiles>
   {
      /// <summary>
      /// Binds the family's config, clock and PLL types to the generic meta base for the given
      /// design.
      /// </summary>
      public Si52200DesignMeta(Si52200Design design) : base(design) { }
   }
}
