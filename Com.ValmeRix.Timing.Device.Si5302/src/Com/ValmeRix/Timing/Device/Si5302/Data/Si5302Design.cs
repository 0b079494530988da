/*
 * Models one Si5302 part's design. It owns Config, Meta, Power_Helper and an optional Plan. A new
 * design builds these in Construct_New_Design, and a loaded one rebuilds or reattaches them in
 * Perform_Post_Deserialize_Tasks. Plans come from Si5302FreqPlanSolver, and the same solver
 * version is reported through the family service. Device writes go through Plan.Write. Offline
 * DUTs use die revision A0 unless a live device is given.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5302.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si5302.IO;
using Com.ValmeRix.Timing.Device.Si5302.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si5302.Data
{
    /// <summary>
    /// Design for one Si5302 part, planned by Si5302FreqPlanSolver. The family has no planner
    /// settings, so the planner-config types are the framework's dummy ones.
    /// </summary>
    [Serializable, A.VM]
    public class Si5302Design : SingleDeviceDesignWithPlan<Si5302PartFamilyService, Si5302Design, Si5302Config, Si5302DesignMeta,
        Si5302RegisterMap, Si5302RegmapRevision, Si5302DeviceRevision, Si5302Field,
        SimpleEstimatedPowerHelper, EstimatedPowerSet,
        Si5302FreqPlan, Si5302EasyDUT, Si5302Part, DummyPyFreqPlannerPropertyID,
        DummyFreqPlannerPropertyOverride, DummyFreqPlanSolver<Si5302Design>.DummyFreqPlannerConfig, StandardRegmapSetting, StandardRegmapRegister>
    {
        /// <summary>
        /// For the XML serializer; Perform_Post_Deserialize_Tasks rebuilds what is not stored.
        /// </summary>
        public Si5302Design() { }

        public Si5302Design(PartID part_id)
            : base(part_id)
        {
            // Runs after the base constructor so the plan summary reflects the newly constructed
            // design.
            Recreate_Plan_Summary();
        }

        public override Si5302Part Part
        {
            // Looks the part up in the shared part table by this design's Part_ID.
            get { return Si5302Globals.Parts[Part_ID]; }
        }

        public override Si5302RegisterMap Reg_Map
        {
            // Every Si5302 part shares one register map.
            get { return Si5302Globals.Reg_Map; }
        }

        [XmlIgnore]
        public override string Design_ID { get; set; }

        public override bool Has_Planner { get { return true; } }

        public override Si5302DeviceRevision Default_Device_Revision
        {
            get { return Si5302DeviceRevision.A; }
        }

        /// <summary>
        /// Comes from the solver, so saved plans and the service's Frequency_Plan_Solver_Version
        /// agree on the version.
        /// </summary>
        protected override int Latest_Freq_Plan_Algo_Version { get { return Si5302FreqPlanSolver.Version; } }

        protected override BaselineScheme Baseline_Method
        {
            get { return BaselineScheme.SingleVersionPerPart; }
        }

        /// <summary>
        /// The solver is created from this design on each call.
        /// </summary>
        public override IFreqPlanSolver Create_Freq_Plan_Solver() { return Si5302FreqPlanSolver.Create_Solver(this); }

        public override void Export_For_PTE(string outfile)
        {
            Validate_Ready_For_DUT_Write(DeviceTarget.Factory);
        }

        public override IOfflineDUT Create_Offline_DUT(IDUT dut)
        {
            // A missing or offline device gets a fresh offline DUT at die revision A0; otherwise
            // the live device is wrapped, and the cast throws InvalidCastException if it is not an
            // Si5302DUT.
            if (dut == null || dut.Is_Offline)
                return new Si5302EasyDUT(Part_ID, Si5302DieRevision.A0);
            return new Si5302EasyDUT(Part_ID, (Si5302DUT)dut);
        }

        public override string ToPlanRelatedString()
        {
            var sb = new StringBuilder();
            // For example, inputs formatting as "IN" and outputs as "OUT" give "IN", a newline,
            // "OUT", a newline.
            sb.AppendFormat("{0}", Config.Inputs).AppendLine();
            sb.AppendFormat("{0}", Config.Outputs).AppendLine();
            return sb.ToString();
        }

        protected override void Do_Write_Config(Si5302EasyDUT edut)
        {
        }

        protected override void Do_Write_Plan(Si5302EasyDUT edut)
        {
            Plan.Write(edut);
        }

        protected override void Do_Write_Plan_Related_Only(Si5302EasyDUT edut)
        {
            // Writes exactly what Do_Write_Plan writes.
            Do_Write_Plan(edut);
        }

        protected override void Construct_New_Design()
        {
            // The Si5302Config constructor already stores itself as this design's Config, so this
            // assignment stores the same instance again.
            Meta = new Si5302DesignMeta(this);
            Config = new Si5302Config(this);
            Power_Helper = SimpleEstimatedPowerHelper.No_Support(this);
        }

        protected override void Perform_Post_Deserialize_Tasks()
        {
            // Config is reattached first so the lists and the plan see this design when they
            // rebuild their links.
            Config.Design = this;
            Meta = new Si5302DesignMeta(this);
            Power_Helper = SimpleEstimatedPowerHelper.No_Support(this);
            Config.Inputs.Post_Deserialize(this);
            Config.Outputs.Post_Deserialize(this);
            if (Plan != null)
                Plan.Post_Deserialize(this);
            // Runs last, after every part has been reattached to this design.
            this.Recreate_Plan_Summary();
        }
    }
}
