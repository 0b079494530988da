/*
 * Discovery table entry that adds a Slave_IP_Address string to the inherited interval settings.
 * The address is kept in the property store under its own name, with a declared default of an
 * empty string.
 */
namespace Com.ValmeRix.Timing.Device.PTPModule.Data;

using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

[System.Serializable]
public class MxxPortSlaveDiscoveryConfig :
    MxxPortDiscoveryTable<MxxPortSlaveDiscoveryConfig> {

    ////////////////////////////////

    public MxxPortSlaveDiscoveryConfig() : base() { }

    ////////////////////////////////

    [Display(Name = "Slave IP Address",
        Description = "The IP Address of the master device to be discoverable by this port.")]
    [DefaultValue("")]
    [Category("Ports")]
    public string Slave_IP_Address {
        get { return Get_Prop<string>("Slave_IP_Address"); }
        set { Set_Prop("Slave_IP_Address", value); }
    }

}
