/*
 * Holds one port's IPv4 addressing settings (DHCP flag, address, subnet mask, gateway) as keyed
 * values in the base store and decides which of them a property grid shows. Bind must run before
 * anything else reads the object: it links the owning port config, binds the module config, then
 * copies the port's error category. Filter hides a property when Prop_Disabled reports it, and
 * Add_Hide_Conditions registers conditions keyed by property name that depend on the port's ID and
 * the DHCP flag. Should_Check asks the owning port config whether this block is disabled.
 */
using Com.ValmeRix.Timing.Device.PTPModule.Misc;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public class PTPPortNetworkSettings : AccuTimeConfigurableProperty<PTPPortNetworkSettings>
    {
        /// <summary>
        /// Null until Bind; Should_Check and the hide conditions dereference it, so calling them
        /// before Bind throws NullReferenceException.
        /// </summary>
        private MxxPortConfig Port_Config;

        private static string BF;
        private static string RF;

        public PTPPortNetworkSettings() : base() { }

        /// <summary>
        /// RefreshProperties.All makes a property grid query the properties again when DHCP
        /// changes, so the hide conditions that read DHCP are re-evaluated at once.
        /// </summary>
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Clock")]
        [Display(
            Name = "DHCP",
            Description = "Enables dynamic assigning of ip address. Supported only on port 1."
        )]
        public bool DHCP
        {
            get
            {
                return Get<bool>("DHCP");
            }
            set
            {
                Set("DHCP", value);
            }
        }

        [DefaultValue("")]
        [RegEx(@"(^$)|^(?:[0-9]{1,3}\.){3}[0-9]{1,3}$", Allow_Empty = true, ErrorMessage = "This is not a valid IP address.")]
        [Required]
        [Display(
            Name = "IP Address",
            Description = "The IPv4 address for the port."
        )]
        [Category("Ports")]
        public string IP_Address
        {
            get
            {
                return Get<string>("IP_Address");
            }
            set
            {
                Set("IP_Address", value);
            }
        }


        [Display(Name = "Subnet Mask")]
        [Required]
        [Category("Clock")]
        [DefaultValue("255.255.255.0")]
        [RegEx(@"(^$)|^(?:[0-9]{1,3}\.){3}[0-9]{1,3}$", Allow_Empty = true, ErrorMessage = "This is not a valid subnet mask.")]
        public string Subnet_Mask
        {
            get
            {
                return Get<string>("Subnet_Mask");
            }
            set
            {
                Set("Subnet_Mask", value);
            }
        }


        [Display(Name = "Gateway Address")]
        [Category("Clock")]
        public string Gateway_Address
        {
            get
            {
                return Get<string>("Gateway_Address");
            }
            set
            {
                Set("Gateway_Address", value);
            }
        }

        /// <summary>
        /// Port_Config is assigned first so it is in place when Bind(config) runs, and the category
        /// assignment comes after that call, so the port's category is the value left in place.
        /// </summary>
        public void Bind(MxxPortConfig p_config, PTPModuleConfig config)
        {
            Port_Config = p_config;
            Bind(config);
            Design_Error_Category = Port_Config.Design_Error_Category;
        }

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// nameof(Port_Config) yields the string "Port_Config", so this asks the owning port config
        /// whether a property of that name is disabled.
        /// </summary>
        public override bool Should_Check()
        {
            return !Port_Config.Prop_Disabled(nameof(Port_Config));
        }

        #region Filtering
        /// <summary>
        /// Returning true removes the property from the grid, so a disabled property is hidden
        /// rather than shown greyed.
        /// </summary>
        protected override bool Filter(PropertyDescriptor item)
        {
            return Prop_Disabled(item.Name);
        }

        /// <summary>
        /// Keys must match the property names, because Filter passes each descriptor's Name.
        /// </summary>
        protected override void Add_Hide_Conditions()
        {
            var dict = Prop_Condition_Dict;
            // One shared delegate is used for all three address fields, so they appear and
            // disappear together.
            var is_dhcp_condition = new Func<bool>(() => DHCP == true && Port_Config.ID == 1);

            // For port 2, this condition is true and the address conditions are false because the
            // ID is not 1, so DHCP has no effect and the address fields stay.
            dict.Add("DHCP", () => Port_Config.ID != 1);
            dict.Add("Gateway_Address", is_dhcp_condition);
            dict.Add("IP_Address", is_dhcp_condition);
            dict.Add("Subnet_Mask", is_dhcp_condition);
        }
        #endregion

    }
}
