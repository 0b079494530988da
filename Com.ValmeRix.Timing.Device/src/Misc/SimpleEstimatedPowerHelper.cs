/*
 * Answers power-estimate capability queries for a design from an EstimateSupport record given at
 * construction, and each override reads straight from that record. No_Support supplies a record in
 * which every bool is false.
 */
using Com.ValmeRix.Timing.Device.Data;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Misc
{

    public class SimpleEstimatedPowerHelper : EstimatedPowerHelper<ISingleDeviceDesignWithPlan>
    {
        #region Nested types
        public class EstimateSupport
        {
            public bool Total_Power;
            public bool On_Chip_Power;
            public bool Tj;
            public bool Configurable_Ta;
            public EstimatedPowerConfigurability Configurable_VDD;
            /// <summary>
            /// Defaults to a single None entry, so Supported_JEDEC_Airflows returns one element
            /// unless the array is replaced.
            /// </summary>
            public EstimatedPowerAirflow[] JEDEC_Airflows = new EstimatedPowerAirflow[1] { EstimatedPowerAirflow.None };
        }
        #endregion

        public readonly EstimateSupport Support;

        public SimpleEstimatedPowerHelper (ISingleDeviceDesignWithPlan design, EstimateSupport support)
                : base(design)
        {
            // EstimateSupport is a class, so later changes to this record's fields show up in the
            // overrides.
            Support = support;
        }

        #region EstimatedPowerHelper Members

        public override bool Configurable_Ta => Support.Configurable_Ta;

        public override EstimatedPowerConfigurability Configurable_VDD => Support.Configurable_VDD;

        public override bool Total_Power => Support.Total_Power;
        public override bool On_Chip_Power => Support.On_Chip_Power;

        public override bool Tj => Support.Tj;

        public static SimpleEstimatedPowerHelper No_Support (ISingleDeviceDesignWithPlan design)
        {
            // Configurable_Ta stays false, Configurable_VDD keeps its enum default, and the
            // airflow list keeps its single None entry.
            return new SimpleEstimatedPowerHelper(design, new EstimateSupport()
            {
                On_Chip_Power = false,
                Total_Power = false,
                Tj = false
            });
        }

        public override IEnumerable<EstimatedPowerAirflow> Supported_JEDEC_Airflows ()
        {
            return Support.JEDEC_Airflows;
        }

        #endregion
    }

}
