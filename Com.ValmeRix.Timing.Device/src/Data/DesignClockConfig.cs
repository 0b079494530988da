/*
 * Ties a clock configuration to one single-device design and exposes that design through its
 * interfaces. The design is not written to XML, so a deserialized config reports itself not fully
 * instantiated until Post_Deserialize attaches a design.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace Com.ValmeRix.Timing.Device.Data
{
    [Serializable]
    [DesignAware]
    public abstract class DesignClockConfig<TDesign> : ClockConfig, IInstantiationState, IDesignClockConfig where TDesign : class, ISingleDeviceDesign
	{
        public DesignClockConfig(TDesign design)
        {
            Design = design;
        }

        /// <summary>
        /// Excluded from XML, so this is null after deserialization until Post_Deserialize sets it.
        /// </summary>
        [XmlIgnore]
        public TDesign Design { get; protected set; }

		ISingleDeviceDesign IDesignClockConfig.Design
		{
			get { return Design; }
		}

		protected bool Fully_Instantiated { get { return Design != null; } }

		bool IInstantiationState.Is_Fully_Instantiated { get { return Fully_Instantiated; } }

		protected virtual void Post_Deserialize(TDesign design)
        {
            Design = design;
        }

        public override IEnumerable<string> Frequency_Expression_Samples
        {
            get
            {
                // Needs Design to be set, since Design.Part_ID is read without a null check.
                return PartFamilyServices.Service(Design.Part_ID).Frequency_Expression_Samples(Type);
            }
        }
	}
}
