/*
 * Holds PTP profile-specific settings: grandmaster identity, the inaccuracy figures, local
 * priority, per-port telecom settings and the step limit, each stored through the base class's Get
 * and Set. Which of them the grid shows depends on the clock profile chosen in the bound
 * configuration's role settings. The hide predicates read that profile each time they run, so the
 * visible set follows later changes to the profile.
 */
using Com.ValmeRix.Timing.Device.Data;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    public class PTPModuleProfileSettingsConfig : AccuTimeConfigurableProperty<PTPModuleProfileSettingsConfig>
    {
        public PTPModuleProfileSettingsConfig() { }

        /// <summary>
        /// 0 to 65535 is the full unsigned 16-bit range.
        /// </summary>
        [Range(0, 65535)]
        [Display(
            Name = "Grandmaster ID",
            Description = "Sets the Grandmaster ID")]
        [Category("Profile Settings")]
        public int Grandmaster_ID
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        [Range(0, Int32.MaxValue)]
        [DefaultValue(0)]
        [Category("Profile Settings")]
        [Display(
            Name = "Grandmaster Time Inaccuracy",
            Description = "Sets the inaccuracy, in ns, for the grandmaster clock.")]
        public int GM_Time_Inaccuracy
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        [Range(0, Int32.MaxValue)]
        [DefaultValue(0)]
        [Category("Profile Settings")]
        [Display(
            Name = "Network Time Inaccuracy",
            Description = "Sets the inaccuracy, in ns, for the network.")]
        public int Network_Inaccuracy
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        [Range(1, 255)]
        [DefaultValue(128)]
        [Category("Profile Settings")]
        [Display(
            Name = "Clock Local Priority",
            Description = "Sets the local priority for the clock.")]
        public int Clock_Local_Priority
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        /// <summary>
        /// ReadOnly marks the property itself as read-only in the grid, so the list object is not
        /// replaced from there.
        /// </summary>
        [Category("Profile Settings")]
        [ReadOnly(true)]
        [Display(
            Name = "Telecom Port Settings",
            Description = "Contains configuration settings for the ports' priority levels and master-only field on the device.")]
        public PTPTelecomProfilePortSettingsList Telecom_Port_Settings
        {
            get { return Get<PTPTelecomProfilePortSettingsList>(); }
            set { Set(value); }
        }

        [Range(1, 255)]
        [DefaultValue(255)]
        [Display(
            Name = "Max Steps",
            Description = "Maximum number of steps between the Grandmaster and a slave.")]
        [Category("Profile Settings")]
        public int GM_To_Slave_Steps
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Both predicates dereference Config.Role_Config when they are invoked, not here, so a
        /// configuration must be bound by the time the grid evaluates them.
        /// </summary>
        protected override void Add_Hide_Conditions()
        {
            // Hides unless the profile is one of the three ITU-T telecom profiles. For example,
            // with PowerC37_238_2017 selected this returns true, so the port settings, step limit
            // and local priority are hidden.
            Func<bool> HideIfNotTelecom = () =>
            {
                return (Config.Role_Config.Clock_Profile != PTPClockProfile.ITUT_G_8265_1) &&
                       (Config.Role_Config.Clock_Profile != PTPClockProfile.ITUT_G_8275_1) &&
                       (Config.Role_Config.Clock_Profile != PTPClockProfile.ITUT_G_8275_2);
            };

            // Hides unless one of the two power profiles is selected. With ITUT_G_8275_1 it
            // returns true, so the grandmaster ID and both inaccuracy entries are hidden and only
            // the telecom entries remain.
            Func<bool> HideIfNotPower = () =>
            {
                return (Config.Role_Config.Clock_Profile != PTPClockProfile.PowerC37_238_2011) &&
                       (Config.Role_Config.Clock_Profile != PTPClockProfile.PowerC37_238_2017);
            };

            Prop_Condition_Dict.Add("Telecom_Port_Settings", HideIfNotTelecom);
            Prop_Condition_Dict.Add("GM_To_Slave_Steps", HideIfNotTelecom);
            Prop_Condition_Dict.Add("Telecom_Port_Settings", HideIfNotTelecom);
            Prop_Condition_Dict.Add("Clock_Local_Priority", HideIfNotTelecom);
            Prop_Condition_Dict.Add("Grandmaster_ID", HideIfNotPower);
            Prop_Condition_Dict.Add("GM_Time_Inaccuracy", HideIfNotPower);
            Prop_Condition_Dict.Add("Network_Inaccuracy", HideIfNotPower);
        }
    }
}
