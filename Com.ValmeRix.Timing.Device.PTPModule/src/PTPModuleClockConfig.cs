/*
 * Module-wide clock settings: step mode, clock quality, two priorities, domain, slave-only,
 * timescale and a hidden UTC time, each kept in the inherited property store. The constructor
 * stamps the current UTC time and registers hide conditions straight away. Bind hands the module
 * config to the base class first and then to the nested Clock_Quality. Both conditions read
 * Config.Role_Config.Clock_Role, so they can only be evaluated after Config has been bound. Filter
 * answers each descriptor with Prop_Disabled for that property's name.
 */
namespace Com.ValmeRix.Timing.Device.PTPModule.Data;

using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

[TypeConverter(typeof(ExpandableObjectConverter))]
public class PTPModuleClockConfig :
    AccuTimeConfigurableProperty<PTPModuleClockConfig> {

    public PTPModuleClockConfig() :
            base() {
        // Uses the moment of construction. Any later set of UTC_Time replaces it.
        UTC_Time = DateTime.UtcNow;
        // The lambdas read Config only when evaluated, so registering them before Bind supplies
        // Config is fine.
        Add_Hide_Conditions();
    }

    [DefaultValue(PTPClockStepMode.OneStep)]
    [RefreshProperties(RefreshProperties.All)]
    [Display(Name = "Step Mode",
        Description = "For PTP event messsages, determines if a timestamp is attached to the initial message (One-step), or is sent through a second message (Two-step).")]
    [Category("Clock")]
    public PTPClockStepMode Step_Mode {
        get { return Get_Prop<PTPClockStepMode>("Step_Mode"); }
        set { var badResult = Set_Prop("Step_Mode", value); }
    }

    [RefreshProperties(RefreshProperties.All)]
    [ReadOnly(true)]
    [Display(Name = "Clock Quality",
        Description = "The quality of a clock (used in determining a master clock) is quantified by its accuracy, class, and variance data fields")]
    [Category("Clock")]
    [PTPAdvancedFeature]
    public PTPClockQuality Clock_Quality {
        // Bind calls Clock_Quality.Bind without a null check, so a PTPClockQuality must already be
        // stored here before Bind runs.
        get { return Get_Prop<PTPClockQuality>("Clock_Quality"); }
        set { var badResult = Set_Object_Prop("Clock_Quality", value); }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Clock")]
    [DefaultValue(128)]
    [Display(Name = "Priority One",
        Description =
            "This is the first number examined to determine if a clock should " +
            "be a master. The lower the number, the higher the preference. "
            + "This is typically set to 128 for master candidates and 255 for "
            + "slave candidates.")]
    [Range(0, 255)]
    public int Clock_Priority1 {
        // Range 0 to 255 and the default of 128 are attribute metadata; the setter stores any int.
        get { return Get_Prop<int>("Clock_Priority1"); }
        set { var b = Set_Prop("Clock_Priority1", value); }
    }

    [DefaultValue(128)]
    [RefreshProperties(RefreshProperties.All)]
    [Range(0, 255)]
    [Category("Clock")]
    [Display(Name = "Priority Two",
        Description =
            "Configured like priority one, but only examined if other critera wasn't "
            + "sufficient to determine a master.")]
    public int Clock_Priority2 {
        get { return Get_Prop<int>("Clock_Priority2"); }
        set { var badResult = Set_Prop("Clock_Priority2", value); }
    }

    [Range(0, 255)]
    [DefaultValue(0)]
    [Category("Clock")]
    [RefreshProperties(RefreshProperties.All)]
    [Display(Name = "Clock Domain",
        Description =
            "This is an identifier of the PTP instance you want to communicate on. "
            + "It allows different timing systems to live and operate on the same "
            + "network. Messages from any other domain number are ignored.")]
    public int Clock_Domain {
        get { return Get_Prop<int>("Clock_Domain"); }
        set { bool success = Set_Prop("Clock_Domain", value); }
    }

    [RefreshProperties(RefreshProperties.All)]
    [PTPAdvancedFeature]
    [Category("Clock")]
    [Display(Name = "Slave-only",
        Description = "When enabled, the clock will only operate as a slave.")]
    [DefaultValue(false)]
    public bool Slave_Only {
        get { return Get_Prop<bool>("Slave_Only"); }
        set { var badResult = Set_Prop("Slave_Only", value); }
    }

    [DefaultValue(PTPTimescale.PTP)]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Clock")]
    [Display(Name = "Time-Scale",
        Description =
            "The PTP timescale that is defined in seconds and nanoseconds.")]
    [PTPAdvancedFeature]
    public PTPTimescale Timescale {
        get { return Get_Prop<PTPTimescale>("Timescale"); }
        set { var badResult = Set_Prop("Timescale", value); }
    }

    [Display(Name = "UTC Time",
        Description = "The current UTC time.")]
    [Category("Clock")]
    [Browsable(false)]
    public DateTime UTC_Time {
        get { return Get_Prop<DateTime>("UTC_Time"); }
        set { var badResult = Set_Prop("UTC_Time", value); }
    }

    [Browsable(false)]
    public override string Design_Error_Category {
        // The category is always "CLOCK", and assignments are ignored.
        get { return "CLOCK"; }
        set {}
    }

    ////////////////////////////////

    public override bool Should_Check() { return true; }

    /// <summary>
    /// Order matters: the base Bind runs first, and only then is the nested quality object bound to
    /// the same config.
    /// </summary>
    public override void Bind(PTPModuleConfig config) {
        base.Bind(config);
        Clock_Quality.Bind(config);
    }

    /// <summary>
    /// The result for each property follows the disabled state that Prop_Disabled reports for the
    /// descriptor's Name.
    /// </summary>
    protected override bool Filter(PropertyDescriptor item) => Prop_Disabled(item.Name);

    ////////////////////////////////

    protected override void Add_Hide_Conditions() {
        // The two conditions are opposites. Slave_Only's condition is true for every role other
        // than OCSlave, including null, because null != OCSlave is true. Timescale's condition is
        // true only for OCSlave. Example: GM gives Slave_Only true and Timescale false; OCSlave
        // gives the reverse.
        Prop_Condition_Dict.Add("Slave_Only", () => Config.Role_Config.Clock_Role
                != PTPClockRole.OCSlave);
        Prop_Condition_Dict.Add("Timescale", () => Config.Role_Config.Clock_Role
                == PTPClockRole.OCSlave);
    }

}
