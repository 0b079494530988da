/*
 * Ties the static and dynamic delay objects to one output configuration. The constructor that
 * takes an output builds both delays and calls Attach. Attach stores the output and points each
 * delay's Divider back here. Design, Parent and Index are then reached through that output, and
 * Time selects one of the two delays by DelayType.
 */
using System;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable]
    public partial class Si55xxPhaseDelayForDivider : NotifyPropertyChanged
    {
        #region CONSTRUCTION

        /// <summary>
        /// Leaves Static, Dynamic and Output unassigned. Attach dereferences both delays, so they
        /// must be assigned before it runs.
        /// </summary>
        public Si55xxPhaseDelayForDivider()
        {
        }

        public Si55xxPhaseDelayForDivider(Si55xxOutputConfig output)
        {
            Static = new StaticDelayTime();
            Dynamic = new DynamicDelayTime();

            Attach(output);
        }

        #endregion


        #region ATTACHED TO PARENT

        /// <summary>
        /// Output is excluded from XML, so these chained lookups work only after Attach has set it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Si55xxDesign Design => Output.Design;

        [System.Xml.Serialization.XmlIgnore]
        public Si55xxOutputConfig Output { get; internal set; }

        public Si55xxPhaseDelayConfig Parent => Design.Config.Phase_Delay;



        #endregion

        #region CONVENIENCE

        public int Index => Output.Index;


        #endregion


        #region PROPERTIES : NotifyPropertyChanged

        public StaticDelayTime Static
        {
            get { return SLZ<StaticDelayTime>(Static_Key); }
            set { OLZ(Static_Key, value); }
        }

        public DynamicDelayTime Dynamic
        {
            get { return SLZ<DynamicDelayTime>(Dynamic_Key); }
            set { OLZ(Dynamic_Key, value); }
        }

        #endregion

        #region PROPERTIES : Non-serializable

        public static string Static_Key = "Static";
        public static string Dynamic_Key = "Dynamic";

        #endregion

        #region FUNCTIONS : Public

        /// <summary>
        /// Returns the matching delay for Static or Dynamic, and any other value throws
        /// NotImplementedException.
        /// </summary>
        public DelayTime Time(DelayType type)
        {
            switch(type)
            {
                case DelayType.Static : return Static;
                case DelayType.Dynamic : return Dynamic;
                default : throw new NotImplementedException();
            }
        }

        #endregion

        #region FUNCTIONS : NOT Public

        /// <summary>
        /// Sets the back-references in both directions. Calling it again with another output
        /// rebinds this object, and both delays still point here.
        /// </summary>
        internal void Attach(Si55xxOutputConfig output)
        {
            Output = output;

            Static.Divider = this;
            Dynamic.Divider = this;
        }

        #endregion
    }
}
