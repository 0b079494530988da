/*
 * Serves as a serializable base for clock configurations that are identified by an index within a
 * design. Index and the alternate-plan members are XmlIgnore, so after deserialization
 * Post_Deserialize restores Index from the caller, and Reidentify keeps it in step with renaming.
 * User_Name builds the display name from Alt_Plan_Number.
 */
using A;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System;

namespace Com.ValmeRix.Timing.Device.Data
{
    /// <summary>
    /// DO NOT USE
    /// </summary>
    public class PowerRelatedNonPlanUpdatedEventArgs : EventArgs
    { }


    [Serializable]
    [VTOverride]
    public abstract class DesignClockIndexedConfig<TDesign> : DesignClockConfig<TDesign>, IClockIndexedConfig, IPostDeserializeIndexedClock where TDesign : class, ISingleDeviceDesign
    {
        /// <summary>
        /// Chains to design default, which is null for a class TDesign, and index 0.
        /// </summary>
        public DesignClockIndexedConfig() : this(default, 0)
        { }

        public DesignClockIndexedConfig(TDesign design, int index) : base(design)
        {
            Index = index;
        }
        [System.Xml.Serialization.XmlIgnore]
        public int Index { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public int? Alt_Plan_Number { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public DesignClockIndexedConfig<TDesign> Alt_Plan_Base_Clock { get; set; }

        IClockIndexedConfig IClockIndexedConfig.Alt_Plan_Base_Clock => Alt_Plan_Base_Clock;

        [System.Xml.Serialization.XmlIgnore]
        public virtual string User_Name
        {
            get
            {
                // With a null plan number the result is Name, and with 0 it is Name plus a suffix.
                // Any other number, such as 2 with base clock X, gives X plus a separator plus
                // "2", and that case throws when Alt_Plan_Base_Clock is unset.
                if (Alt_Plan_Number == null) { return Name; }
                else if (Alt_Plan_Number == 0) { return Name + LN.ZZ(79802); }
                else
                {
                    if (Alt_Plan_Base_Clock == null) { throw new Exception(LN.ZZ(79813)); }
                    return Alt_Plan_Base_Clock.Name + LN.ZZ(18469) + Alt_Plan_Number;
                }
            }
        }

        
        protected internal virtual void Post_Deserialize(TDesign design, int index)
        {
            base.Post_Deserialize(design);
            // Index is set after the base call, from the position the caller supplies.
            Index = index;
        }

        void IPostDeserializeIndexedClock.Post_Deserialize(ISingleDeviceDesign design, int index)
        {
            // A design that is not a TDesign fails this cast with InvalidCastException.
            Post_Deserialize((TDesign)design, index);
        }

        public override void Reidentify(string new_name, int new_index)
        {
            base.Reidentify(new_name, new_index);
            // The base call receives new_index, and Index is updated here as well.
            Index = new_index;
        }
    }
}
