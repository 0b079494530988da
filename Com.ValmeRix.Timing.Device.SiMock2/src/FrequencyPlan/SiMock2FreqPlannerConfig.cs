/*
 * Configures the SiMock2 frequency planner. It declares the planner properties Fpfd_Min, Fpfd_Max,
 * Fvco_Min and Fvco_Max. It also creates fresh planner configs and a SiMock2FreqPlanSolver for an
 * actual design.
 */
using System;
using Com.ValmeRix.Timing.Device.SiMock2.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock2.FrequencyPlan
{
    [Serializable()]
    public class SiMock2FreqPlannerConfig : FreqPlannerConfig<SiMock2Design, SiMock2FreqPlannerPropertyID, SiMock2FreqPlannerPropertyOverride, SiMock2FreqPlannerConfig>
    {
        public SiMock2FreqPlannerConfig(SiMock2Design design) : base(design) { }

        public SiMock2FreqPlannerConfig() { }

        protected override void Define_Properties()
        {
            // All four properties use the default data type and an empty description.
            Define(default(FreqPlannerPropertyDataType), SiMock2FreqPlannerPropertyID.Fpfd_Min, "");
            Define(default(FreqPlannerPropertyDataType), SiMock2FreqPlannerPropertyID.Fpfd_Max, "");
            Define(default(FreqPlannerPropertyDataType), SiMock2FreqPlannerPropertyID.Fvco_Min, "");
            Define(default(FreqPlannerPropertyDataType), SiMock2FreqPlannerPropertyID.Fvco_Max, "");
        }

        private void Define(FreqPlannerPropertyDataType data_type, SiMock2FreqPlannerPropertyID id, string description)
        {
            // Every property is registered for the same two part IDs, which are given as cast
            // integers.
            base.Update(data_type, id, description, new PartID[] { (PartID)86, (PartID)87 });
        }

        /// <summary>
        /// Lets the generic base build a new SiMock2 planner config for a given design.
        /// </summary>
        protected override FreqPlannerConfig<SiMock2Design, SiMock2FreqPlannerPropertyID, SiMock2FreqPlannerPropertyOverride, SiMock2FreqPlannerConfig> Create(SiMock2Design design)
        {
            return new SiMock2FreqPlannerConfig(design);
        }

        /// <summary>
        /// The solver for an actual design is always a SiMock2FreqPlanSolver.
        /// </summary>
        protected override IFreqPlanSolver Create_Solver_For_Actual_Design(SiMock2Design design)
        {
            return new SiMock2FreqPlanSolver(design);
        }
    }
}
