/*
 * Holds one port's telecom profile settings: a local priority from 1 to 255 (default 128) and a
 * master-only flag (default false). It also takes part in design checks: errors are always filed
 * under a fixed category, and checking is skipped when the bound profile configuration disables
 * its port settings.
 */
using Com.ValmeRix.Timing.Misc;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public class PTPTelecomProfilePortSettings : AccuTimeConfigurableProperty<PTPTelecomProfilePortSettings>, IAccuTimeDesignCheck
    {
        public PTPTelecomProfilePortSettings() : base() { }

        [DefaultValue(128)]
        [Display(
            Name = "Local Priority",
            Description = "Sets the local priority for this port."
        )]
        [Range(1, 255)]
        public int Local_Priority
        {
            get
            {
                return Get<int>("Local_Priority");
            }
            set
            {
                var _ = Set("Local_Priority", value);
            }
        }


        [DefaultValue(false)]
        [Display(
            Name = "Master Only",
            Description = "Set the port to be master-only."
        )]
        public bool Master_Only
        {
            get
            {
                return Get<bool>("Master_Only");
            }
            set
            {
                var _ = Set("Master_Only", value);
            }
        }


        /// <summary>
        /// The getter always returns "Port Settings" and the setter ignores the value, so
        /// assignments made during binding cannot change the category; Browsable(false) keeps it
        /// out of the grid.
        /// </summary>
        [Browsable(false)]
        public override string Design_Error_Category
        {
            get
            {
                return "Port Settings";
            }
            set
            {
            }
        }

        /// <summary>
        /// Reads Config and its Profile_Config, so both must be bound before this is called.
        /// </summary>
        public override bool Should_Check()
        {
            return !Config.Profile_Config.Prop_Disabled("PortSettings");
        }

        /// <summary>
        /// Keeps the collapsed row's value text blank in a property grid.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }
    }
}
