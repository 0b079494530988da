namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    using System;
    using System.ComponentModel;
    using Com.ValmeRix.Timing.Misc;
    using Xml = System.Xml.Serialization;

    /// <summary>
    /// A list of MxxPortConfig, since port disable is based on configuration
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MxxPortConfigList : AccuTimePropertyGridCollection<MxxPortConfig>
    {
        /// <summary>
        /// Hide conditions are rebuilt in the constructor and are made of delegates, so they are
        /// left out of XML serialization.
        /// </summary>
        [Xml.XmlIgnore]
        private readonly ConditionalDictionary<int> Prop_Condition_Dict;

        /// <summary>
        /// Initializes a new instance of the <see cref="MxxPortConfigList"/> class.
        /// </summary>
        public MxxPortConfigList()
        {
            // With OneOrMoreTrue a pin is hidden as soon as any condition registered for it holds.
            this.Prop_Condition_Dict = new ConditionalDictionary<int>(ConditionalDictionary<int>.EvaluationStrategy.OneOrMoreTrue);
            this.Add_Hide_Conditions();
        }

        /// <summary>
        /// Return property descriptors
        /// </summary>
        /// <returns>Property descriptor collection</returns>
        public override PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);

            for (int i = 0; i < this.Count; i++)
            {
                // The list index is used as the pin ID, so hide conditions keyed by pin depend on
                // the order of the ports in the list.
                MxxPortConfigListPropertyDescriptor pd = new MxxPortConfigListPropertyDescriptor(this, this.List[i].Port, i);

                if (!this.Port_Disabled(pd.Pin_ID, pd.Port))
                {
                    pdc.Add(pd);
                }
            }

            return pdc;
        }

        /// <inheritdoc />
        public override void Bind(PTPModuleConfig config)
        {
            base.Bind(config);

            foreach (var p in this.List)
            {
                p.Bind(config);
            }
        }

        /// <summary>
        /// Return the configuration of a port
        /// </summary>
        /// <param name="port">Port to check</param>
        /// <returns>Port configuration for the given port</returns>
        public MxxPortConfig Get_Port(MxxPort port)
        {
            // Returns null when no entry has that port; when several do, the first one is
            // returned.
            return this.List.Find((p) => p.Port == port);
        }

        /// <summary>
        /// Create a string version of this instance
        /// </summary>
        /// <returns>The string</returns>
        public override string ToString()
        {
            return string.Empty;
        }

        /// <summary>
        /// Return whether port is disabled
        /// </summary>
        /// <param name="pin_id">Pin ID to check</param>
        /// <param name="port_id">Port ID to check</param>
        /// <returns>True if the port is disabled</returns>
        public bool Port_Disabled(int pin_id, MxxPort port_id)
        {
            var Net_Config = this.Config.Network_Config;

            // If the ports are master and this is not the master port, return disabled
            if (!Net_Config.Prop_Disabled(nameof(Net_Config.Master_Port)))
            {
                // Under the GM role with a master port chosen, every other port is hidden.
                if (this.Config.Role_Config.Clock_Role == PTPClockRole.GM && Net_Config.Master_Port != null)
                {
                    if (port_id != Net_Config.Master_Port)
                    {
                        return true;
                    }
                }
            }

            // If the port is a manual slave port and it is not the slave port, return disabled
            if (!Net_Config.Prop_Disabled(nameof(Net_Config.Slave_Port)))
            {
                if (Net_Config.Slave_Port != null)
                {
                    // When a slave port is set and enabled, every other port is hidden; this check
                    // runs after the master check, so both restrictions can apply together.
                    if (port_id != Net_Config.Slave_Port)
                    {
                        return true;
                    }
                }
            }

            // Evaluate condition dictionary to check whether to enable the port
            var disabled = this.Prop_Condition_Dict.Eval_If_Present(pin_id);
            // Eval_If_Present gives null when the pin has no condition, and null counts as
            // enabled.
            return disabled == true;
        }

        /// <summary>
        /// Add the conditions that hide pins
        /// </summary>
        protected void Add_Hide_Conditions()
        {
            // Hide pin 2 on M64 boards
            this.Prop_Condition_Dict.Add(2, () => this.Config.Module.Board_Type == MxxBoardType.M64);
        }
    }
}
