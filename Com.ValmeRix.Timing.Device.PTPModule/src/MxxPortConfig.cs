/*
 * Holds the editable PTP settings of one physical Mxx port and decides which of them a property
 * grid shows. Each setting is stored and read through the base class's Get_Property_Value and
 * Set_Property_Value, and its attributes give the display name, default value and allowed range.
 * Whether the port acts as a slave is worked out from the module's network configuration and the
 * port's transfer mode. That result, together with the transfer mode, the negotiation flag, the
 * delay method and the clock profile, feeds the hide conditions registered in Add_Hide_Conditions.
 * Bind hands the module configuration and the design error category down to the nested tables and
 * the network settings.
 */
namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using Com.ValmeRix.Timing.Misc;
    using Xml = System.Xml.Serialization;

    /// <summary>
    /// One PTP port on Mxx, which also correspond to a list of core discovery ports
    /// </summary>
    [Serializable]
    public class MxxPortConfig : AccuTimeConfigurableProperty<MxxPortConfig>
    {
        /// <summary>
        /// Constructor, initializes sub objects
        /// </summary>
        /// <param name="Config">Device PTP module configuration</param>
        public MxxPortConfig(PTPModuleConfig Config)
        {
            // Each table is given one default entry, so a port built with this constructor starts
            // with a single row in its slave acceptance, static slave, master acceptance and
            // master discovery tables rather than with empty ones.
            this.Network_Settings = new PTPPortNetworkSettings();
            this.Slave_Acceptance_Table = new PTPAcceptableSlaveList();
            this.Slave_Acceptance_Table.Add(new PTPAcceptableSlaveInfo());
            this.Static_Slave_Table = new MxxPortDiscoveryList<MxxPortSlaveDiscoveryConfig>();
            this.Static_Slave_Table.Add(new MxxPortSlaveDiscoveryConfig());
            this.Master_Acceptance_List = new PTPAcceptableMasterList();
            this.Master_Acceptance_List.Add(new PTPAcceptableMasterInfo());
            this.Master_Discovery_List = new PTPMasterDiscoveryList();
            this.Master_Discovery_List.Add(new PTPMasterDiscoveryInfo());
        }

        /// <summary>
        /// Public parameterless constructor for serialization (required)
        /// </summary>
        public MxxPortConfig()
        {
        }

        /// <summary>
        /// Identify whether the interface is in slave mode
        /// </summary>
        [Browsable(false)]
        public bool Is_Slave
        {
            get 
            {
                // The answer comes from the module-wide network configuration first and from this
                // port's own transfer mode only as a fallback.
                var Net_Config = this.Config.Network_Config;

                // If a master port is set, every other port is a slave
                if (!Net_Config.Prop_Disabled(nameof(Net_Config.Master_Port)) && Net_Config.Master_Port.HasValue)
                {
                    // Master_Port counts only when it is both enabled and set. For example, with
                    // Master_Port set to port A, the config for port A returns false and every
                    // other port returns true, whatever its transfer mode.
                    return Net_Config.Master_Port.Value != this.Port;
                }

                // If the port is in unicast slave mode, return true
                return this.Transfer_Mode == PTPTransferMode.UnicastSlave;
            }
        }

        /// <summary>
        /// Gets or sets physical Mxx port
        /// </summary>
        [Browsable(false)]
        public MxxPort Port { get; set; }

        /// <summary>
        /// Gets or sets ID (primarily used for pin display on enum property)
        /// </summary>
        [Browsable(false)]
        public int ID { get; set; }

        /// <summary>
        /// Gets or sets transfer mode from module's enumeration
        /// </summary>
        [Display(Name = "Transfer Mode", Description = "The transmission mode for the port. Once unicast is enabled, no multicast communications are possible.")]
        [DefaultValue(PTPTransferMode.Multicast)]
        [RefreshProperties(RefreshProperties.All)]
        public PTPTransferMode? Transfer_Mode
        {
            // Nullable, so a port can have no transfer mode at all. The hide conditions below
            // treat null the same as Multicast.
            get { return this.Get_Property_Value<PTPTransferMode?>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets or sets PTP networking protocol
        /// </summary>
        [DefaultValue(PTPTransport.IPv4)]
        [Display(Name = "Network Protocol", Description = "The protocol the PTP network will use for communication.")]
        [RefreshProperties(RefreshProperties.All)]
        public PTPTransport PTP_Network_Protocol
        {
            get { return this.Get_Property_Value<PTPTransport>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets or sets network settings
        /// </summary>
        [Display(Name = "Network Settings", Description = "The network settings for this port.")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Category("Ports")]
        public PTPPortNetworkSettings Network_Settings
        {
            get { return this.Get_Property_Value<PTPPortNetworkSettings>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets or sets delay method
        /// </summary>
        [Required]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Delay Method", Description = "The mechanism for measuring delay between devices in a network. If you are unsure that all devices in the network will support 1588, it is best to select E2E.")]
        [DefaultValue(PTPDelayMethod.E2E)]
        [Category("Ports")]
        public PTPDelayMethod? Delay_Method
        {
            // Nullable even though it is marked Required. A null value is neither E2E nor P2P, so
            // the delay request interval stays visible and the peer delay interval stays hidden.
            get { return this.Get_Property_Value<PTPDelayMethod?>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets or sets sync message interval
        /// </summary>
        [DefaultValue(1)]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Sync Message Interval", Description = "The interval (in seconds) in which sync messages are logged. These are sent from master to slave at the start of a PTP packet exchange.")]
        public int Sync_Message_Interval
        {
            get { return this.Get_Property_Value<int>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets or sets delay request message interval
        /// </summary>
        [DefaultValue(2)]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Delay Request Interval", Description = "The interval (in seconds) in which delay requests are logged. These are sent from slave to master directly after the sync message to help calculate network delay.")]
        public int Delay_Request_Message_Interval
        {
            get { return this.Get_Property_Value<int>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets or sets peer delay request message interval
        /// </summary>
        [DefaultValue(0)]
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Peer Delay Request Interval", Description = "The interval (in seconds) in which delay requests are logged for a P2P network.")]
        public int Peer_Delay_Request_Message_Interval
        {
            get { return this.Get_Property_Value<int>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets or sets announce message interval
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Announce Message Interval", Description = "The interval (in seconds) in which announce messages are logged. These are used to help determine the roles of clocks on the network.")]
        [DefaultValue(1)]
        public int Announce_Message_Interval
        {
            get { return this.Get_Property_Value<int>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether unicast services are enabled for the port
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(true)]
        [PTPAdvancedFeature]
        [Display(Name = "Unicast Negotiation", Description = "When unicast negotiation is enabled the master accepts unicast transmission requests from negotiation-capable nodes. If a node is allowed by the acceptance filter and if enough resources are available the master grants message transmission services to that node. If unicast negotiation is disabled no new requests are accepted, but all existing grants remain serviced until they are either expired or cancelled.")]
        [Category("Ports")]
        public bool Unicast_Negotiation
        {
            get { return this.Get_Property_Value<bool>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets or sets discovery query interval
        /// </summary>
        [DefaultValue(60)]
        [RefreshProperties(RefreshProperties.All)]
        [PTPAdvancedFeature]
        [Range(1, 600)]
        [Category("Ports")]
        [Display(Name = "Discovery Interval (s)", Description = "If there is no reply to the message transmission request issued by the slave or the request is denied, the slave will repeat the request every query interval.")]
        public int Discovery_Query_Interval
        {
            get { return this.Get_Property_Value<int>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets or sets message transmission duration
        /// </summary>
        [DefaultValue(300)]
        [RefreshProperties(RefreshProperties.All)]
        [PTPAdvancedFeature]
        [Range(60, 3600)]
        [Category("Ports")]
        [Display(Name = "Message Transmission Duration (s)", Description = "When the slave requests unicast transmission it specifies the duration, a time period in seconds for which the requested messages should be transmitted.")]
        public int Message_Transmission_Duration
        {
            get { return this.Get_Property_Value<int>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets or sets cancel acknowledge receipt timeout
        /// </summary>
        [DefaultValue(2)]
        [RefreshProperties(RefreshProperties.All)]
        [PTPAdvancedFeature]
        [Category("Ports")]
        [Display(Name = "Cancel Acknowledge Receipt Timeout (s)", Description = "The time the unicast slave will wait for an acknowledge on the request for announce messages from the unicast master.")]
        public int Cancel_Acknowledge_Receipt_Timeout
        {
            get { return this.Get_Property_Value<int>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets or sets announce receipt timeout
        /// </summary>
        [DefaultValue(3)]
        [RefreshProperties(RefreshProperties.All)]
        [PTPAdvancedFeature]
        [Category("Ports")]
        [Display(Name = "Announce Receipt Timeout", Description = "Defines how long to wait for an announce message until the current master is determined to be gone.")]
        public int Announce_Receipt_Timeout
        {
            get { return this.Get_Property_Value<int>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets or sets slave clock acceptance table
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [PTPAdvancedFeature]
        [Category("Ports")]
        [Display(Name = "Acceptable Slave List", Description = "A mechanism to control which slave nodes may obtain unicast services from the master. To grant services to all, enter \"*\". If the filter table is empty no services will be granted to any node.")]
        public PTPAcceptableSlaveList Slave_Acceptance_Table
        {
            get
            {
                // Validation runs on every read, not only on writes, so that each refresh of the
                // grid re-reports the table's state under this port's Design_Error_Category. When
                // no Validator is attached, the check is skipped and the stored list is returned
                // unchanged.
                this.Validator?.Validate_Slave_Acceptance_Table(this.Get_Property_Value<PTPAcceptableSlaveList>(), this.Design_Error_Category, this);
                return this.Get_Property_Value<PTPAcceptableSlaveList>();
            }

            set
            {
                // The value is stored before it is validated, so the validator and anything it
                // reads back from this port see the new table rather than the old one.
                this.Set_Property_Value(value);
                this.Validator?.Validate_Slave_Acceptance_Table(value, this.Design_Error_Category, this);
            }
        }

        /// <summary>
        /// Gets or sets master acceptance list
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Category("Ports")]
        [PTPAdvancedFeature]
        [Display(Name = "Acceptable Master List", Description = "A mechanism to control which slave nodes may obtain unicast services from the master. To grant services to all, enter \"*\". If the filter table is empty no services will be granted to any node.")]
        public PTPAcceptableMasterList Master_Acceptance_List
        {
            get { return this.Get_Property_Value<PTPAcceptableMasterList>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets or sets static slave table
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [PTPAdvancedFeature]
        [Category("Ports")]
        [Display(Name = "Static Slave Table", Description = "In order to provide unicast services to slaves which do not support the unicast negotiation the master maintains a list of static slave nodes. When a node is in this list the master can send Announce and Sync messages to that node and can reply to Delay Request messages received from that node. ")]
        public MxxPortDiscoveryList<MxxPortSlaveDiscoveryConfig> Static_Slave_Table
        {
            get { return this.Get_Property_Value<MxxPortDiscoveryList<MxxPortSlaveDiscoveryConfig>>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets or sets discovery list
        /// </summary>
        [Category("Ports")]
        [Display(Name = "Master Discovery List", Description = "This defines the IP address of the master devices that this port will discover, as well as message rates for each master.")]
        public PTPMasterDiscoveryList Master_Discovery_List
        {
            get { return this.Get_Property_Value<PTPMasterDiscoveryList>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets error string
        /// </summary>
        [Browsable(false)]
        public string Error
        {
            // Errors are not kept per port. This returns the whole module configuration's error
            // string.
            get { return this.Config.Error; }
        }

        /// <summary>
        /// Gets a configuration error string for a property
        /// </summary>
        /// <param name="prop_name">Name of the property to check for an error</param>
        /// <returns>The error message, or string.Empty if no error </returns>
        public string this[string prop_name]
        {
            // Looks up the property error in the module configuration by name alone, so a property
            // name that also exists on another object shares that lookup.
            get { return this.Config[prop_name]; }
        }

        /// <summary>
        /// Create a string version of this instance
        /// </summary>
        /// <returns>The instance as a string</returns>
        public override string ToString()
        {
            // Returns an empty string, so any display that uses ToString shows no summary text for
            // the port.
            return string.Empty;
        }

        /// <inheritdoc/>
        public override bool Should_Check()
        {
            // Design checks run for this port only while the module's port list does not report it
            // disabled. That list disables a port when a grandmaster's master port, or a set slave
            // port, names a different port, or when the pin has a hide condition that holds, such
            // as pin 2 on an M64 board.
            return !this.Config.Ports.Port_Disabled(this.ID, this.Port);
        }

        /// <inheritdoc/>
        public override void Bind(PTPModuleConfig config)
        {
            base.Bind(config);

            // The category is copied after base.Bind and before the elements are bound.
            // Slave_Acceptance_Table is not given it here because its accessors pass this port's
            // category to the validator directly.
            this.Static_Slave_Table.Design_Error_Category = this.Design_Error_Category;
            this.Master_Acceptance_List.Design_Error_Category = this.Design_Error_Category;
            this.Master_Discovery_List.Design_Error_Category = this.Design_Error_Category;

            // Static slave entries are bound only to the module configuration. Acceptance and
            // discovery entries are also bound to this port, which lets them reach port-level
            // settings through their stored port reference.
            this.Static_Slave_Table.ForEach((element) => element.Bind(config));
            this.Master_Acceptance_List.ForEach((element) => { element.Bind(config); element.Bind(this); });
            this.Master_Discovery_List.ForEach((element) => { element.Bind(config); element.Bind(this); });

            // The network settings receive both the port and the module configuration, unlike the
            // list entries, which are bound with one call per reference.
            this.Network_Settings.Bind(this, config);
        }

        /// <inheritdoc/>
        protected override void Add_Hide_Conditions()
        {
            // Each entry hides the named property while its delegate returns true. The delegates
            // read live values, so a change to the transfer mode, negotiation flag, delay method
            // or clock profile takes effect on the next evaluation without re-registering
            // anything.
            var Pdict = this.Prop_Condition_Dict;

            // This is true when the port is not in any unicast mode. Every unicast-only setting
            // below is hidden through it.
            Func<bool> Multicast_Hidden = () => this.Transfer_Mode == PTPTransferMode.Multicast || this.Transfer_Mode == null;
            Func<bool> Negotiation_Hidden = () => !this.Unicast_Negotiation;
            // UnicastBoth overrides both role checks. For example, with Transfer_Mode set to
            // UnicastBoth, Slave_Hidden and Master_Hidden are both false, so master-side and
            // slave-side tables can be shown together, while a plain slave port hides the
            // master-side tables and a non-slave port hides the slave-side ones.
            Func<bool> Slave_Hidden = () => this.Is_Slave && this.Transfer_Mode != PTPTransferMode.UnicastBoth;
            Func<bool> Master_Hidden = () => !this.Is_Slave && this.Transfer_Mode != PTPTransferMode.UnicastBoth;

            // Written inline, but it gives the same result as Multicast_Hidden.
            Pdict.Add(nameof(this.Unicast_Negotiation), () => this.Transfer_Mode == PTPTransferMode.Multicast || this.Transfer_Mode == null);
            Pdict.Add(nameof(this.Discovery_Query_Interval), Multicast_Hidden);
            Pdict.Add(nameof(this.Message_Transmission_Duration), Multicast_Hidden);
            Pdict.Add(nameof(this.Cancel_Acknowledge_Receipt_Timeout), Multicast_Hidden);

            // The acceptable slave list needs all three to be false: the port is in a unicast
            // mode, the port can serve slaves, and negotiation is on.
            Pdict.Add(nameof(this.Slave_Acceptance_Table), () => Multicast_Hidden() || Slave_Hidden() || Negotiation_Hidden());
            Pdict.Add(nameof(this.Static_Slave_Table), () => Multicast_Hidden() || Slave_Hidden());
            // Static_Slave_Table gets a second condition under the same key, which holds whenever
            // negotiation is enabled. How this condition combines with the one above depends on
            // the condition dictionary's evaluation strategy.
            Pdict.Add(nameof(this.Static_Slave_Table), () => !Negotiation_Hidden());
            Pdict.Add(nameof(this.Master_Acceptance_List), () => Multicast_Hidden() || Master_Hidden());
            // Master_Acceptance_List is likewise registered twice, the second time with a
            // condition that holds while negotiation is enabled.
            Pdict.Add(nameof(this.Master_Acceptance_List), () => !Negotiation_Hidden());
            Pdict.Add(nameof(this.Master_Discovery_List), () => Multicast_Hidden() || Master_Hidden() || Negotiation_Hidden());
            Pdict.Add(nameof(this.Announce_Receipt_Timeout), Multicast_Hidden);
            // Network settings are shown only for IPv4 transport. Any other protocol hides them.
            Pdict.Add(nameof(this.Network_Settings), () => this.PTP_Network_Protocol != PTPTransport.IPv4);
            // A null clock profile also counts as not Default, so the delay method is hidden until
            // a Default profile is chosen.
            Pdict.Add(nameof(this.Delay_Method), () => this.Config.Role_Config.Clock_Profile != PTPClockProfile.Default);
            // This hides the interval for every unicast mode and also for a null transfer mode,
            // since null is not Multicast.
            Pdict.Add(nameof(this.Sync_Message_Interval), () => this.Transfer_Mode != PTPTransferMode.Multicast);
            Pdict.Add(nameof(this.Delay_Request_Message_Interval), () => this.Transfer_Mode != PTPTransferMode.Multicast);
            Pdict.Add(nameof(this.PTP_Network_Protocol), () => this.Config.Role_Config.Clock_Profile != PTPClockProfile.Default);
            // This is a second condition on the same property. The delay request interval is
            // registered again so that it can also be hidden when the delay method is P2P, where
            // the peer delay interval below takes its place.
            Pdict.Add(nameof(this.Delay_Request_Message_Interval), () => this.Delay_Method == PTPDelayMethod.P2P);
            // Mirrors the condition above. The peer delay interval is visible only for P2P, so
            // exactly one of the two delay intervals shows for E2E or P2P.
            Pdict.Add(nameof(this.Peer_Delay_Request_Message_Interval), () => this.Delay_Method != PTPDelayMethod.P2P);
            // Unlike Delay_Method and PTP_Network_Protocol, the transfer mode stays visible when
            // no clock profile is set. It is hidden only for a profile that is set and is not
            // Default.
            Pdict.Add(nameof(this.Transfer_Mode), () => this.Config.Role_Config.Clock_Profile != PTPClockProfile.Default && this.Config.Role_Config.Clock_Profile != null);
        }

        /// <inheritdoc/>
        protected override void Add_Read_Only_Conditions()
        {
        }
    }
}
