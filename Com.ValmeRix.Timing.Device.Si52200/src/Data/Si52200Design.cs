/*
 * Models one Si52200 part's design. It owns Config, Meta, Planner_Config, Power_Helper and an
 * optional Plan. Construct_New_Design builds the parts for a new design, and
 * Perform_Post_Deserialize_Tasks rebuilds or reattaches them after loading. Part and Reg_Map come
 * from the shared Si52200Globals tables. Writing to a device goes through Plan.Write. No
 * frequency-plan solver can be made for this family, so every path that asks for one, including
 * the planner config, ends in NotSupportedException. Offline DUTs use die revision A0 unless a
 * live device is given.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si52200.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si52200.IO;
using Com.ValmeRix.Timing.Device.Si52200.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si52200.Data
{
   [Serializable, A.VM]
   public class Si52200Design : SingleDeviceDesignWithPlan<Si52200PartFamilyService, Si52200Design, Si52200Config, Si52200DesignMeta,
      Si52200RegisterMap, Si52200RegmapRevision, Si52200DeviceRevision, Si52200Field,
      SimpleEstimatedPowerHelper, EstimatedPowerSet,
      Si52200FreqPlan, Si52200EasyDUT, Si52200Part, Si52200FreqPlannerPropertyID,
      Si52200FreqPlannerPropertyOverride, Si52200FreqPlannerConfig, Si52200RegmapSetting, Si52200RegmapRegister>
   {
      /// <summary>
      /// Folder of the part's baseline files in the repository.
      /// </summary>
      public static readonly string Baseline_Init_Dir = @"Si52200\Baseline";

      public Si52200Design() { }

      public Si52200Design(PartID part_id)
         : base(part_id)
      {
         // Runs after the base constructor so the plan summary reflects the newly constructed
         // design.
         Recreate_Plan_Summary();
      }

      public override Si52200Part Part
      {
         // Looks the part up in the shared part table by this design's Part_ID.
         get { return Si52200Globals.Parts[Part_ID]; }
      }

      public override Si52200RegisterMap Reg_Map
      {
         // Every Si52200 part shares one register map, whatever its Part_ID.
         get { return Si52200Globals.Reg_Map; }
      }

      [XmlIgnore]
      public override string Design_ID { get; set; }

      public override bool Has_Planner { get { return true; } }

      public override Si52200DeviceRevision Default_Device_Revision
      {
         get { return Si52200DeviceRevision.A; }
      }

      /// <summary>
      /// Matches Frequency_Plan_Solver_Version in Si52200PartFamilyService, which is also 1.
      /// </summary>
      protected override int Latest_Freq_Plan_Algo_Version { get { return 1; } }

      protected override BaselineScheme Baseline_Method
      {
         get { return BaselineScheme.SingleVersionPerPart; }
      }

      /// <summary>
      /// The planner's Fpfd and Fvco limits are not stated in this source, so no plan is solved.
      /// </summary>
      public override IFreqPlanSolver Create_Freq_Plan_Solver()
      {
         throw new NotSupportedException("The Si52200 planner limits (Fpfd, Fvco) are not stated in this source.");
      }

      public override void Export_For_PTE(string outfile)
      {
         Validate_Ready_For_DUT_Write(DeviceTarget.Factory);
      }

      public override IOfflineDUT Create_Offline_DUT(IDUT dut)
      {
         // A missing or offline device gets a fresh offline DUT at die revision A0; otherwise the
         // live device is wrapped, and the cast throws InvalidCastException if it is not an
         // Si52200DUT.
         if (dut == null || dut.Is_Offline)
            return new Si52200EasyDUT(Part_ID, Si52200DieRevision.A0);
         return new Si52200EasyDUT(Part_ID, (Si52200DUT)dut);
      }

      public override string ToPlanRelatedString()
      {
         var sb = new StringBuilder();
         // Each list goes through AppendFormat, which uses its ToString. For example, inputs
         // formatting as "IN" and outputs as "OUT" give "IN", a newline, "OUT", a newline.
         sb.AppendFormat("{0}", Config.Inputs).AppendLine();
         sb.AppendFormat("{0}", Config.Outputs).AppendLine();
         return sb.ToString();
      }

      protected override void Do_Write_Config(Si52200EasyDUT edut)
      {
      }

      protected override void Do_Write_Plan(Si52200EasyDUT edut)
      {
         Plan.Write(edut);
      }

      protected override void Do_Write_Plan_Related_Only(Si52200EasyDUT edut)
      {
         // Writes exactly what Do_Write_Plan writes.
         Do_Write_Plan(edut);
      }

      protected override void Construct_New_Design()
      {
         // Meta and Planner_Config come first. The Si52200Config constructor stores itself as this
         // design's Config before building its lists, and this assignment then stores that same
         // instance again.
         Meta = new Si52200DesignMeta(this);
         Planner_Config = new Si52200FreqPlannerConfig(this);
         Config = new Si52200Config(this);
         Power_Helper = SimpleEstimatedPowerHelper.No_Support(this);
      }

      protected override void Perform_Post_Deserialize_Tasks()
      {
         // Config is reattached first so the lists, the plan and the planner config all see this
         // design when they rebuild their links.
         Config.Design = this;
         Meta = new Si52200DesignMeta(this);
         Power_Helper = SimpleEstimatedPowerHelper.No_Support(this);
         Config.Inputs.Post_Deserialize(this);
         Config.Outputs.Post_Deserialize(this);
         if (Plan != null)
            Plan.Post_Deserialize(this);
         // A loaded file that lacks a planner config gets a new one; otherwise the loaded one is
         // rebound to this design.
         if (Planner_Config == null)
            Planner_Config = new Si52200FreqPlannerConfig(this);
         else
            Planner_Config.Post_Deserialize(this);
         // Runs last, after every part has been reattached to this design.
         this.Recreate_Plan_Summary();
      }
   }
}
