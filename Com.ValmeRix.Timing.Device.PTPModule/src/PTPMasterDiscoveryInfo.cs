/*
 * One unicast master-discovery entry: priority, master IP address, and sync and delay-request
 * intervals, each kept by name in the property store. Bind records the owning port config, and the
 * condition registered for Master_IP_Address reads that config's transfer mode, slave flag and
 * unicast negotiation. The condition dereferences Port_Config without a null check, so Bind must
 * have run before the condition is evaluated.
 */
namespace Com.ValmeRix.Timing.Device.PTPModule.Data {

    public class PTPMasterDiscoveryInfo :
        AccuTimeConfigurableProperty<PTPMasterDiscoveryInfo> {

        /// <summary>
        /// Kept out of XML serialization, so after loading it stays null until Bind supplies it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        protected MxxPortConfig Port_Config;

        public PTPMasterDiscoveryInfo() : base() {}

        /// <summary>
        /// Range 0 to 255 is metadata only; the setter stores any int.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Range(0, 255)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Priority",
            Description = "This is the local priority for this master.")]
        [System.ComponentModel.RefreshProperties(
            System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue(0)]
        public int Priority {
            get { return Get_Prop<int>("Priority"); }
            set { Set_Prop("Priority", value); }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Master IP Address",
            Description = "The IP Address of the master device to be discoverable by this port.")]
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.Category("Ports")]
        public string Master_IP_Address {
            get { return Get_Prop<string>("Master_IP_Address"); }
            set { Set_Prop("Master_IP_Address", value); }
        }

        [System.ComponentModel.DefaultValue(1)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Sync Message Interval",
            Description = "The interval in which sync messages are logged. "
                        + "These are sent from master to slave at the start "
                        + "of a PTP packet exchange.")]
        [System.ComponentModel.Category("Ports")]
        [System.ComponentModel.RefreshProperties(
            System.ComponentModel.RefreshProperties.All)]
        public int Sync_Message_Interval {
            get { return Get_Prop<int>("Sync_Message_Interval"); }
            set { Set_Prop("Sync_Message_Interval", value); }
        }

        [System.ComponentModel.Category("Ports")]
        [System.ComponentModel.RefreshProperties(
            System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Delay Message Interval",
            Description = "The interval in which delay requests are logged. "
                        + "These are sent from slave to master directly after the sync "
                        + "message to help calculate network delay.")]
        [System.ComponentModel.DefaultValue(2)]
        public int Delay_Request_Message_Interval {
            get { return Get_Prop<int>("Delay_Request_Message_Interval"); }
            set { Set_Prop("Delay_Request_Message_Interval", value); }
        }

        public virtual void Bind(MxxPortConfig config) {
            Port_Config = config;
        }

        public override string ToString()                                                                       {
            return "";
        }

        /// <summary>
        /// The condition for Master_IP_Address is true when the mode is Multicast, the mode is
        /// unset, the port is not a slave and the mode is not UnicastBoth, or negotiation is off.
        /// Example: not a slave, UnicastMaster, negotiation on gives true through the third clause.
        /// A slave with UnicastSlave and negotiation on gives false. Port_Config is read only when
        /// the condition is evaluated, not when it is registered.
        /// </summary>
        protected override void Add_Hide_Conditions() {
            // unicast table masters/slaves:
            Prop_Condition_Dict.Add("Master_IP_Address",
                () => Port_Config.Transfer_Mode == PTPTransferMode.Multicast
                        || Port_Config.Transfer_Mode == null
                        || (!Port_Config.Is_Slave
                            && Port_Config.Transfer_Mode != PTPTransferMode.UnicastBoth)
                        || !Port_Config.Unicast_Negotiation);
        }
    }
}
