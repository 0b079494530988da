/*
 * Defines the SiMock1 frequency planner's limits as string-valued properties. It also supplies the
 * factory methods the generic planner config calls to make a new config for a design and to build
 * a solver for it. Define_Properties registers the phase-detector and VCO frequency bounds through
 * a private helper that applies each one to both the SiMock1A and SiMock1B parts.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.Data;
using Com.ValmeRix.Timing.Device.SiMock1.FrequencyPlan;

namespace Com.ValmeRix.Timing.Device.SiMock1.FrequencyPlan
{
    /// <summary>
    /// Documents the generation of master clocks and the constraints of the solution for all output frequencies.
    /// </summary>
    [ Serializable]
    public class SiMock1FreqPlannerConfig : FreqPlannerConfig<SiMock1Design, SiMock1FreqPlannerPropertyID, SiMock1FreqPlannerPropertyOverride, SiMock1FreqPlannerConfig>
    {
        #region Constructors
        public SiMock1FreqPlannerConfig(SiMock1Design design) : base(design)
        { }
        public SiMock1FreqPlannerConfig() { }
        #endregion

        #region Miembros

        /// <summary>
        /// Shorthand for the base Update with the part list fixed, so every property defined here
        /// is given for SiMock1A and SiMock1B.
        /// </summary>
        private void Update(FreqPlannerPropertyDataType data_type, SiMock1FreqPlannerPropertyID id, String val )
        {
            Update(data_type, id, val, new PartID[] { PartID.SiMock1A, PartID.SiMock1B });
        }

        protected override void Define_Properties()
        {
            // Values are passed as text and typed by the data type argument, here as doubles.
            Update(FreqPlannerPropertyDataType.Double, SiMock1FreqPlannerPropertyID.Fpfd_Min,"100");
            Update(FreqPlannerPropertyDataType.Double, SiMock1FreqPlannerPropertyID.Fpfd_Max, "200");
            Update(FreqPlannerPropertyDataType.Double, SiMock1FreqPlannerPropertyID.Fvco_Min, "");
            Update(FreqPlannerPropertyDataType.Double, SiMock1FreqPlannerPropertyID.Fvco_Max, "");
        }

        #endregion

        protected override FreqPlannerConfig<SiMock1Design, SiMock1FreqPlannerPropertyID, SiMock1FreqPlannerPropertyOverride, SiMock1FreqPlannerConfig> Create(SiMock1Design design)
        {
            return new SiMock1FreqPlannerConfig(design);
        }

        /// <summary>
        /// Returns a SiMock1FreqPlanSolver bound to the given design.
        /// </summary>
        protected override IFreqPlanSolver Create_Solver_For_Actual_Design(SiMock1Design design)
        {
            return new SiMock1FreqPlanSolver(design);
        }
    }
}
