/*
 * An acceptable-slave entry holds an address filter and per-slave sync and delay-request
 * intervals, each read and written by name through the inherited property store.
 * PTPAcceptableSlaveList gathers these entries in an A.HGL list and sums itself up by element
 * count.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using HYL = A.HYL;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data;

[Serializable]
public class PTPAcceptableSlaveInfo :
    AccuTimeConfigurableProperty<PTPAcceptableSlaveInfo> {

    public PTPAcceptableSlaveInfo() : base() { }

    ////////////////////////////////

    [Display(Name = "Acceptable Address",
        Description = "A node's protocol address in corresponding transport protocol format. For example, 192.168.1.10 for IPv4. A \"*\" character denotes any address is acceptable. This field must be popoulated so that communication with slaves is possible.")]
    [DefaultValue("*")]
    [Category("Ports")]
    public string Address_Filter {
        // No parsing or checking happens here. A "*" or an IPv4 text is stored and returned
        // exactly as given.
        get {
            return Get_Prop<string>("Address_Filter");
        }
        set { Set_Prop("Address_Filter", value); }
    }

    /// <summary>
    /// The declared default of -7 for both slave intervals differs from the 1 and 2 declared on the
    /// discovery tables' intervals.
    /// </summary>
    [DefaultValue(-7)]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Ports")]
    [Display(Name = "Sync Message Interval",
        Description = "The interval in which sync messages are logged. "
                    + "These are sent from master to slave at the start "
                    + "of a PTP packet exchange.")]
    public int PTP_Slave_Sync_Message_Interval {
        get { return Get_Prop<int>("PTP_Slave_Sync_Message_Interval"); }
        set { Set_Prop("PTP_Slave_Sync_Message_Interval", value); }
    }

    [DefaultValue(-7)]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Ports")]
    [Display(Name = "Delay Message Interval",
        Description = "The interval in which delay requests are logged. "
                    + "These are sent from slave to master directly after the sync "
                    + "message to help calculate network delay.")]
    public int PTP_Slave_Delay_Request_Message_Interval {
        get { return Get_Prop<int>("PTP_Slave_Delay_Request_Message_Interval"); }
        set { var badResult = Set_Prop("PTP_Slave_Delay_Request_Message_Interval", value); }
    }
}

public class PTPAcceptableSlaveList :
    A.HGL<PTPAcceptableSlaveInfo> {

    public PTPAcceptableSlaveList() : base() { }

    ////////////////////////////////

    public override string ToString() {
        // Count goes to HYL.JZ as an int here, whereas the discovery lists widen it to double.
        string count_as_string =
            HYL.JZ(Count, "ERROR: cannot calculate number of elements", true);

        return "{" + count_as_string + " elements}";
    }
}
