using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using System;
using System.Linq;
using static Com.ValmeRix.Timing.Device.Data.SingleDeviceDesignWithPlanAndNoPlannerOverrides;

namespace Com.ValmeRix.Timing.Device.Data
{
    /// <summary>
    /// The placeholder planner types for designs whose frequency planners have no overrides.
    /// </summary>
    public class SingleDeviceDesignWithPlanAndNoPlannerOverrides
    {
        [Serializable]
        public enum PlannerPropertyID
        {
            /// <summary>
            /// The only property ID, so no real planner property can be overridden.
            /// </summary>
            None,
        }

        [Serializable]
        public class PlannerOverride : FreqPlannerPropertyOverride<PlannerPropertyID>
        { }

        /// <summary>
        /// Exists only to satisfy the generic arguments of the base design. Every member throws, so
        /// code that creates, solves or defines properties through this type fails.
        /// </summary>
        public class PlannerConfig<TDesign> : FreqPlannerConfig<TDesign, PlannerPropertyID, PlannerOverride, PlannerConfig<TDesign>> where TDesign : ISingleDeviceDesignWithPlan
        {
            protected override FreqPlannerConfig<TDesign, PlannerPropertyID, PlannerOverride, PlannerConfig<TDesign>> Create(TDesign design)
            {
                throw new NotImplementedException();
            }

            protected override IFreqPlanSolver Create_Solver_For_Actual_Design(TDesign design)
            {
                throw new NotImplementedException();
            }

            protected override void Define_Properties()
            {
                throw new NotImplementedException();
            }
        }
    }

    /// <summary>
    /// Only use this for DUTs whose frequency planners do NOT use overrides.  If this does not apply to your target device, use SingleDeviceDesignWithPlan.
    /// </summary>
    public abstract class SingleDeviceDesignWithPlanAndNoPlannerOverrides<TPartFamilyService, TDesign, TConfig, TMeta, TDUTRegisterMap, TRegmapRevision, TDeviceRevision, TSetting, TPowerHelper, TPowerSet, TPlan, TOfflineDUT, TPart, TRegmapSetting, TRegmapRegister> 
        : SingleDeviceDesignWithPlan<TPartFamilyService, TDesign, TConfig, TMeta, TDUTRegisterMap, TRegmapRevision, TDeviceRevision, TSetting, TPowerHelper, TPowerSet, TPlan, TOfflineDUT, TPart, PlannerPropertyID, PlannerOverride, PlannerConfig<TDesign>, TRegmapSetting, TRegmapRegister>
        where TPartFamilyService : PartFamilyService, new()
    where TDesign : class, ISingleDeviceDesignWithPlan
    where TConfig : IDesignConfig
    where TMeta : IDesignMeta
    where TDUTRegisterMap : DUTRegisterMap<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister>
    where TRegmapRevision : struct
    where TDeviceRevision : struct
    where TSetting : struct
    where TPowerHelper : class, IEstimatedPowerHelper
    where TPowerSet : class, IEstimatedPowerSet
    where TPlan : FreqPlan<TDesign, TPowerSet, TOfflineDUT>
    where TOfflineDUT : IOfflineDUT
    where TPart : Part
    where TRegmapSetting : RegmapSetting<TRegmapRegister>, new()
    where TRegmapRegister : RegmapRegister, new()
    {
        /// <summary>
        /// The constructors only forward to the base; the planner type arguments are fixed to the
        /// placeholder types above.
        /// </summary>
        public SingleDeviceDesignWithPlanAndNoPlannerOverrides() : base()
        { }
        public SingleDeviceDesignWithPlanAndNoPlannerOverrides(PartID part_id) : base(part_id)
        { }
    }

    /// <summary>
    /// DO NOT USE
    /// </summary>
    public class FreqPlanNeedsCalcEventArgs : EventArgs
    {
        /// <summary>This field is being temporarily added during the transition from just calculating frequency plan solutions if the design is invalid to calculating them if the design is valid OR the insolvability reason has changed.</summary>
        public string Reason;
    }
}
