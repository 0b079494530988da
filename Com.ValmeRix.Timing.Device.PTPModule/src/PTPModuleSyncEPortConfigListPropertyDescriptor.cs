/*
 * Exposes one element of a PTPModuleSyncEPortConfigList as its own property, so each SyncE port
 * shows as a separate property grid row. The internal name is "#" plus the zero-based index.
 * DisplayName is "Port_" plus the index plus one, with no Master or Slave suffix. GetValue and
 * SetValue ignore the component argument and read or replace the list slot at Index directly.
 */
namespace Com.ValmeRix.Timing.Device.PTPModule.Data;

using System;
using System.ComponentModel;

public class PTPModuleSyncEPortConfigListPropertyDescriptor : PropertyDescriptor {

    private PTPModuleSyncEPortConfigList List;
    /// <summary>
    /// Zero-based index. The constructor always replaces the -1, so for index 0 the row is named
    /// "#0" and shown as "Port_1".
    /// </summary>
    private int Index = -1;

    ////////////////////////////////

    public PTPModuleSyncEPortConfigListPropertyDescriptor(PTPModuleSyncEPortConfigList list,
            int idx) : base("#" + idx.ToString(), null) {
        this.List = list;
        Index = idx;
    }

    ////////////////////////////////

    public int Pin_ID => Index + 1;

    ////////////////////////////////

    public override Type ComponentType => List.GetType();

    ////////////////////////////////

    public override bool IsReadOnly => true;

    ////////////////////////////////

    public override Type PropertyType => List.GetType();

    ////////////////////////////////

    public override bool CanResetValue(object component) => true;

    ////////////////////////////////

    public override object GetValue(object component) => List[Index];

    ////////////////////////////////

    public override void ResetValue(object component) { }

    ////////////////////////////////

    public override string DisplayName => "Port_" + (Index + 1);

    ////////////////////////////////

    public override string Description => "This allows one to configure Pin #" + Pin_ID;

    ////////////////////////////////

    public override void SetValue(object component, object value) {
        // The cast throws InvalidCastException for any non-null value that is not a
        // PTPModuleSyncEPortConfig.
        List[Index] = (PTPModuleSyncEPortConfig) value;
    }

    ////////////////////////////////

    public override bool ShouldSerializeValue(object component) => true;

}
