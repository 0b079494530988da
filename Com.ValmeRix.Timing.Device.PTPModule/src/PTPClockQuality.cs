/*
 * Holds a clock's class, accuracy and variance, each kept by name in the inherited property store.
 * ExpandableObjectConverter lets a property grid show it as a nested object. Accuracy goes through
 * the optional Validator on both read and write. Class and variance carry only Range attributes,
 * which the setters do not enforce. ToString always returns an empty string.
 */
namespace Com.ValmeRix.Timing.Device.PTPModule.Data;

using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

[Serializable]
[TypeConverter(typeof(ExpandableObjectConverter))]
public class PTPClockQuality : AccuTimeConfigurableProperty<PTPClockQuality> {
    public PTPClockQuality() : base() { }

    ////////////////////////////////

    [Range(0, 255)]
    [Display(Description = "The class this clock is a member of.")]
    [DefaultValue(248)]
    public int Class {
        get { return Get_Prop<int>("Class"); }
        set { var badResult = Set_Prop("Class", value); }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Display(Description = "Precision between the clock and UTC (ns).")]
    [DefaultValue(254)]
    public int Accuracy {
        get {
            int expl = Get_Prop<int>("Accuracy");

            // The accuracy check runs on every read as well as on every write. When no validator
            // is set, the ?. skips the check.
            Validator?.Validate_Clock_Accuracy(expl);

            return expl;
        }
        set {
            // The check runs before the value reaches the store.
            Validator?.Validate_Clock_Accuracy(value);
            var badResult = Set_Prop("Accuracy", value);
        }
    }

    [Range(0, int.MaxValue)]
    [Display(Description = "An estimate of the clock's stability.")]
    [DefaultValue(0xFFFF)]
    public int Variance {
        get { return Get_Prop<int>("Variance"); }
        set { var badResult = Set_Prop("Variance", value); }
    }

    ////////////////////////////////

    public override string ToString() {
        return string.Empty;
    }

    ////////////////////////////////
}
