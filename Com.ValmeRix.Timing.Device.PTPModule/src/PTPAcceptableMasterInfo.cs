namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using Com.ValmeRix.Timing.Misc;
    using Xml = System.Xml.Serialization;

    /// <summary>
    /// Master which is in a port's acceptable master list
    /// </summary>
    public class PTPAcceptableMasterInfo : AccuTimeConfigurableProperty<PTPAcceptableMasterInfo>
    {
        /// <summary>
        /// Reference to the port configuration
        /// </summary>
        [Xml.XmlIgnore]
        protected MxxPortConfig Port_Config;

        /// <summary>
        /// Initializes a new instance of the <see cref="PTPAcceptableMasterInfo"/> class.
        /// </summary>
        public PTPAcceptableMasterInfo()
        {
        }

        /// <summary>
        /// Gets or sets acceptable master's priority
        /// </summary>
        [Display(Name = "Priority", Description = "This is the local priority for this master.")]
        [Range(0, 255)]
        [DefaultValue(0)]
        [RefreshProperties(RefreshProperties.All)]
        public int Priority
        {
            get { return this.Get_Property_Value<int>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets or sets IP address of the master to be discovered (slave should have its IP address)
        /// </summary>
        [Display(Name = "Master IP Address", Description = "The IP Address of the master device to be discoverable by this port.")]
        [Category("Ports")]
        public string Master_IP_Address
        {
            get { return this.Get_Property_Value<string>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <summary>
        /// Gets or sets sync message interval
        /// </summary>
        [Category("Ports")]
        [DefaultValue(1)]
        [Display(Name = "Sync Message Interval", Description = "The interval in which sync messages are logged. These are sent from master to slave at the start of a PTP packet exchange.")]
        [RefreshProperties(RefreshProperties.All)]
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
        [Category("Ports")]
        [Display(Name = "Delay Message Interval", Description = "The interval in which delay requests are logged. These are sent from slave to master directly after the sync message to help calculate network delay.")]
        public int Delay_Request_Message_Interval
        {
            get { return this.Get_Property_Value<int>(); }
            set { this.Set_Property_Value(value); }
        }

        /// <inheritdoc/>
        public override bool Should_Check()
        {
            // Entries are always design-checked; whether they matter follows from the owning
            // port's own Should_Check and hide conditions.
            return true;
        }

        /// <summary>
        /// Set configuration references
        /// </summary>
        /// <param name="config">Port configuration reference</param>
        public virtual void Bind(MxxPortConfig config)
        {
            // Stores the owning port so this entry can refer back to it; this runs after the
            // module configuration bind in MxxPortConfig.Bind.
            this.Port_Config = config;
        }

        /// <summary>
        /// Create a string version of this instance
        /// </summary>
        /// <returns>The instance as a string</returns>
        public override string ToString()
        {
            return string.Empty;
        }
    }
}
