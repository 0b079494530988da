/*
 * Abstract base for single-device designs without a frequency planner. It fills the generic slots
 * of SingleDeviceDesignWithPlan with the dummy register map, planner, solver and setting types.
 * Its overrides report no planner, no plan overrides, version 1, an empty design ID and a null
 * register map. Members that need a plan algorithm, a baseline, a solver, an offline device or a
 * PTE export throw NotSupportedException. The part family service type must derive from
 * LimitedPartFamilyService and have a parameterless constructor.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.LimitedDesign
{
    [Serializable]
    public abstract class LimitedSingleDeviceDesign<TPartFamilyService,TDesign,TConfig,TMeta,TDeviceRevision,TPart> : SingleDeviceDesignWithPlan<TPartFamilyService,TDesign,TConfig,TMeta,DummyDUTRegisterMap,DummyDUTRegmapRevision,TDeviceRevision,DummyDUTSettingID,SimpleEstimatedPowerHelper,EstimatedPowerSet,DummyFreqPlan<TDesign>,IOfflineDUT,TPart,DummyPyFreqPlannerPropertyID,DummyFreqPlannerPropertyOverride,DummyFreqPlanSolver<TDesign>.DummyFreqPlannerConfig,StandardRegmapSetting,StandardRegmapRegister>,ILimitedSingleDeviceDesign
        where TPartFamilyService : LimitedPartFamilyService,new()
        where TDesign : class, ILimitedSingleDeviceDesign
        where TConfig : LimitedDesignConfig<TDesign>
        where TMeta : IDesignMeta
        where TDeviceRevision : struct
        where TPart : Part
    {
        #region Constructors

        public LimitedSingleDeviceDesign() {}
        public LimitedSingleDeviceDesign(PartID part_id) : base(part_id) {}
        #endregion


        #region Overrides

        public override bool Has_Planner { get { return false; } } public override bool Supports_Frequency_Plan_Overrides { get { return false; } }

        protected override int Latest_Freq_Plan_Algo_Version { get { throw new NotSupportedException(); } } public override int Current_Version { get { return 1; } }

        /// <summary>
        /// The setter discards any value, so Design_ID reads back empty after an assignment.
        /// Reg_Map returns null even though its declared type is the dummy map.
        /// </summary>
        public override string Design_ID { get { return ""; } set {} } public override DummyDUTRegisterMap Reg_Map { get { return null; } }

        protected override BaselineScheme Baseline_Method { get { throw new NotSupportedException(); } }


        /// <summary>
        /// Returns false for every report use, so design reports carry no settings section for
        /// these designs.
        /// </summary>
        public override bool Include_Settings_In_CBPro_Design_Report(DesignReportUse use)
        {
            return false;
        }

        public override DUTRegistersAndSettingsExport Export_Registers_And_Settings(IDUTRegistersAndSettingsExportOptions opts)
        {
            // Builds the export from the design alone; the options argument is not read.
            return new DUTRegistersAndSettingsExport(this); // Kluge
        }

        public override IOfflineDUT Create_Offline_DUT(IDUT dut)
        {
            throw new NotSupportedException();
        }

        public override void Export_For_PTE(string outfile) { throw new NotSupportedException(); }

        public override IFreqPlanSolver Create_Freq_Plan_Solver()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// With no plan, the plan-related text falls back to the design's full ToString.
        /// </summary>
        public override string ToPlanRelatedString()
        {
            return ToString();
        }
        #endregion

        #region Event Handlers
        private void Design_Changed(object sender,EventArgs e)
        {
        }

        /// <summary>
        /// The base wiring runs first, and then the handler is attached to Config. Config must
        /// therefore be set before this runs, or the += throws a NullReferenceException.
        /// </summary>
        protected override void Wire_Up_To_Design_Events()
        {
            base.Wire_Up_To_Design_Events();
            Config.PropertyChanged += Design_Changed;
        }
        #endregion
    }
}
