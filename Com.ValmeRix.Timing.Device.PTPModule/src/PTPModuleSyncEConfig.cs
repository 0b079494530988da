/*
 * Holds the module's SyncE settings: frequency source, congruency, bandwidth option and a list of
 * per-port settings. Bind ties the object to a module configuration. For a new design it first
 * creates one port entry per module port, and in every case it then binds each entry. Hide
 * predicates read the role and network settings of that configuration at evaluation time to decide
 * which entries the grid shows.
 */
using Com.ValmeRix.Timing.Device.Data;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public class PTPModuleSyncEConfig : AccuTimeConfigurableProperty<PTPModuleSyncEConfig>
    {
        /// <summary>
        /// The list must exist before Bind runs, because Bind appends port entries to it and then
        /// iterates over it.
        /// </summary>
        public PTPModuleSyncEConfig()
        {
            this.SyncE_Port_Configs  = new PTPModuleSyncEPortConfigList();
        }

        /// <summary>
        /// Under DataAnnotations validation, Required makes null an invalid value, even though the
        /// nullable type lets the property hold null until a port is chosen.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Required]
        [Category("SyncE")]
        [Display(
            Name= "Frequency source", 
            Description = "Defines the port that will server as the frequency source.")]
        public MxxPort? Set_Frequency_Source
        {
            get { return Get<MxxPort?>(); }
            set { Set(value); }
        }

        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Category("SyncE")]
        [Display(
            Name = "Congruency",
            Description = "When enabled, DSPLLA is not controlled by the PTP engine. " +
                          "Disable this when a physical clock (SyncE or, for example, BITS) is available " +
                          "but may not be traceable to the PTP master.")]
        public bool SyncE_Congruency
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        [DefaultValue(ESMCFrequencyOption.OPT1)]
        [Display(
            Name = "Frequency Bandwidth Option",
            Description = "Sets the bandwidth for de-jittering the SyncE clock recovered by the PHY.")]
        [Category("SyncE")]
        [RefreshProperties(RefreshProperties.All)]
        public ESMCFrequencyOption Frequency_Bandwidth_Option
        {
            get { return Get<ESMCFrequencyOption>(); }
            set { Set(value); }
        }

        [PTPAdvancedFeature]
        [Display(
            Name = "Port Settings",
            Description = "Port-specific SyncE settings such as ESMC and Quality Level.")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("SyncE")]
        public PTPModuleSyncEPortConfigList SyncE_Port_Configs
        {
            get { return Get<PTPModuleSyncEPortConfigList>(); }
            set { Set(value); }
        }


        public override void Bind(PTPModuleConfig config)
        {
            base.Bind(config);
            
            // A null Design counts as not deserializing, so port entries are created. When
            // Is_Deserializing is true, nothing is added and the existing list is used as it is.
            // For example, with Num_Ports of 4, entries for config.Ports[0] through [3] are
            // appended, each copying that port's Port value.
            if (!(config.Design?.Is_Deserializing ?? false))
            {
                // New solution. Create port configs.
                for (int i = 0; i < config.Module.Num_Ports; i++)
                {
                    var portConfig = new PTPModuleSyncEPortConfig();
                    portConfig.Port = config.Ports[i].Port;
                    this.SyncE_Port_Configs.Add(portConfig);
                }
            }

            // Every entry is bound, whether it was just created or was already in the list, so
            // each port config is tied to the same module configuration.
            foreach (var p in this.SyncE_Port_Configs)
            {
                p.Bind(config);
            }
        }

        protected override void Add_Hide_Conditions()
        {
            // Returns true when the role is GM, so the entries registered with it are hidden on a
            // grandmaster and shown for other roles.
            Func<bool> HideEverythingNotMaster          = () => { return Config.Role_Config.Clock_Role == PTPClockRole.GM; };
            // True when the role is an ordinary-clock slave.
            Func<bool> HideEverythingNotSlave           = () => { return Config.Role_Config.Clock_Role == PTPClockRole.OCSlave; };
            // True when SyncE is switched off in the network settings.
            Func<bool> HideEverythingIf801_802NotEnabled = () => { return Config.Network_Config.SyncE == false; };

            // Hides if any one of the three holds. For example, role OCSlave with SyncE on still
            // hides the frequency source, and so does any role with SyncE off; with these three
            // predicates it can show only for a role other than GM or OCSlave with SyncE on.
            Func<bool> HideDependingOnEither = () =>
            {
                return HideEverythingNotMaster() || HideEverythingIf801_802NotEnabled() || HideEverythingNotSlave();
            };

            Prop_Condition_Dict.Add("SyncE_Congruency", HideEverythingNotMaster);
            Prop_Condition_Dict.Add("Set_Frequency_Source", HideDependingOnEither);
            Prop_Condition_Dict.Add("SyncE_Port_Configs", HideEverythingNotMaster);

        }
    }
}
