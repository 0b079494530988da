/*
 * Placeholder solver paired with DummyFreqPlan. It is built with a null design, and every
 * operation that it or its nested configuration overrides throws NotSupportedException. The type
 * can therefore fill the generic solver slot, but it cannot be used to solve, validate, report a
 * version or create a configuration or solver.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using System;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
    public class DummyFreqPlanSolver<TDesign> : FreqPlanSolver<TDesign, EstimatedPowerSet, DummyFreqPlan<TDesign>, IOfflineDUT>
        where TDesign : class, ISingleDeviceDesignWithPlan
    {

        /// <summary>
        /// Because TDesign is constrained to a class, default(TDesign) is null, so the base
        /// receives no design.
        /// </summary>
        public DummyFreqPlanSolver()
            : base(default(TDesign))
        {


        }
        /// <summary>
        /// The nested configuration names itself as the last generic argument, and each of its
        /// three overrides throws. It therefore defines no properties, creates no configuration and
        /// supplies no solver.
        /// </summary>
        public class DummyFreqPlannerConfig : FreqPlannerConfig<TDesign, DummyPyFreqPlannerPropertyID, DummyFreqPlannerPropertyOverride, DummyFreqPlanSolver<TDesign>.DummyFreqPlannerConfig>
        {
            protected override FreqPlannerConfig<TDesign, DummyPyFreqPlannerPropertyID, DummyFreqPlannerPropertyOverride, DummyFreqPlanSolver<TDesign>.DummyFreqPlannerConfig> Create(TDesign design)
            {
                throw new NotSupportedException("The dummy planner configuration cannot be created.");
            }

            protected override IFreqPlanSolver Create_Solver_For_Actual_Design(TDesign design)
            {
                throw new NotSupportedException("The dummy planner configuration has no solver.");
            }

            protected override void Define_Properties()
            {
                throw new NotSupportedException("The dummy planner configuration has no properties.");
            }
        }

        protected override void Do_Solve()
        {
            throw new NotSupportedException("The dummy planner cannot solve.");
        }

        protected override void Do_Validate(MultiLineText errors)
        {
            throw new NotSupportedException("The dummy planner cannot validate.");
        }

        /// <summary>
        /// Even the version query throws, unlike DummyFreqPlan, which reports version 1.
        /// </summary>
        protected override int Get_Version()
        {
            throw new NotSupportedException("The dummy planner has no version.");
        }
    }
}
