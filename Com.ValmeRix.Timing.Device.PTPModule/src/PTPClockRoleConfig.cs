/*
 * Clock role, clock profile and non-PTP packet forwarding, each kept in the inherited property
 * store. Role and profile are nullable, so an unset value reads back as null, and [Required] flags
 * them for annotation checks. Clock_Role is read by the clock config's hide conditions and by the
 * port descriptor's Master label. RefreshProperties.All on it makes a property grid requery every
 * property after a change.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data;

public class PTPClockRoleConfig:AccuTimeConfigurableProperty<PTPClockRoleConfig>
{
    public PTPClockRoleConfig() : base() { }

    [Required]
    [RefreshProperties(RefreshProperties.All)]
    [Display(Name = "Clock Role",
        Description = "The main role of the clock in its network.")]
    [Category("Clock Role & Profile")]
    public PTPClockRole? Clock_Role {
        get { return Get_Prop<PTPClockRole?>("Clock_Role"); }
        set { bool success = Set_Prop("Clock_Role", value); }
    }

    [Required]
    [Display(Name = "Clock Profile",
        Description = "Profiles are a set of configurations that make it easy for clocks "
                    + "in a network to be compatible. All clocks meant to be working with "
                    + "each other should use the same profile.")]
    [Category("Clock Role & Profile")]
    [RefreshProperties(RefreshProperties.All)]
    public PTPClockProfile? Clock_Profile {
        get { return Get_Prop<PTPClockProfile?>("Clock_Profile"); }
        set { var badResult = Set_Prop("Clock_Profile", value); }
    }

    [Category("Clock Role & Profile")]
    [PTPAdvancedFeature]
    [Display(Name = "Non-PTP Packet Forwarding",
        Description = "If enabled, non-ptp packets received at one port are forwarded to the other port. If disabled, the packets are dropped.")]
    public bool Packet_Fowarding {
        // The store key is the literal "Packet_Fowarding". Changing the spelling changes which
        // stored entry is read, including values already saved under this key.
        get { return Get_Prop<bool>("Packet_Fowarding"); }
        set { var badResult = Set_Prop("Packet_Fowarding", value); }
    }

}
