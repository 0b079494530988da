/*
 * Two generic bases for per-port discovery data. MxxPortDiscoveryList<T> is an observable
 * collection that meets IAccuTimeDesignCheck with fixed answers: no validator, no disabled
 * properties, and always checked. Its ToString reports the element count. MxxPortDiscoveryTable<T>
 * keeps sync and delay-request intervals in the inherited property store under their own names.
 * Its Bind records the owning port config for subclasses to read.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using HYL = A.HYL;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data;

[Serializable]
public class MxxPortDiscoveryList<T>
    : ObservableCollection<T>,
            IAccuTimeDesignCheck {
    public MxxPortDiscoveryList() { }

    ////////////////////////////////

    [Browsable(false)]
    public string Design_Error_Category { get; set; }

    ////////////////////////////////

    [Browsable(false)]
    public PTPModuleConfigDynamicPropertyValidator Validator {
        // Always yields null, and the setter discards any value, so design checks never get a
        // validator from this list.
        get { return null; }
        set {}
    }

    ////////////////////////////////

    public bool Prop_Disabled(string prop_name) {
        // Every name, known or not, is reported as enabled.
        return false;
    }

    ////////////////////////////////

    public bool Should_Check() {
        return true;
    }

    public override string ToString() {
        // Count is widened to double and passed to HYL.JZ along with an error text. Whatever
        // string comes back is wrapped as "{... elements}".
        string count_as_string =
            HYL.JZ((double)Count, "ERROR: cannot calculate number of elements", true);

        return "{" + count_as_string + " elements}";
    }
}

[Serializable]
public class MxxPortDiscoveryTable<T> : AccuTimeConfigurableProperty<T> {
    /// <summary>
    /// Kept out of XML serialization. It is set only by Bind, so it stays null until Bind runs.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    protected MxxPortConfig Port_Config;

    ////////////////////////////////

    public MxxPortDiscoveryTable() : base() { }

    ////////////////////////////////

    [DefaultValue(1)]
    [Display(Name = "Sync Message Interval",
        Description = "The interval in which sync messages are logged. " +
                    "These are sent from master to slave at the start " +
                    "of a PTP packet exchange.")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Ports")]
    public int Sync_Message_Interval {
        get { return Get_Prop<int>("Sync_Message_Interval"); }
        set { Set_Prop("Sync_Message_Interval", value); }
    }

    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(2)]
    [Display(Name = "Delay Message Interval",
        Description =
            "The interval in which delay requests are logged. " +
            "These are sent from slave to master directly after the sync " +
            "message to help calculate network delay.")]
    [Category("Ports")]
    public int Delay_Request_Message_Interval {
        get { return Get_Prop<int>("Delay_Request_Message_Interval"); }
        set { var badResult = Set_Prop("Delay_Request_Message_Interval", value); }
    }

    ////////////////////////////////

    public virtual void Bind(MxxPortConfig config) {
        // Only stores the reference. It is virtual so subclasses can do more on bind.
        Port_Config = config;
    }

    ////////////////////////////////

    public override string ToString() {
        // The summary text for this object is always empty.
        return "";
    }
}
